/*
 * Event whose EventArgs is a single string value.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class OperationLogPropertyChanged : EventSubscriber<string>
    {
        public OperationLogPropertyChanged(string eventArgs) : base(eventArgs)
        { }
    }
}
