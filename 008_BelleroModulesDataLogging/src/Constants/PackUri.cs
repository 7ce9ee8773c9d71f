/*
 * Holds three shared, writable static strings whose names tie them to data logging, folder and
 * group icons.
 */
namespace Bellero.Modules.DataLogging.Constants
{
    public static class PackUri
    {
        public static string DataLoggingIcon = "Loggings";
        public static string FolderIcon = "Folder";
        public static string LoggingGroupIcon = "LoggingGroup";
    }
}
