/*
 * Event holding a List of AlarmGroupInfo as EventArgs, the same payload type as the alarm group
 * remove-binding event.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmRecordRemoveBindingEvent : EventSubscriber<List<AlarmGroupInfo>>
    {
        public AlarmRecordRemoveBindingEvent(List<AlarmGroupInfo> alarmRecord) : base(alarmRecord)
        {
        }
    }
}
