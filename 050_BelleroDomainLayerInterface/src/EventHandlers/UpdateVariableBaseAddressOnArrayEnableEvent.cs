/*
 * Wraps one bool as the EventSubscriber payload; nothing else is stored.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class UpdateVariableBaseAddressOnArrayEnableEvent : EventSubscriber<bool>
    {
        public UpdateVariableBaseAddressOnArrayEnableEvent(bool value) : base(value)
        { }
    }
}
