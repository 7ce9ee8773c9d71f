/*
 * Event whose EventArgs is the IReferenceItem passed to its constructor.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DeleteReferenceItemEvent : EventSubscriber<IReferenceItem>
    {
        public DeleteReferenceItemEvent(IReferenceItem referenceItem) : base(referenceItem)
        {
        }
    }
}
