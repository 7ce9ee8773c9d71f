/*
 * Event for added alarms: EventArgs pairs a string sequence with IAlarm items, and AlarmType
 * records the kind of addition.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmsAddedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<IAlarm>>>
    {
        /// <summary>
        /// Without an alarmType argument, the event reports AddedAlarmType.NewAlarms.
        /// </summary>
        public AlarmsAddedEvent(Tuple<IEnumerable<string>, IEnumerable<IAlarm>> alarms,
                                AddedAlarmType alarmType = AddedAlarmType.NewAlarms)
                                : base(alarms)
        {
            this.AlarmType = alarmType;
        }

        public AddedAlarmType AlarmType { get; private set; }
    }
}
