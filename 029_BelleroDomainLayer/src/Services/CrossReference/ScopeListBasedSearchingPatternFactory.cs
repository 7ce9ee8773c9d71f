/*
 * Builds a scope-list-based searching pattern from a list of scope parameters and one source
 * parameter. For each scope parameter it asks a source finder factory for a finder that matches
 * that scope and the source type. It also asks the scope item factory for a scope item. Both
 * collections, together with the event publisher, go to ScopeListBasedSearchingPattern.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class ScopeListBasedSearchingPatternFactory : IScopeListBasedSearchingPatternFactory
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IScopeItemFactory _scopeItemFactory;
        private readonly ISourceFinderFactory _sourceFinderFactory;

        /// <summary>
        /// Internal, so only code in the same assembly can create it. It builds its own finder and
        /// scope item factories from the given services.
        /// </summary>
        internal ScopeListBasedSearchingPatternFactory(ITargetService targetService, IEventPublisher eventHandler)
        {
            _eventHandler = eventHandler;
            _sourceFinderFactory = new SourceFinderFactory(targetService, eventHandler);
            _scopeItemFactory = new ScopeItemFactory();
        }

        public IScopeListBasedSearchingPattern GetScopeListBasedSearchingPattern(IEnumerable<ScopeParameterItem> scopeParameterItems,
                                                                                  SourceParameterItem sourceParameterItem)
        {
            // Finders go into a set whose equality comes from ObjectTypeComparer, so a finder the
            // comparer deems equal to one already added is dropped. Scope items are kept in a
            // list, in input order, duplicates included.
            ISet<ISourceFinder> sourceFinders = new HashSet<ISourceFinder>(new ObjectTypeComparer<ISourceFinder>());
            List<IScopeItem> scopeItems = new List<IScopeItem>();

            // A null scope list gives null rather than a pattern; an empty list gives a pattern
            // with no finders and no scope items.
            if (scopeParameterItems == null)
            {
                return null;
            }

            foreach (var scopeParameterItem in scopeParameterItems)
            {
                // When one factory returns null for a parameter, the other factory's non-null
                // result is still added.
                var sourceFinder = _sourceFinderFactory.GetSourceFinder(scopeParameterItem, sourceParameterItem.SourceType);
                if (sourceFinder != null)
                    sourceFinders.Add(sourceFinder);

                var scopeItem = _scopeItemFactory.GetScopeItem(scopeParameterItem);
                if (scopeItem != null)
                    scopeItems.Add(scopeItem);
            }

            return new ScopeListBasedSearchingPattern(sourceFinders, scopeItems, _eventHandler);
        }
    }
}
