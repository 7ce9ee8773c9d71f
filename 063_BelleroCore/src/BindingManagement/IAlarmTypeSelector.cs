using System.Collections.Generic;
using Domain.Core.AlarmManagement;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// A binding selector that, when it binds level alarms (<see cref="IsTargetLevelAlarm"/>), also lets the user pick
    /// which of the alarm's levels are made; its result carries them (<see cref="IAlarmTypeProvider"/>).
    /// </summary>
    public interface IAlarmTypeSelector
    {
        bool IsTargetLevelAlarm { get; set; }

        bool IsHiHiAlarmSelected { get; set; }

        bool IsHiAlarmSelected { get; set; }

        bool IsLoAlarmSelected { get; set; }

        bool IsLoLoAlarmSelected { get; set; }

        /// <summary>The alarm types picked.</summary>
        IList<AlarmType> GetSelectedAlarmTypes();

        /// <summary>False when level alarms are bound and no level is picked.</summary>
        bool EnsureAlarmTypeIsSelected();
    }
}
