/*
 * SearchItemFoundEvent carries one IReferenceItem as its payload. SearchCompletedEvent has no
 * members and signals by its type alone.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class SearchCompletedEvent : IEventSubscribeBase
    {
    }

    public class SearchItemFoundEvent : EventSubscriber<IReferenceItem>
    {
        public SearchItemFoundEvent(IReferenceItem referenceItem) : base(referenceItem)
        { }
    }
}
