/*
 * Gives four tray popups the same close handler. Each Close_Click hands closing to
 * PopupManager.Instance.ClosePopup, so the popup controls hold no closing logic of their own.
 */
using System.Windows;

namespace JaldeMex.SoftwareUpdate.Popups
{
    // The close button of each tray popup closes the popup that shows it.
    public partial class PopupCheckForUpdatesFailed
    {
        /// <summary>
        /// This partial part joins the XAML-generated part of the class, so the popup's markup can
        /// wire this handler.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) { PopupManager.Instance.ClosePopup(); }
    }

    public partial class PopupDiskSpaceViolated
    {
        private void Close_Click(object sender, RoutedEventArgs e) { PopupManager.Instance.ClosePopup(); }
    }

    public partial class PopupImplicitDownloadError
    {
        private void Close_Click(object sender, RoutedEventArgs e) { PopupManager.Instance.ClosePopup(); }
    }

    public partial class PopupReadyToInstallSingle
    {
        private void Close_Click(object sender, RoutedEventArgs e) { PopupManager.Instance.ClosePopup(); }
    }
}
