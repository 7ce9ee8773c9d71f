/*
 * Event holding a List of AlarmGroupInfo as EventArgs; the list is stored, not copied.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmGroupRemoveBindingEvent : EventSubscriber<List<AlarmGroupInfo>>
    {
        public AlarmGroupRemoveBindingEvent(List<AlarmGroupInfo> group) : base(group)
        {
        }
    }
}
