/*
 * Declares the dialog operations the infrastructure calls through one service. Members that open a
 * window return that Window so the caller can keep it and close it later, the two file-dialog
 * members return a string, and the remaining members return nothing or a bool.
 */
using System.ComponentModel;
using System.Windows;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Interfaces.UserNotification;
using Bellero.Infrastructure.Interfaces.ViewModels;
using Bellero.Infrastructure.Notification;
using Bellero.SelectionService.Interfaces;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Infrastructure.Interfaces.Services
{
    public partial interface IDialogService
    {
        void CancelClose(object sender, CancelEventArgs args);

        void Close();

        void HideProgressBar(object sender = null);

        bool MinimalSize(object parameter);

        void ProgressBarStatus(bool isOpen, bool showInstantly = false);

        void ShowCloseWindow(object dataContext);

        void ShowCrossReferenceNotification(ISelectionService selectionService, CrossReferenceNotification context,
            IPugpAndReferencesViewModel viewModel, System.Action<IConfirmation, WindowLocation> location = null);

        void ShowCrossReferenceNotification(CrossReferenceNotification context, int multibinding,
            int panelId, ISelectionService selectionService);

        /// <summary>
        /// ProgressBarViewModel passes its progress view and itself here, and keeps the returned
        /// Window so HideProgressBar can close it later.
        /// </summary>
        Window ShowCancelCloseWindow(object dataContext, IDefaultWindow defaultWindow, bool isOpen = false);

        Window ShowCloseWindow(FrameworkElement view, bool openMaximized = false);

        Window ShowDialog(FrameworkElement userControl, object dataContext, string title = "");

        string ShowFileDialogForExport(bool pickFolder = false, string defaultFileName = "");

        string ShowFileDialogForImport(bool pickFolder = false, string defaultFileName = "");

        void ShowMinimalSize(object dataContext);

        /// <summary>
        /// OwneredPopupWindowAction calls this with the popup content, its data context and the
        /// notification, and treats a null result as no window.
        /// </summary>
        Window GetDialogWindow(UIElement content, object dataContext, INotification notification = null);
    }
}
