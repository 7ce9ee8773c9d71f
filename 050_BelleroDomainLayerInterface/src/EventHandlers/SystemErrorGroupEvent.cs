/*
 * Wraps a single bool as the EventSubscriber payload.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class SystemErrorGroupEvent : EventSubscriber<bool>
    {
        public SystemErrorGroupEvent(bool args)
            : base(args)
        { }
    }
}
