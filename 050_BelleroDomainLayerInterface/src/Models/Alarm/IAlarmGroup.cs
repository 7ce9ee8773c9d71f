/*
 * Contract for an alarm group that holds its alarms: Alarms is read-only, so changes go through
 * AddAlarm, RemoveAlarm and ClearAlarms, and AlarmCount reports the size. FromDictionary rebuilds
 * the group from saved data, with isNewGroup telling a new group from a loaded one, while
 * GetBindingSaveDictionary produces data to save. Enable is a nullable bool, so it can be unset.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IAlarmGroup : IDataModel, ICommonAlarmGroup, ICloneable
    {
        int AlarmCount { get; }

        IEnumerable<IAlarm> Alarms { get; }

        bool? Enable { get; set; }

        int? Parameter { get; set; }

        void AddAlarm(IAlarm alarm);

        void ClearAlarms();

        void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory, bool isNewGroup);

        IDictionary<string, object> GetBindingSaveDictionary();

        void RemoveAlarm(IAlarm alarm);

        void SetDefaults(IList<IProperty> props);

        void SetProperties(IPropertyCollection collection);
    }
}
