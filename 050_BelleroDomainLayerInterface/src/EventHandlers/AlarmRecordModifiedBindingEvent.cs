/*
 * Immutable payload for a modified alarm record, identifying both the group and the record and
 * carrying the previous name. It implements IEventSubscribeBase directly instead of deriving from
 * EventSubscriber, so handlers read its own properties rather than an EventArgs property.
 */
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmRecordModifiedBindingEvent : IEventSubscribeBase
    {
        public AlarmRecordModifiedBindingEvent(int alarmGroupId, string alarmGroupName, int alarmRecordId, string alarmRecordVarName, string alarmRecordLevel, string oldName)
        {
            this.AlarmGroupId = alarmGroupId;
            this.AlarmGroupName = alarmGroupName;
            this.AlarmRecordId = alarmRecordId;
            this.AlarmRecordVarName = alarmRecordVarName;
            this.AlarmRecordLevel = alarmRecordLevel;
            this.OldName = oldName;
        }

        public int AlarmGroupId { get; }

        public string AlarmGroupName { get; }

        public int AlarmRecordId { get; }

        public string AlarmRecordLevel { get; }

        public string AlarmRecordVarName { get; }

        public string OldName { get; }
    }
}
