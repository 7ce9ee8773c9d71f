/*
 * Event whose EventArgs is a single int value.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class NavigationTypeChangeEvent : EventSubscriber<int>
    {
        public NavigationTypeChangeEvent(int eventArgs) : base(eventArgs)
        {
        }
    }
}
