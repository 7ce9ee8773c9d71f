/*
 * Contract for one alarm: an id, a link to its group through AlarmGroupId, a type with a read-only
 * string form, a message, severity, watched variable and an optional parameter; cloneable and
 * change-notifying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IAlarm : IDataModel, INotifyPropertyChanged, ICloneable
    {
        int AlarmGroupId { get; set; }

        AlarmType AlarmType { get; set; }

        string AlarmTypeString { get; }

        int Id { get; set; }

        IMessage Message { get; set; }

        int? Parameter { get; set; }

        int Severity { get; set; }

        string VariableName { get; set; }

        IDictionary<string, object> GetBindingSaveDictionary();
    }
}
