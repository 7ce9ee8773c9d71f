/*
 * Finds where the target named in a search source is bound and reports each hit in the given
 * scopes. FindSource reads the source text and its binding values, then turns them into a map of
 * target ids to names. It searches the loaded "Target" binding implementor first and then unloaded
 * screens. Both steps read the same map through the _target field, so that field must be set
 * before either search runs.
 */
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
using Bellero.DomainLayer.Models.Binding.Target;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    public class TargetInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Set on each FindSource call and read later by FindTargetBindingSource, so a finder
        /// instance handles one search at a time.
        /// </summary>
        private IReadOnlyCollection<IScopeItem> _scopeItems;
        /// <summary>
        /// Map from TargetExpressionExtractionLogic of target ids to names; CheckBindingSourceMatch
        /// reads it as the unloaded screens are scanned.
        /// </summary>
        private IDictionary<int, string> _target;

        internal TargetInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            string source;
            var bindingSource = GetBindingSourceValue(sourceParameterItem, out source);
            _scopeItems = scopeItems;
            // Must be assigned before both searches, because CheckBindingSourceMatch has no other
            // way to see the current target.
            _target = TargetExpressionExtractionLogic.GetTargetMatchingPattern(source, bindingSource, _targetService);
            FindTargetBindingSource(_target, token);
            // Predicate for unloaded screens: a binding source qualifies only if it is a target
            // binding source whose element name matches the current _target map.
            FindBindingSourceInUnloadedScreen(CheckBindingSourceMatch, scopeItems, token, "Source");
        }

        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            return bindingSource is ITargetBindingSource && TargetExpressionExtractionLogic.IsTargetNameMatching(bindingSource.ElementName, _target, _targetService);
        }

        /// <summary>
        /// Searches bindings already registered with the live "Target" binding implementor and
        /// returns quietly if the binding service or implementor has another type.
        /// </summary>
        private void FindTargetBindingSource(IDictionary<int, string> target, CancellationToken token)
        {
            var targetBindingSource = _targetService.BindingService as IBindingServiceInternal;
            if (targetBindingSource == null)
                return;

            var targetBindingImpl = targetBindingSource.GetBindingImplementor("Target") as TargetBindingImp;
            if (targetBindingImpl == null)
                return;

            // An entry keyed -1 in the map stops the loaded-screen search, and so does an empty
            // map; the unloaded-screen search in FindSource still runs.
            if (target.ContainsKey(-1))
            {
                return;
            }

            if (!target.Values.Any())
            {
                return;
            }

            // Loaded target sources are looked up only in the bucket with Id 1, and only the name
            // stored under key 1 is matched against them.
            BindingSourceKeyValuePair bindingKey = new BindingSourceKeyValuePair { Id = 1 };
            // Copies the implementor's collection into a dictionary that uses
            // VariablePairCollectionComparer, so TryGetValue compares keys with that comparer.
            var bindingCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(targetBindingImpl.TargetSourceCollection, new VariablePairCollectionComparer());

            WeakCollection<IBindingSource> targetbindingSource;

            if (!bindingCollection.TryGetValue(bindingKey, out targetbindingSource))
            {
                return;
            }

            foreach (var item in targetbindingSource)
            {
                // Cancellation stops the scan between items; hits already reported stay published.
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // Passes false for isPropertyMatchRequired, so a source is reported once its
                // target matches, with no property match needed.
                if (TargetExpressionExtractionLogic.IsTargetMatching(target[1], item))
                    FindReferenceItemWithScope(_scopeItems, target[1], item, _eventPublisher, token, false);
            }

        }


    }
}
