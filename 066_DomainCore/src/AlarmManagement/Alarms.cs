using System;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.AlarmManagement
{
    /// <summary>How an alarm is raised from its variable: by a bit, by the value passing levels, or by an analog value.</summary>
    public enum AlarmRecordType
    {
        BoolAlarm,
        LevelAlarm,
        Analog
    }

    /// <summary>The condition of one alarm on its variable.</summary>
    public enum AlarmType
    {
        None,
        Bool,
        Level,

        /// <summary>The levels of a level alarm (high-high, high, low, low-low), one alarm each.</summary>
        HiHi,
        Hi,
        Lo,
        LoLo
    }

    /// <summary>A group of alarms of the project.</summary>
    public class AlarmGroup : PropertyObject
    {
        public AlarmGroup()
        {
            Type = ObjectType.AlarmGroup;
        }

        public long Order { get; set; }

        /// <summary>The alarms of the group as a copy of it carries them (the store keeps each alarm on its own).</summary>
        public System.Collections.Generic.List<AlarmObject> Alarms { get; set; } = new System.Collections.Generic.List<AlarmObject>();
    }

    /// <summary>An alarm of a group on one variable (its trigger).</summary>
    public class AlarmObject : PropertyObject
    {
        public AlarmObject()
        {
            Type = ObjectType.AlarmObject;
        }

        /// <summary>The variable that triggers the alarm: a binding to it; null while the alarm has none.</summary>
        public object VariableName { get; set; }

        /// <summary>The data type of the variable.</summary>
        public string VariableType { get; set; }

        public Guid AlarmGroupId { get; set; }

        public string AlarmGroupName { get; set; }

        public AlarmRecordType AlarmRecordType { get; set; }

        public AlarmType AlarmType { get; set; }

        public string MessageString { get; set; }

        public long Order { get; set; }

        /// <summary>The level a level alarm's variable passes to raise it (a value of the variable's type).</summary>
        public object Value { get; set; }
    }

    /// <summary>An alarm raised by a bit of its variable.</summary>
    public class BoolAlarm : AlarmObject
    {
        public BoolAlarm()
        {
            Type = ObjectType.BoolAlarm;
            AlarmRecordType = AlarmRecordType.BoolAlarm;
        }
    }

    /// <summary>An alarm raised when its variable's value passes a level.</summary>
    public class LevelAlarm : AlarmObject
    {
        public LevelAlarm()
        {
            Type = ObjectType.LevelAlarm;
            AlarmRecordType = AlarmRecordType.LevelAlarm;
        }
    }

    /// <summary>An alarm raised by a calculation on its variable.</summary>
    public class CalculateAlarm : AlarmObject
    {
        public CalculateAlarm()
        {
            Type = ObjectType.CalculateAlarm;
        }
    }

    /// <summary>The settings every alarm of the project shares.</summary>
    public class AllAlarm : PropertyObject
    {
        public AllAlarm()
        {
            Type = ObjectType.AllAlarm;
        }

        /// <summary>Whether the panel shows the high/low status of the alarms.</summary>
        public HiLoStatusBehavior HiLoStatusBehavior { get; set; }
    }

    /// <summary>How the panel shows the high/low status of the alarms.</summary>
    public enum HiLoStatusBehavior
    {
        Show,
        DoNotShow
    }

    /// <summary>The operation log of the project.</summary>
    public class OperationLog : PropertyObject
    {
        public OperationLog()
        {
            Type = ObjectType.OperationLog;
        }

        /// <summary>Whether the panel logs the operations.</summary>
        public bool Enabled { get; set; }
    }

    /// <summary>The group of the panel's system errors.</summary>
    public class SystemErrorGroup : PropertyObject
    {
        public SystemErrorGroup()
        {
            Type = ObjectType.SystemErrorGroup;
        }

        /// <summary>Whether the panel shows its system errors as a group of alarms.</summary>
        public bool Enable { get; set; }
    }
}
