/*
 * Event whose EventArgs is a single string, the given alarm name.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmsUniverseRefreshEvent : EventSubscriber<string>
    {
        public AlarmsUniverseRefreshEvent(string alarmName) : base(alarmName)
        { }
    }
}
