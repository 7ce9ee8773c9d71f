/*
 * Finds uses of target bindings that match the searched source. FindSource gets the binding
 * service and its "Target" implementor by type tests. It enumerates the targets that
 * TargetExpressionExtractionLogic matches against the source string and value, and for each id
 * looks up the implementor's weak binding-source collection. The sources are filtered by
 * IsTargetMatching against the target's string, then go to the inherited FindReferenceItem with
 * that string as the property and no property match. Unlike the alarm, converter and recipe
 * finders, it resolves the binding service on each call instead of in the constructor.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Target;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.Utilities;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class TargetInBindingSourceFinder : BaseBindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly ITargetService _targetService;

        internal TargetInBindingSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
        {
            _targetService = targetService;
            _eventHandler = eventHandler;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (HasScreenScope(scopeItems))
                return;

            var bindingSource = GetBindingSourceValue(sourceParameterItem, out string source);
            // If the binding service is not IBindingServiceInternal, the search ends quietly with
            // no results.
            if (!(_targetService.BindingService is IBindingServiceInternal bindingService))
                return;

            if (!(bindingService.GetBindingImplementor("Target") is TargetBindingImp targetBindingImplementation))
                return;

            // Each match is an id paired with a string; the string later filters sources and is
            // passed on as the property.
            foreach (var target in ExpressionExtractionLogic.TargetExpressionExtractionLogic.GetTargetMatchingPattern(source, bindingSource, _targetService))
            {
                if (token.IsCancellationRequested)
                    return;

                FindTargetBindingSource(scopeItems, target, targetBindingImplementation, token);
            }
        }

        private void FindTargetBindingSource(IReadOnlyCollection<IScopeItem> scopeItems, KeyValuePair<int, string> target,
            TargetBindingImp targetBindingImplementation, CancellationToken token)
        {
            // Pairs whose Key is -1 are skipped before any lookup.
            if (target.Key == -1)
                return;

            var variablePair = new BindingSourceKeyValuePair { Id = target.Key };
                // Lookups go through VariablePairCollectionComparer, and the key below sets only
                // Id; the dictionary is rebuilt on every call.
                var bindingSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(targetBindingImplementation.TargetSourceCollection, new VariablePairCollectionComparer());

                if (!bindingSources.TryGetValue(variablePair, out var bindingSource))
                    return;

                    // Only sources that IsTargetMatching accepts for target.Value are kept, so an
                    // id can yield fewer sources than its collection holds.
                    var convertedBindingSource = SearchHelper.ConvertToList(bindingSource, binding => ExpressionExtractionLogic.TargetExpressionExtractionLogic.IsTargetMatching(target.Value, binding));
                    // target.Value is passed as the property, but false means it is not used for a
                    // property match.
                    FindReferenceItem(scopeItems, target.Value, convertedBindingSource, _eventHandler, token, false);
        }
    }
}
