/*
 * Finds uses of variable bindings that match the searched source, with extra filtering for array
 * elements. FindSource stores the source string in a field, enumerates the variables SearchHelper
 * matches, and for each id looks up the weak binding-source collection of the "Variable"
 * implementor. When the source has an array and the id is an array element, the overriding
 * FindReferenceItem runs. It checks each source, requires the element name of its bindable
 * property's binding to contain the name from IsArrayElement, and publishes the first matching
 * scope item. Otherwise the inherited FindReferenceItem handles the sources, and both paths
 * require a property match against the variable's string.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.Utilities;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class VariableInBindingSourceFinder : BaseBindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Set per variable in FindVariableBindingSource; it is read on the array path after
        /// IsArrayElement has assigned it.
        /// </summary>
        private string _variableName;
        /// <summary>
        /// Source string of the current search, written by FindSource and read to decide whether
        /// the array path applies.
        /// </summary>
        private string source;

        internal VariableInBindingSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
        {
            _targetService = targetService;
            _eventHandler = eventHandler;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (HasScreenScope(scopeItems))
                return;

            // out source writes the field, not a local, so FindVariableBindingSource can test it
            // for arrays.
            var bindingSource = GetBindingSourceValue(sourceParameterItem, out source);

            if (!(_targetService.BindingService is IBindingServiceInternal bindingService))
                return;

            if (!(bindingService.GetBindingImplementor("Variable") is VariableBindingImp variableBindingImplementation))
                return;

            foreach (var variable in SearchHelper.GetVariablesMatchingPattern(source, bindingSource, _targetService))
            {
                if (token.IsCancellationRequested)
                    return;
                FindVariableBindingSource(scopeItems, variable, variableBindingImplementation, token);
            }
        }


        /// <summary>
        /// FindVariableBindingSource uses this for array elements. Each source is judged on its
        /// own, so one invalid source doesn't hide the rest.
        /// </summary>
        protected override void FindReferenceItem(IReadOnlyCollection<IScopeItem> scopeItems, string property,
            ICollection<IBindingSource> bindingSources, IEventPublisher eventHandler, CancellationToken token, bool isPropertyMatchRequired = true)
        {
            foreach (var bindingSource in bindingSources)
            {
                if (token.IsCancellationRequested)
                    return;
                FindMatchingReferenceItem(scopeItems, property, eventHandler, token, isPropertyMatchRequired, bindingSource);
            }
        }

        private void FindMatchingReferenceItem(IReadOnlyCollection<IScopeItem> scopeItems, string property, IEventPublisher eventHandler, CancellationToken token, bool isPropertyMatchRequired, IBindingSource bindingSource)
        {
            // Valid here means a non-null value, a defined element name and, when required, a
            // matching property.
            if (!IsBindingSourceNotValid(property, bindingSource, isPropertyMatchRequired))
            {
                var bindingProperty = bindingSource?.TargetProperty as IBindableProperty;
                var bindingImplementor = bindingProperty?.Binding?.ElementName;
                // Example: with _variableName "A[2]", an element name of "A[2].X" passes, while
                // "A[3].X", a null name or one containing "[undefined]" stops here.
                if (bindingImplementor == null ||
                    bindingImplementor.Contains("[undefined]") || !bindingImplementor.Contains(_variableName))
                    return;

                FindReferenceItem(scopeItems, eventHandler, token, bindingSource);
            }
        }

        /// <summary>
        /// Scope items are asked in order and only the first match is published, so each binding
        /// source raises at most one event.
        /// </summary>
        private void FindReferenceItem(IReadOnlyCollection<IScopeItem> scopeItems, IEventPublisher eventHandler, CancellationToken token, IBindingSource bindingSource)
        {
            foreach (var scopeItem in scopeItems)
            {
                if (token.IsCancellationRequested)
                    return;
                var referenceItem = scopeItem.IsMatchSourceInScope(bindingSource);

                if (referenceItem == null)
                    continue;

                RaiseSearchItemFound(referenceItem, eventHandler);
                break;
            }
        }

        /// <summary>
        /// The variable pairs an id with a string, and the string is used as the property to match.
        /// </summary>
        private void FindVariableBindingSource(IReadOnlyCollection<IScopeItem> scopeItems, KeyValuePair<int, string> variable,
            VariableBindingImp variableBindingImplementation, CancellationToken token)
        {
            // Pairs whose Key is -1 are skipped before any lookup.
            if (variable.Key == -1)
                return;

            var variablePair = new BindingSourceKeyValuePair { Id = variable.Key };
                // The collection is copied into a dictionary that uses
                // VariablePairCollectionComparer, and the key above sets only Id.
                var bindingSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>
                    (variableBindingImplementation.VariableObjectSourceCollection,
                        new VariablePairCollectionComparer());

                if (!bindingSources.TryGetValue(variablePair, out var bindingSource))
                    return;

                // Cleared first because IsArrayElement is not reached when the source has no
                // array.
                _variableName = string.Empty;
                // The && order matters: IsArrayElement runs and overwrites _variableName only when
                // the source contains an array.
                if (SearchHelper.HasArrayInSource(source) && SearchHelper.IsArrayElement(variable.Key, _targetService, out _variableName))
                {
                    this.FindReferenceItem(scopeItems, variable.Value, SearchHelper.ConvertToList(bindingSource), _eventHandler, token,
                        true);
                    return;
                }

                // base. bypasses this class's override, so variables that aren't array elements
                // get no element-name filter and no first-match stop from this class.
                base.FindReferenceItem(scopeItems, variable.Value, SearchHelper.ConvertToList(bindingSource), _eventHandler, token, true);
        }
    }
}
