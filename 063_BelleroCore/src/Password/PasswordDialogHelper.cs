namespace Bellero.Core.Password
{
    /// <summary>The texts of the password dialogs, from the project's localization.</summary>
    public static class PasswordDialogHelper
    {
        /// <summary>The title of the dialog of <paramref name="dialogType"/>.</summary>
        public static string GetDialogTitle(PasswordDialogType dialogType)
        {
            switch (dialogType)
            {
                case PasswordDialogType.Create:
                case PasswordDialogType.Enable:
                    return GetLocalizedString("TITLE_CREATE_PASSWORD");
                case PasswordDialogType.Change:
                    return GetLocalizedString("TITLE_CHANGE_PASSWORD");
                case PasswordDialogType.SaveOrTransfer:
                    return GetLocalizedString("TITLE_CONFIRM_SAVE_WITHOUTPASSWORD");
                case PasswordDialogType.DownloadOnly:
                    return GetLocalizedString("TITLE_ALERT");
                default:
                    return GetLocalizedString("TITLE_ENTER_PASSWORD");
            }
        }

        /// <summary>The project localization's text of <paramref name="key"/> (the key itself when it has none).</summary>
        public static string GetLocalizedString(string key) => PasswordViewModel.LocalizedText(key);
    }
}
