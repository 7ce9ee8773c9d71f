/*
 * Holds icon resource keys as mutable static strings. AllUserIcon and GenericDirectoryIcon share
 * the same value.
 */
namespace Bellero.Modules.UserManagement.Constants
{
    public static class PackUri
    {
        #region

        public static string AllUserIcon = "Folder";

        public static string GenericDirectoryIcon = "Folder";

        public static string SecuritySettingIcon = "SecuritySetting";

        public static string UserGroupIcon = "UserGroup";

        public static string UserManagementIcon = "Security";

        #endregion
    }
}
