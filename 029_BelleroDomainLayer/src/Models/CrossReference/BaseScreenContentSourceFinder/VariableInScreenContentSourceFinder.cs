/*
 * Finds where each variable named in a search source is bound and reports each hit in the given
 * scopes. For every variable id found in the source, it searches the loaded "Variable" binding
 * implementor first and then unloaded screens. Per-search state sits in fields: the source, the
 * current variable entry and, for array elements, the element name. Those fields must be set
 * before the helpers that read them run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    public class VariableInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        private IReadOnlyCollection<IScopeItem> _scopeItems;
        /// <summary>
        /// Raw source text; it decides whether the source addresses an array element.
        /// </summary>
        private string _source;
        /// <summary>
        /// Variable entry being searched; CheckBindingSourceMatch reads it during the
        /// unloaded-screen scan.
        /// </summary>
        private KeyValuePair<int, string> _variabledictionary;
        /// <summary>
        /// Written by SearchHelper.IsArrayElement and read by the FindReferenceItemWithScope
        /// override to pick out bindings that name the array element.
        /// </summary>
        private string _variableName;

        internal VariableInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            IDictionary<string, object> bindingSource = GetBindingSourceValue(sourceParameterItem, out _source);
            _scopeItems = scopeItems;
            IDictionary<int, string> variableMatchingPattern = SearchHelper.GetVariablesMatchingPattern(_source, bindingSource, _targetService);

            // Each id/name pair is searched in turn; cancellation stops before the next variable
            // begins.
            foreach (KeyValuePair<int, string> dictionary in variableMatchingPattern)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                FindVariableBindingSourceInLoadedScreen(dictionary, token, sourceParameterItem);
                // Set after the loaded search but before the unloaded one, because the
                // unloaded-screen predicate reads this field for the current variable.
                _variabledictionary = dictionary;
                FindBindingSourceInUnloadedScreen(CheckBindingSourceMatch, scopeItems, token, "Source");
            }


        }

        /// <summary>
        /// Array-element matching: after the base validity check, a source counts only if its
        /// target property's binding element name is defined and contains _variableName. Only the
        /// array branch of FindVariableBindingSourceInLoadedScreen calls this directly, just after
        /// IsArrayElement has set that name.
        /// </summary>
        protected override void FindReferenceItemWithScope(IReadOnlyCollection<IScopeItem> scopeItems, string property, IBindingSource bindingSource, IEventPublisher eventHandler, CancellationToken token, bool isPropertyMatchRequired = true)
        {
            if (!BaseSearchItemFoundPublisher.IsBindingSourceNotValid(property, bindingSource, isPropertyMatchRequired))
            {
                if (bindingSource?.TargetProperty is IBindableProperty targetProperty)
                {
                    var targetBindable = targetProperty?.Binding?.ElementName;
                    // A missing element name or one marked "[undefined]" gives no match.
                    if (targetBindable == null || targetBindable.Contains("[undefined]"))
                        return;

                    if (targetBindable.Contains(_variableName))
                        FindReferenceItem(scopeItems, bindingSource, eventHandler, token);
                }
            }
        }

        /// <summary>
        /// Null-safe predicate for unloaded screens: only variable binding sources whose element
        /// name matches the current variable entry qualify.
        /// </summary>
        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            if (bindingSource == null)
            {
                return false;
            }
            return bindingSource is IVariableBindingSource && SearchHelper.IsVariableNameMatching(bindingSource.ElementName, _variabledictionary, _targetService);
        }


        /// <summary>
        /// Reports a source in the first scope that claims it, then stops, so a source is raised at
        /// most once per call.
        /// </summary>
        private void FindReferenceItem(IReadOnlyCollection<IScopeItem> scopeItems, IBindingSource bindingSource, IEventPublisher eventHandler, CancellationToken token)
        {
            foreach (var scope in scopeItems)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                var matchResult = scope.IsMatchSourceInScope(bindingSource);

                if (matchResult != null)
                {
                    // Flags the found item as coming from a language table when the source's
                    // values contain an "IsLanguageTable" key.
                    matchResult.SourceItem.IsLanguageId = bindingSource.SourceValue.ContainsKey("IsLanguageTable");
                    RaiseSearchItemFound(matchResult, eventHandler);
                    break;
                }
            }
        }

        private void FindVariableBindingSourceInLoadedScreen(KeyValuePair<int, string> variable, CancellationToken token, SourceParameterItem sourceParameterItem)
        {
            var variableBindingSource = _targetService.BindingService as IBindingServiceInternal;
            if (variableBindingSource == null)
                return;

            var variableBindingImpl = variableBindingSource.GetBindingImplementor("Variable") as VariableBindingImp;
            if (variableBindingImpl == null)
                return;

            // Id -1 has no loaded bindings to search, so only the unloaded-screen search runs for
            // that entry.
            if (variable.Key == -1)
            {
                return;
            }

            BindingSourceKeyValuePair bindingKey = new BindingSourceKeyValuePair { Id = variable.Key };
            // Copies the implementor's collection into a dictionary that uses
            // VariablePairCollectionComparer, so the lookup by variable id uses that comparer's
            // equality.
            var bindingCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(variableBindingImpl.VariableObjectSourceCollection, new VariablePairCollectionComparer());

            WeakCollection<IBindingSource> variableInBindingSource;

            if (!bindingCollection.TryGetValue(bindingKey, out variableInBindingSource))
            {
                return;
            }

            foreach (var item in variableInBindingSource)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // When the source addresses an array and this id is an array element, the override
                // checks the element name; otherwise the base class does the usual property
                // matching.
                if (SearchHelper.HasArrayInSource(_source) && SearchHelper.IsArrayElement(variable.Key, _targetService, out _variableName))
                {
                    FindReferenceItemWithScope(_scopeItems, variable.Value, item, _eventPublisher, token);

                }
                else
                    base.FindReferenceItemWithScope(_scopeItems, variable.Value, item, _eventPublisher, token);
            }

        }

    }
}
