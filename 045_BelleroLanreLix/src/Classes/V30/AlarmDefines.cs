/*
 * String constants for alarm node names, threshold fields, message keys and a few fixed values
 * such as "Enabled", "Limit" and "WhenHigh", so alarm code uses one shared spelling.
 */
namespace Bellero.LanreLix.Classes.V30
{
    internal static class AlarmDefines
    {
        internal const string NodeAlarmRecord = "AlarmRecord";
        internal const string NodeAlarmGroup = "AlarmGroup";
        internal const string NodeVariable = "Variable";

        /// <summary>
        /// ThresholdAlarmGroup has the same text as NodeAlarmGroup, and Parameter matches
        /// ThresholdParameter. These are separate constants, so changing one leaves its twin
        /// unchanged.
        /// </summary>
        internal const string ThresholdAlarmGroup = "AlarmGroup";
        internal const string ThresholdParameter = "Parameter";
        internal const string ThresholdValue = "Value";
        internal const string ThresholdDeadband = "Deadband";
        internal const string ThresholdState = "State";
        internal const string ThresholdSeverity = "Severity";
        internal const string ThresholdMessage = "Message";
        internal const string ThresholdType = "ThresholdType";

        internal const string StateEnabled = "Enabled";

        internal const string Name = "Name";

        internal const string ActiveStateMessage = "ActiveStateMessage";
        internal const string ACKStateMessage = "ACKStateMessage";
        internal const string RTNStateMessage = "RTNStateMessage";
        internal const string NRMLMessage = "NRMLMessage";
        internal const string HiMessage = "HiMessage";
        internal const string LoMessage = "LoMessage";
        internal const string HiHiMessage = "HiHiMessage";
        internal const string LoLoMessage = "LoLoMessage";

        internal const string HasAlarm = "HasAlarm";

        internal const string Parameter = "Parameter";

        internal const string Threshold = "Threshold";
        internal const string HiHiThreshold = "HiHiThreshold";
        internal const string HiThreshold = "HiThreshold";
        internal const string LoThreshold = "LoThreshold";
        internal const string LoLoThreshold = "LoLoThreshold";

        /// <summary>
        /// LimitAlarmType and TriggerWhenHigh hold text that differs from their constant names,
        /// unlike most entries here.
        /// </summary>
        internal const string LimitAlarmType = "Limit";
        internal const string TriggerCondition = "TriggerCondition";
        internal const string TriggerWhenHigh = "WhenHigh";

        internal const string AlarmType = "AlarmType";
    }
}
