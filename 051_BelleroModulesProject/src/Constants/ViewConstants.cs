namespace Bellero.Modules.Project.Constants
{
    /// <summary>
    /// Keys of the project localization texts that the password dialogs show (read with the project localization
    /// prefix).
    /// </summary>
    public static class ViewConstants
    {
        public const string TileAlert = "TITLE_ALERT";
        public const string EnterPasswordTitle = "TITLE_ENTER_PASSWORD";
        public const string CreatePasswordTitle = "TITLE_CREATE_PASSWORD";
        public const string ChangePasswordTitle = "TITLE_CHANGE_PASSWORD";
        public const string InvalidCurrentPassword = "MSG_INVALID_OLD_PASSWORD";
        public const string PasswordMissMatch = "MSG_PASSWORD_MISSMATCH";
        public const string PasswordStrength = "MSG_PASSWORD_STRENGTH";
    }
}
