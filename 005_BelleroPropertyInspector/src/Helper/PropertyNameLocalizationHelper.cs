/*
 * Holds one shared static lookup from property display names to the localization resource keys
 * used to show them.
 */
using System.Collections.Generic;

namespace Bellero.PropertyInspector.Helper
{
    public static class PropertyNameLocalizationHelper
    {
        /// <summary>
        /// Lookups use the default case-sensitive ordinal comparer, so a name must match exactly,
        /// spaces included: "Alarm Message" is found but "AlarmMessage" is not. The initializer
        /// calls Add, so a duplicate key here throws when the class is first used. The field is
        /// public and not readonly, so any caller can add entries or replace the whole dictionary.
        /// </summary>
        public static IDictionary<string, string> PropertyNameLocalizationDictionary = new Dictionary<string, string>
        {
            { "Date", "PI_DATE" },
            { "Active Date", "PI_ACTIVEDATE" },
            { "Time", "PI_TIME" },
            { "Alarm Message", "PI_ALARMMESSAGE" },
            { "Alarm Status", "PI_ALARM_STATUS" },
            { "Alarm Type", "PI_ALARMTYPE" },
            { "Condition", "PI_COND" },
            { "Deadband", "PI_DEADBAND" },
            { "TargetVariable", "PI_TARGETVARIABLE" },
            { "Group Name", "PI_GROUPNAME" },
            { "Active Time", "PI_ACTIVETIME" },
            { "Active Value", "PI_ACTIVEVALUE" },
            { "Value", "PI_VALUE" },
            { "Equipment Name", "PI_EQUIPMENTNAME" },
            { "Alarm Severity", "PI_ALARMSEVERITY" },
            { "ACK Time", "PI_ACK_TIME1" },
            { "ACK Date", "PI_ACK_DATE" },
            { "ACK Count", "PI_ACKCOUNT" },
            { "RTN Time", "PI_RTN_TIME" },
            { "RTN Date", "PI_RTN_DATE" },
            { "Alarm Count", "PI_ALARMCOUNT" },
            { "Elapsed Time", "PI_ELAPSEDTIME" },
            { "Time to be ACKed average", "PI_TIME_ACKED_AVG" },
            { "Time to be RTNed average", "PI_TIME_RTNED_AVG" },
            { "Title", "PI_TITLE" },
            { "Width", "WIDTH" },
            { "Name", "PI_NAME" },
            { "TitleHorizontalAlignment", "PI_TITLE_HALIGN" },
            { "TitleVerticalAlignment", "PI_TITLE_VALIGN" },
            { "ContentHorizontalAlignment", "PI_CONTENT_HALIGN" },
            { "ContentVerticalAlignment", "PI_CONTENT_VALIGN" },
            { "ConverterParameter", "PI_CONVERTERPARAMETER" },
            { "Pattern", "PI_PATTERN" },
            { "File", "PI_FILE" },
            { "Size", "PI_SIZE" },
        };
    }
}
