/*
 * Public static string fields, not constants, that give each alarm-module item kind an icon key
 * name; any code can reassign them at run time.
 */
namespace Bellero.Modules.Alarm.Constants
{
    public static class PackUri
    {
        public static string AlarmGroupIcon = "AlarmGroup";
        public static string AlarmIcon = "AlarmAndEvents";
        public static string BoolAlarmIcon = "BoolAlarm";
        public static string LevelAlarmIcon = "LevelAlarm";
        public static string SystemErrorGroupIcon = "SystemErrorGroup";
        public static string OperationLogIcon = "OperationLog";
        public static string GenericDirectoryIcon = "Folder";
    }
}
