namespace Bellero.Infrastructure.Services
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Bellero.Infrastructure.Dialogs;
    using Bellero.Infrastructure.Interfaces.UserNotification;
    using Bellero.Infrastructure.Interfaces.ViewModels;
    using Bellero.Infrastructure.Notification;
    using Bellero.Infrastructure.ProgressBar;
    using Bellero.SelectionService.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

    /// <summary>
    /// The close, progress, cross-reference and file-picker windows of the dialog service.
    /// </summary>
    public partial class DialogService
    {
        /// <summary>
        /// The last cancel/close window this service opened (the progress window), which Close and
        /// the progress calls act on.
        /// </summary>
        private Window cancelCloseWindow;

        private IProgressBarViewModel progressBarViewModel;

        /// <summary>
        /// A Closing handler: while the progress work of the closing window is still running, the
        /// close is cancelled and the popup asks the user instead.
        /// </summary>
        public void CancelClose(object sender, CancelEventArgs args)
        {
            var viewModel = (sender as Window)?.DataContext as IProgressBarViewModel;
            if (viewModel != null && args != null && (viewModel.IsOpen || viewModel.ShowPopup))
            {
                viewModel.ShowPopup = true;
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Closes the cancel/close window this service opened last, if it is still open.
        /// </summary>
        [CoverageExcludeAttribute]
        public void Close()
        {
            Window window = cancelCloseWindow;
            cancelCloseWindow = null;
            window?.Dispatcher.Invoke(() => window.Close());
        }

        /// <summary>
        /// Builds a window hosting content with dataContext, without showing it. Unlike the view
        /// overload the content is hosted whatever the data context is.
        /// </summary>
        [CoverageExcludeAttribute]
        public Window GetDialogWindow(UIElement content, object dataContext, INotification notification = null)
        {
            if (notification != null && dataContext is IInteractionRequestAware aware)
            {
                aware.Notification = notification;
            }

            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            if (dataContext is IDefaultWindow defaultWindow)
            {
                defaultWindow.DialogResult = null;
            }

            win.DataContext = dataContext;
            win.DriverContentControl.Content = content;
            return win;
        }

        /// <summary>
        /// Hides the progress bar of sender when it is one, else the progress bar this service
        /// showed last.
        /// </summary>
        public void HideProgressBar(object sender = null)
        {
            (sender as IProgressBarViewModel ?? progressBarViewModel)?.HideProgressBar();
        }

        /// <summary>
        /// Whether the window of parameter (the window or its data context) is open and can still
        /// shrink to its content.
        /// </summary>
        public bool MinimalSize(object parameter)
        {
            Window window = FindWindow(parameter);
            return window != null && (window.SizeToContent != SizeToContent.WidthAndHeight || window.WindowState != WindowState.Normal);
        }

        /// <summary>
        /// Opens or closes the progress bar this service showed last; before any progress window
        /// was shown there is none to act on.
        /// </summary>
        public void ProgressBarStatus(bool isOpen, bool showInstantly = false)
        {
            if (progressBarViewModel == null)
            {
                return;
            }

            if (isOpen)
            {
                progressBarViewModel.ShowProgressBar(showInstantly);
            }
            else
            {
                progressBarViewModel.HideProgressBar();
            }
        }

        /// <summary>
        /// The progress dialog passes its view and itself; the window is remembered for Close and
        /// the progress calls. isOpen shows it modally at once.
        /// </summary>
        public Window ShowCancelCloseWindow(object dataContext, IDefaultWindow defaultWindow, bool isOpen = false)
        {
            Window win = ShowCancelCloseWindow(dataContext, (object)defaultWindow, isOpen);
            cancelCloseWindow = win;
            if (defaultWindow is IProgressBarViewModel progress)
            {
                progressBarViewModel = progress;
            }

            return win;
        }

        /// <summary>
        /// Shows, modeless, a window whose content is the view for dataContext (found by its data
        /// template) with a Close button.
        /// </summary>
        [CoverageExcludeAttribute]
        public void ShowCloseWindow(object dataContext)
        {
            ShowCloseWindow(dataContext, dataContext, false);
        }

        /// <summary>
        /// Shows view modeless in a window with a Close button, maximized when asked.
        /// </summary>
        [CoverageExcludeAttribute]
        public Window ShowCloseWindow(FrameworkElement view, bool openMaximized = false)
        {
            return ShowCloseWindow(view, view?.DataContext, openMaximized);
        }

        /// <summary>
        /// Shows the cross-reference popup with viewModel (or the notification itself when there is
        /// none), near the target when the notification gives its position. When the user confirms,
        /// the reference left in the notification's content is selected; location then gets where
        /// the window stood.
        /// </summary>
        [CoverageExcludeAttribute]
        public void ShowCrossReferenceNotification(ISelectionService selectionService, CrossReferenceNotification context,
            IPugpAndReferencesViewModel viewModel, Action<IConfirmation, WindowLocation> location = null)
        {
            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            win.Title = context?.Title ?? string.Empty;
            win.OkButton.Visibility = Visibility.Collapsed;
            if (viewModel != null)
            {
                viewModel.Notification = context;
                viewModel.FinishInteraction = win.Close;
            }

            object content = (object)viewModel ?? context;
            win.DataContext = content;
            win.DriverContentControl.Content = content;
            if (context?.TargetPosition != null)
            {
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.Left = context.TargetPosition.Item1;
                win.Top = context.TargetPosition.Item2;
            }

            win.Closed += (sender, args) =>
            {
                if (context != null && context.Confirmed && context.Content != null)
                {
                    selectionService?.Select(context.Content);
                }

                location?.Invoke(context, new WindowLocation(win.Left, win.Top, win.ActualWidth, win.ActualHeight));
            };
            win.Show();
        }

        /// <summary>
        /// Shows the cross-reference popup for a binding of panelId; multibinding is the index of
        /// the binding within a multi-binding, handed to the popup as the notification's content
        /// when it carries none.
        /// </summary>
        [CoverageExcludeAttribute]
        public void ShowCrossReferenceNotification(CrossReferenceNotification context, int multibinding,
            int panelId, ISelectionService selectionService)
        {
            context.PanelId = panelId;
            if (context.Content == null)
            {
                context.Content = multibinding;
            }

            ShowCrossReferenceNotification(selectionService, context, null);
        }

        /// <summary>
        /// Shows userControl with dataContext modally under title and returns the closed window, so
        /// the caller can read its DialogResult.
        /// </summary>
        [CoverageExcludeAttribute]
        public Window ShowDialog(FrameworkElement userControl, object dataContext, string title = "")
        {
            Window win = GetDialogWindow(userControl, dataContext);
            win.Title = title ?? string.Empty;
            win.ShowDialog();
            win.DataContext = null;
            return win;
        }

        /// <summary>
        /// The file (or, with pickFolder, the folder) to export to; null when the user cancels.
        /// </summary>
        [CoverageExcludeAttribute]
        public string ShowFileDialogForExport(bool pickFolder = false, string defaultFileName = "")
        {
            if (pickFolder)
            {
                return SelectFolderDialog(defaultFileName, "Export Location");
            }

            using (System.Windows.Forms.SaveFileDialog save_file_dialog = new System.Windows.Forms.SaveFileDialog())
            {
                save_file_dialog.FileName = defaultFileName;
                save_file_dialog.OverwritePrompt = true;
                return save_file_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? save_file_dialog.FileName : null;
            }
        }

        /// <summary>
        /// The file (or, with pickFolder, the folder) to import from; null when the user cancels.
        /// </summary>
        [CoverageExcludeAttribute]
        public string ShowFileDialogForImport(bool pickFolder = false, string defaultFileName = "")
        {
            if (pickFolder)
            {
                return SelectFolderDialog(defaultFileName, "Import Location");
            }

            using (System.Windows.Forms.OpenFileDialog open_file_dialog = new System.Windows.Forms.OpenFileDialog())
            {
                open_file_dialog.FileName = defaultFileName;
                open_file_dialog.CheckFileExists = true;
                return open_file_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? open_file_dialog.FileName : null;
            }
        }

        /// <summary>
        /// Shrinks the open window of dataContext to the smallest size its content allows.
        /// </summary>
        [CoverageExcludeAttribute]
        public void ShowMinimalSize(object dataContext)
        {
            Window window = FindWindow(dataContext);
            if (window != null)
            {
                window.WindowState = WindowState.Normal;
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
        }

        private static Window FindWindow(object parameter)
        {
            if (parameter is Window window)
            {
                return window;
            }

            return parameter == null || Application.Current == null
                ? null
                : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, parameter));
        }

        private Window ShowCloseWindow(object content, object dataContext, bool openMaximized)
        {
            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            win.DataContext = dataContext;
            win.DriverContentControl.Content = content;
            win.OkButton.Content = "Close";
            win.OkButton.Click += (sender, args) => win.Close();
            if (openMaximized)
            {
                win.SizeToContent = SizeToContent.Manual;
                win.WindowState = WindowState.Maximized;
            }

            win.Show();
            return win;
        }
    }
}
