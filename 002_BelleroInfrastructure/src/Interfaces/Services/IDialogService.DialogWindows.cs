using Bellero.Infrastructure.Services;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Timers;
using System.Windows;

namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Opens the application's dialogs and windows with a given view and view model.
    /// </summary>
    public partial interface IDialogService
    {
        #region Methods

        /// <summary>
        /// Builds a window around the view and view model without showing it; notification is
        /// optional.
        /// </summary>
        Window GetDialogWindow(object view, object viewModel, INotification notification = null);

        /// <summary>
        /// Returns the path the user picked.
        /// </summary>
        string OpenFileDialog(string defaultPath, string filter);

        /// <summary>
        /// Asks whether to save changes to a panel; the two ids name the panel being edited and the
        /// one it came from.
        /// </summary>
        DialogService.SaveRequestDialogReturnValue SaveRequestDialog(Window parent, int panel_Id, int original_Id);

        /// <summary>
        /// Returns the folder the user picked; description defaults to the new project location
        /// prompt.
        /// </summary>
        string SelectFolderDialog(string defaultPath, string description = "New Project Location");

        /// <summary>
        /// Shows a window with cancel and close; modal only when isShowDialog is true.
        /// </summary>
        Window ShowCancelCloseWindow(object view, object viewModel, bool isShowDialog = false);

        /// <summary>
        /// Shows the dialog window.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        /// <param name="isShowDialog">If set to <c>true</c> [is show dialog].</param>
        /// <returns>
        /// Returns True if the Dialog is Accepted.
        /// </returns>
        bool ShowDialogWindow(ViewInfo viewInfo, bool isShowDialog = true);
        /// <summary>
        /// Shows the dialog window
        /// </summary>
        /// <param name="view">An instance of IView</param>
        /// <param name="viewModel">An instance of IViewModel</param>
        /// <returns> Boolean: To know if the the window has been validated or not </returns>
        bool ShowDialogWindow(object view, object viewModel, string okButtonContent = null);

        /// <summary>
        /// Shows the resizable dialog window
        /// </summary>
        /// <param name="view">An instance of IView</param>
        /// <param name="viewModel">An instance of IViewModel</param>
        /// <returns> Boolean: To know if the the window has been validated or not </returns>
        bool ShowResizableDialogWindow(object view, object viewModel, string okButtonContent = null);

        #endregion Methods
    }
}
