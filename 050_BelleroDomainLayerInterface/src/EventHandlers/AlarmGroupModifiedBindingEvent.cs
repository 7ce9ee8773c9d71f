/*
 * Event whose EventArgs is the one AlarmGroupInfo instance passed to its constructor.
 */
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmGroupModifiedBindingEvent : EventSubscriber<AlarmGroupInfo>
    {
        public AlarmGroupModifiedBindingEvent(AlarmGroupInfo group) : base(group)
        {
        }
    }
}
