/*
 * String keys for alarm settings and filter tokens. Every value equals its member name except
 * AlarmGroupIdIndex. AlarmFilterItem compares typed tokens with Alarm.
 */
namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// These are const fields, so each calling assembly gets a copy of the values when it is built.
    /// Changing a value means rebuilding those assemblies too.
    /// </summary>
    public class Defaults
    {
        #region Constants

        public const string HasAlarm = "HasAlarm";

        public const string Type = "Type";

        /// <summary>
        /// The threshold keys join a level prefix (none, HiHi, Hi, Lo or Lolo) with a suffix such
        /// as AlarmGroup, MessageMode, Value, DeadBand, Message, Severity or Parameter. The set
        /// with no prefix also has Type and State.
        /// </summary>
        public const string ThresholdAlarmGroup = "ThresholdAlarmGroup";

        public const string HiHiThresholdAlarmGroup = "HiHiThresholdAlarmGroup";

        public const string HiHiThresholdMessageMode = "HiHiThresholdMessageMode";

        public const string HiThresholdAlarmGroup = "HiThresholdAlarmGroup";

        public const string LoThresholdAlarmGroup = "LoThresholdAlarmGroup";

        public const string HiThresholdMessageMode = "HiThresholdMessageMode";

        public const string LoThresholdMessageMode = "LoThresholdMessageMode";

        public const string LoloThresholdAlarmGroup = "LoloThresholdAlarmGroup";

        public const string Name = "Name";

        public const string ThresholdMessageMode = "ThresholdMessageMode";

        public const string ThresholdType = "ThresholdType";

        public const string ThresholdMessage = "ThresholdMessage";

        public const string ThresholdSeverity = "ThresholdSeverity";

        public const string ThresholdParameter = "ThresholdParameter";

        public const string ThresholdState = "ThresholdState";

        public const string HiHiThresholdParameter = "HiHiThresholdParameter";

        public const string HiHiThresholdSeverity = "HiHiThresholdSeverity";

        public const string HiHiThresholdMessage = "HiHiThresholdMessage";

        public const string HiHiThreshold = "HiHiThreshold";

        public const string HiHiThresholdValue = "HiHiThresholdValue";

        public const string HiThreshold = "HiThreshold";

        public const string HiHiThresholdDeadBand = "HiHiThresholdDeadBand";

        public const string HiThresholdValue = "HiThresholdValue";

        public const string HiThresholdDeadBand = "HiThresholdDeadBand";

        public const string HiThresholdMessage = "HiThresholdMessage";

        public const string HiThresholdSeverity = "HiThresholdSeverity";

        public const string HiThresholdParameter = "HiThresholdParameter";

        public const string LoloThreshold = "LoloThreshold";

        public const string LoloThresholdValue = "LoloThresholdValue";

        public const string LoloThresholdDeadBand = "LoloThresholdDeadBand";

        public const string LoloThresholdMessage = "LoloThresholdMessage";

        public const string LoloThresholdSeverity = "LoloThresholdSeverity";

        public const string LoloThresholdParameter = "LoloThresholdParameter";

        public const string LoThreshold = "LoThreshold";

        public const string LoThresholdValue = "LoThresholdValue";

        public const string LoThresholdDeadBand = "LoThresholdDeadBand";

        public const string LoThresholdMessage = "LoThresholdMessage";

        public const string LoThresholdSeverity = "LoThresholdSeverity";

        public const string LoThresholdParameter = "LoThresholdParameter";

        /// <summary>
        /// nameof gives the member's own name, "Alarm", so renaming the member changes the value
        /// that AlarmFilterItem matches.
        /// </summary>
        public const string Alarm = nameof(Alarm);

        public const string MaxRecord = "MaxRecord";

        public const string LogCount = "LogCount";

        /// <summary>
        /// The value is "AlarmGroupId", without the Index suffix of the member name; code that
        /// compares strings sees only the value.
        /// </summary>
        public const string AlarmGroupIdIndex = "AlarmGroupId";

        #endregion
    }
}
