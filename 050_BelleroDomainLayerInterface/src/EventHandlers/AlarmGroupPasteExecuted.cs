/*
 * Event whose EventArgs is the sequence of IAlarmGroup items given to it, stored as passed.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmGroupPasteExecuted : EventSubscriber<IEnumerable<IAlarmGroup>>
    {
        public AlarmGroupPasteExecuted(IEnumerable<IAlarmGroup> alarmGroups) : base(alarmGroups)
        {
        }
    }
}
