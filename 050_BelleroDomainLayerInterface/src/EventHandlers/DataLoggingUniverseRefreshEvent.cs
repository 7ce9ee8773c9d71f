/*
 * Event whose EventArgs is a single string, the given group name.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DataLoggingUniverseRefreshEvent : EventSubscriber<string>
    {
        public DataLoggingUniverseRefreshEvent(string groupName) : base(groupName)
        { }
    }
}
