/*
 * Routes cross-reference search, replace and undo requests to pattern objects built by three
 * factories that share the injected target service, and supplies intellisense items for one
 * selected screen. Search and Replace first ask a source-object finder whether the source exists,
 * and stop when a finder is returned but reports it missing. Search keeps its current searching
 * pattern in a field so CancelSearch can stop it later. GetItem relies on SetGraphicalSelectorData
 * having stored the screen type and id beforehand, and returns null unless EnableIntellisense is
 * true.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class CrossReferenceService : CoreServiceBase, ICrossReferenceService, IQueryProvider, IProjectChangeHandlers
    {
        private readonly IScopeListBasedSearchingPatternFactory _scopeListBasedSearchingPatternFactory;
        private readonly ISourceBasedReplacingPatternFactory _sourceBasedReplacingPatternFactory;
        private readonly ISourceObjectFinderFactory _sourceObjectFinderFactory;
        private ScreenDesignItemType _screenType;
        private int _selectedId;
        private ITargetService _targetService;
        internal override ServiceType ServiceType => ServiceType.CrossReferenceService;
        public bool EnableIntellisense { get; set; }

        /// <summary>
        /// Holds the pattern from the latest Search call; it is null before any search, and each
        /// search overwrites it, so CancelSearch reaches only the most recent one.
        /// </summary>
        IScopeListBasedSearchingPattern searchingPattern;

        public CrossReferenceService(
            ITargetService targetService, IEventPublisher eventHandler)
        {
            this._targetService = targetService;
            _scopeListBasedSearchingPatternFactory = new ScopeListBasedSearchingPatternFactory(targetService, eventHandler);
            _sourceObjectFinderFactory = new SourceObjectFinderFactory(targetService);
            _sourceBasedReplacingPatternFactory = new SourceBasedReplacingPatternFactory(targetService, eventHandler);
        }

        public void CancelSearch()
        {
            searchingPattern?.CancelSearch();
        }

        /// <summary>
        /// Unlike Replace and UndoReplace, this passes null as the replacement source to the
        /// factory and skips the source-existence check; a null pattern means nothing happens.
        /// </summary>
        public void PrepareReplace(IReadOnlyList<IReferenceItem> toBeReplacedItemList,
            SourceParameterItem toReplaceWith)
        {
            (_sourceBasedReplacingPatternFactory.GetSourceBasedReplacingPattern(toBeReplacedItemList, null))?
                .ExecutePrepareReplace(toReplaceWith);
        }
        public void Replace(IReadOnlyList<IReferenceItem> toBeReplacedItemList,
            SourceParameterItem toReplaceWith)
        {
            ISourceObjectFinder sourceObjectFinder = _sourceObjectFinderFactory.GetSourceObjectFinder(toReplaceWith);

            // A null finder means no check applies and the replace goes ahead; only a finder that
            // reports the source missing stops it.
            if ((sourceObjectFinder != null) && !sourceObjectFinder.IsSourceObjectFound(toReplaceWith))
            {
                return;
            }
            (_sourceBasedReplacingPatternFactory.GetSourceBasedReplacingPattern(toBeReplacedItemList, toReplaceWith))?
                .ExecuteReplace(toReplaceWith);
        }

        /// <summary>
        /// Being async void, this gives the caller no task to await; the missing-source and
        /// nothing-to-search cases report completion by publishing SearchCompletedEvent instead.
        /// </summary>
        public async void Search(IEnumerable<ScopeParameterItem> scopeParameterItemList,
            SourceParameterItem sourceParameterItem)
        {
            ISourceObjectFinder sourceObjectFinder = _sourceObjectFinderFactory.GetSourceObjectFinder(sourceParameterItem);

            if ((sourceObjectFinder != null) && !sourceObjectFinder.IsSourceObjectFound(sourceParameterItem))
            {
                EventPublisher.Publish(new SearchCompletedEvent());
                return;
            }
            // Assigned before the await so CancelSearch can reach this pattern while it runs; a
            // null result also clears any earlier pattern.
            searchingPattern =
                _scopeListBasedSearchingPatternFactory.GetScopeListBasedSearchingPattern(scopeParameterItemList, sourceParameterItem);

            if(searchingPattern == null)
            {
                //There are nothing to search.
                EventPublisher.Publish(new SearchCompletedEvent());
            }

            if (searchingPattern != null)
            {
                await searchingPattern.ExecuteSearchAsync(sourceParameterItem);
            }
        }

        /// <summary>
        /// The stored type and id are read by GetItem, so this must be called first for GetItem to
        /// look up the intended screen.
        /// </summary>
        public void SetGraphicalSelectorData(ScreenDesignItemType screen, int screenId)
        {
            _screenType = screen;
            _selectedId = screenId;
        }

        public void UndoReplace(IReadOnlyList<IReferenceItem> toBeReplacedItemList,
            SourceParameterItem toReplaceWith)
        {
            (_sourceBasedReplacingPatternFactory.GetSourceBasedReplacingPattern(toBeReplacedItemList, toReplaceWith))?
                .ExecuteUndoReplace(toReplaceWith);
        }

        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            List<IFilterItem> filterItems = new List<IFilterItem>();

            // Read before GetElement so the unload registration below depends on the screen's
            // state prior to this lookup.
            var isAnyLoaded = _targetService.ScreenService.IsLoadedAny(_selectedId, _screenType);


            // With intellisense disabled the screen stays null and GetItem returns null without
            // building any filters.
            IScreen screen = EnableIntellisense ? _targetService.ScreenService.GetElement(_selectedId, _screenType) : null;

            if(screen == null)
            {
                return null;
            }
            // Builds a two-step chain: the first item works on the screen's property objects and
            // hands on to a property filter.
            filterItems.Add(new ScreenObjectFilterItem(screen.PropertyObjects)
                                {
                                    NextItems = new List<IFilterItem> {new PropertyFilterItem()}
                                });

            // The screen is a discard candidate to prevent memory increment.
            if (!isAnyLoaded)
            {
                _targetService?.ScreenService?.RegisterCandidateUnload(screen);
            }

            // Hands the tokens, search string and count to ExecuteFilter together with the
            // single-entry chain built above.
            return ExecuteFilter(tokens, searchString, count, filterItems);
        }
    }
}
