/*
 * Event whose EventArgs is a single string passed as type.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ConverterChangedEvent : EventSubscriber<string>
    {
        public ConverterChangedEvent(string type) : base(type)
        { }
    }
}
