/*
 * Contract for one alarm row, pairing a read-only IAlarm model with settable display values and a
 * SeverityChanged event for listeners.
 */
using System;
using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.Alarm.ViewModels
{
    public interface IAlarmGridItemViewModel
    {
        event EventHandler SeverityChanged;

        string AlarmGroup { get; set; }
        DomainLayer.Interface.Models.Alarm.IAlarm AlarmModel { get; }
        AlarmType AlarmType { get; set; }
        string HighlightProperty { get; set; }
        IMessageViewModel MessageData { get; set; }
        int? Parameter { get; set; }
        int Severity { get; set; }
        ITriggerViewModel Trigger { get; set; }
    }
}
