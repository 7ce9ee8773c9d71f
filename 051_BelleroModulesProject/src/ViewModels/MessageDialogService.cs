/*
 * Shows modal error, information, warning and yes/no dialogs through the brand-identity
 * MessageDialog. Before each one, it copies the app's localization culture into the brand-identity
 * localization manager so the dialog's own texts match the app language.
 */
using Bellero.Main.Localization;
using JaldeMex.BrandIdentity.Common.Localization;
using JaldeMex.BrandIdentity.Windows;
using SE.Swf;
using WPFLocalizeExtension.Engine;

namespace Bellero.Modules.Project.ViewModels;

public class MessageDialogService : IMessageDialogService
{
    public void ErrorDialog(string title, string message)
    {
        UpdateBrandIdentityCultureAsAppCulture();

        MessageDialog.Show(title, message, null, MessageDialogButtonGroup.Ok, MessageDialogResult.Ok,
            MessageDialogImage.Error);
    }

    public void InformationDialog(string title, string message)
    {
        UpdateBrandIdentityCultureAsAppCulture();

        MessageDialog.Show(title, message, null, MessageDialogButtonGroup.Ok, MessageDialogResult.Ok,
            MessageDialogImage.Information);
    }

    public ResultMessageDialog QuestionDialog(string title, string message)
    {
        UpdateBrandIdentityCultureAsAppCulture();

        var result = MessageDialog.Show(title, message, null, MessageDialogButtonGroup.YesNo, MessageDialogResult.Ok,
            MessageDialogImage.Warning);
        // Any result other than Yes maps to No, including a dialog closed without a choice. The
        // default result passed in is Ok.
        return result == MessageDialogResult.Yes ? ResultMessageDialog.Yes : ResultMessageDialog.No;
    }

    public void WarningDialog(string title, string message)
    {
        UpdateBrandIdentityCultureAsAppCulture();

        MessageDialog.Show(title, message, null, MessageDialogButtonGroup.Ok, MessageDialogResult.Ok,
            MessageDialogImage.Warning);
    }

    private void UpdateBrandIdentityCultureAsAppCulture()
    {
        // The culture is assigned only when the two differ, so repeated calls leave the manager
        // untouched.
        if (!Equals(LocalizationManager.Instance.CurrentCulture, LocalizeDictionary.Instance.Culture))
        {
            LocalizationManager.Instance.CurrentCulture = LocalizeDictionary.Instance.Culture;
        }
    }
}
