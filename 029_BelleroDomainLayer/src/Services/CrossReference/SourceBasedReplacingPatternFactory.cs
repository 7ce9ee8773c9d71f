/*
 * Builds a source-based replacing pattern for a list of reference items to be replaced. The items
 * are first grouped by their target's item type, and one replace executor is requested per group.
 * The executors, the groups and the event publisher are then passed together to
 * SourceBasedReplacingPattern.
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
    public class SourceBasedReplacingPatternFactory : ISourceBasedReplacingPatternFactory
    {
        private readonly ReplaceDataOrganizer _replaceDataOrganizer;
        private readonly IReplaceExecutorFactory _replaceExecutorFactory;
        private IEventPublisher _eventPublisher;

        public SourceBasedReplacingPatternFactory(ITargetService targetService, IEventPublisher eventPublisher)
        {
            _eventPublisher = eventPublisher;
            _replaceDataOrganizer = new ReplaceDataOrganizer();
            _replaceExecutorFactory = new ReplaceExecutorFactory(targetService, eventPublisher);
        }

        public ISourceBasedReplacingPattern GetSourceBasedReplacingPattern(IReadOnlyList<IReferenceItem> toBeReplacedItemList,
                                                                            SourceParameterItem toBeReplacedWith)
        {
            // Equality in this set comes from ObjectTypeComparer, so executors it deems equal
            // collapse to one entry. The organized data list passed on still holds every group.
            ISet<IReplaceExecutor> replaceExecutors = new HashSet<IReplaceExecutor>(new ObjectTypeComparer<IReplaceExecutor>());
            // Each group holds the items that share one OrganizedDataType, in the order their type
            // first appeared in the list.
            var organizedDatas = _replaceDataOrganizer.GetOrganizedDataCollection(toBeReplacedItemList);

            foreach (var organizedData in organizedDatas)
            {
                var replaceExecutor = _replaceExecutorFactory.GetReplaceExecutor(organizedData, toBeReplacedWith);
                replaceExecutors.Add(replaceExecutor);
            }

            return new SourceBasedReplacingPattern(replaceExecutors, organizedDatas, _eventPublisher);
        }
    }
}
