/*
 * Opens the application's dialogs: WPF host windows that wrap a supplied view and view model,
 * Windows Forms file and folder pickers, and branded message boxes. A host window gets the main
 * window as owner when that window is a loaded IShell. Its view model's DialogResult is reset, the
 * view model becomes the DataContext and the view becomes the content. Modal hosts have their
 * DataContext detached after closing. Message boxes map a MessageType or explicit button choices
 * to a button group, a default button and an image. They then bring the brand library's culture in
 * line with the app's localization culture and turn the pressed button into true, false or null.
 */
namespace Bellero.Infrastructure.Services
{
    using System;
    using System.IO;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Dialogs;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.ProgressBar;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using JaldeMex.BrandIdentity.Common.Localization;
    using JaldeMex.BrandIdentity.Windows;
    using WPFLocalizeExtension.Engine;
    using static System.FormattableString;

    [CoverageExcludeAttribute]
    public partial class DialogService : IDialogService, IMessageBoxService
    {
        /// <summary>
        /// Choices read from the SaveRequestDialog's SaveRequestResult after it closes.
        /// </summary>
        public enum SaveRequestDialogReturnValue
        {
            Save,
            SaveAll,
            No,
            NoAll
        }

        /// <summary>
        /// Data carrier for a message dialog's title, header, detail text and type.
        /// </summary>
        public class MessageDialogViewModel : IMessageDialogViewModel
        {
            public string DetailMessage { get; set; }

            public string Header { get; set; }

            public string Title { get; set; }

            public MessageType Type { get; set; }
        }

        /// <summary>
        /// Builds a DialogWindow but does not show it; the caller decides how to display it. The
        /// notification reaches only view models that implement IInteractionRequestAware. The view
        /// is placed in the window only when it is a FrameworkElement and the view model is an
        /// IDialogViewModel; otherwise an empty, owned window is returned.
        /// </summary>
        public Window GetDialogWindow(object view, object viewModel, INotification notification = null)
        {
            IInteractionRequestAware aware;
            //// set the Notification property
            if (notification != null)
            {
                if ((aware = viewModel as IInteractionRequestAware) != null)
                {
                    aware.Notification = notification;
                }
            }

            FrameworkElement frameworkElement = view as FrameworkElement;
            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            IDialogViewModel dialogWindow = viewModel as IDialogViewModel;
            if (frameworkElement != null && dialogWindow != null)
            {
                // Reset before binding, so a result left from an earlier showing does not carry
                // over.
                dialogWindow.DialogResult = null;
                win.DataContext = viewModel;
                win.DriverContentControl.Content = frameworkElement;
            }

            return win;
        }

        [CoverageExcludeAttribute]
        public string OpenFileDialog(string defaultPath, string filter)
        {
            // Returns the chosen path on OK and null otherwise; the using statement disposes the
            // Forms dialog on both paths.
            using (System.Windows.Forms.OpenFileDialog open_file_dialog = new System.Windows.Forms.OpenFileDialog())
            {
                open_file_dialog.InitialDirectory = defaultPath;
                open_file_dialog.Filter = filter;
                if (open_file_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return open_file_dialog.FileName;
                }
            }

            return null;
        }

        [CoverageExcludeAttribute]
        public SaveRequestDialogReturnValue SaveRequestDialog(Window parent, int panel_Id, int original_Id)
        {
            Bellero.Infrastructure.Dialogs.SaveRequestDialog dialog = new Bellero.Infrastructure.Dialogs.SaveRequestDialog(parent, panel_Id, original_Id);
            // ShowDialog blocks until the user answers, so SaveRequestResult holds the choice by
            // the time it is read.
            dialog.ShowDialog();
            return dialog.SaveRequestResult;
        }

        [CoverageExcludeAttribute]
        public string SelectFolderDialog(string defaultPath, string description = "New Project Location")
        {
            using (System.Windows.Forms.FolderBrowserDialog folder_browser_dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folder_browser_dialog.SelectedPath = defaultPath;
                folder_browser_dialog.Description = description;
                folder_browser_dialog.ShowNewFolderButton = true;
                if (folder_browser_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (Directory.Exists(folder_browser_dialog.SelectedPath))
                    {
                        return folder_browser_dialog.SelectedPath;
                    }

                    // Example: a missing C:\Data\NewDir splits into C:, Data and NewDir. The loop
                    // appends indices 1 through Length-2, giving C:\Data.
                    string[] selected_directory_array = folder_browser_dialog.SelectedPath.Split('\\');
                    defaultPath = selected_directory_array[0];
                    // Stops before the last element, which is the folder that does not exist.
                    for (int i = 1; i < selected_directory_array.Length - 1; i++)
                    {
                        defaultPath = Invariant($"{defaultPath}\\{selected_directory_array[i]}");
                    }

                    // Keeps recursing until the user picks an existing folder or cancels.
                    return this.SelectFolderDialog(defaultPath, "New Project Location");
                }
            }

            return null;
        }

        /// <summary>
        /// Starts the window at 10 by 10. Content is set only when both a view and a view model are
        /// given. In modal mode the window is shown at once. Otherwise showing is queued at
        /// Background priority and happens only if, at that moment, the DataContext is an open
        /// IProgressBarViewModel whose ProgressWindow is still this window. So a progress bar
        /// closed or replaced in the meantime never appears, and a view model that is not an
        /// IDefaultWindow leaves DataContext unset and the window unshown.
        /// </summary>
        public Window ShowCancelCloseWindow(object view, object viewModel, bool isShowDialog = false)
        {
            FrameworkElement frameworkElement = view as FrameworkElement;
            var win = new CancelCloseWindow();
            win.Width = win.Height = 10;
            SetWindowOwner(win);

            if (frameworkElement != null && viewModel != null)
            {
                IDefaultWindow cancelCloseWindow = viewModel as IDefaultWindow;
                if (cancelCloseWindow != null)
                {
                    cancelCloseWindow.DialogResult = null;
                    win.DataContext = cancelCloseWindow;
                }

                win.DriverContentControl.Content = frameworkElement;
                if (isShowDialog)
                {
                    win.ShowDialog();
                }
                else
                {
                    win?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        var progressBarViewModel = win.DataContext as IProgressBarViewModel;
                        if (progressBarViewModel != null && progressBarViewModel.IsOpen && progressBarViewModel.ProgressWindow == win)
                        {
                            win.Show();
                        }
                    }));
                }
            }

            return win;
        }

        /// <summary>
        /// Returns true only when a modal show ends with DialogResult true. A modeless show, a
        /// missing view or a missing view model returns false.
        /// </summary>
        public bool ShowDialogWindow(ViewInfo viewInfo, bool isShowDialog = true)
        {
            FrameworkElement frameworkElement = viewInfo.View as FrameworkElement;
            bool? result = false;

            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            if (frameworkElement != null && viewInfo.ViewModel != null)
            {
                IDialogViewModel dialogWindow = viewInfo.ViewModel as IDialogViewModel;
                if (dialogWindow != null)
                {
                    dialogWindow.DialogResult = null;
                }

                win.DataContext = viewInfo.ViewModel;
                win.DriverContentControl.Content = frameworkElement;
                if (isShowDialog)
                {
                    result = win.ShowDialog();
                }
                else
                {
                    win.Closed += (s, e) => win.DataContext = null;
                    // Show returns at once, so result stays false for a modeless window.
                    win.Show();
                }
            }

            // The DataContext is detached after close to release the view model. For a modeless
            // show this runs when the window closes.
            if (isShowDialog)
            {
                win.DataContext = null;
            }

            return result.HasValue && result.Value;
        }

        /// <summary>
        /// Always modal. A non-empty okButtonContent replaces the OK button's text. Unlike the
        /// ViewInfo overload, DialogResult is reset through IDefaultWindow rather than
        /// IDialogViewModel.
        /// </summary>
        public bool ShowDialogWindow(object view, object viewModel, string okButtonContent = null)
        {
            FrameworkElement frameworkElement = view as FrameworkElement;
            bool? result = false;

            DialogWindow win = new DialogWindow();
            SetWindowOwner(win);
            if (frameworkElement != null && viewModel != null)
            {
                IDefaultWindow dialogWindow = viewModel as IDefaultWindow;
                if (dialogWindow != null)
                {
                    dialogWindow.DialogResult = null;
                }

                win.DataContext = viewModel;
                win.DriverContentControl.Content = frameworkElement;

                if (!string.IsNullOrEmpty(okButtonContent))
                {
                    win.OkButton.Content = okButtonContent;
                }

                result = win.ShowDialog();
            }

            // Runs even when nothing was shown, so the window never keeps the view model.
            win.DataContext = null;
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// The buttons, default button and image all come from the MessageType.
        /// </summary>
        public bool? ShowMessage(string caption, string title, MessageType type, string detailMessage = null)
        {
            return ShowMessageInternal(caption, title, type, detailMessage, null);
        }

        public bool? ShowMessage(
            string caption,
            string title,
            MessageType type,
            FrameworkElement extendedCommand,
            string detailMessage = null)
        {
            return ShowMessageInternal(caption, title, type, detailMessage, extendedCommand);
        }

        /// <summary>
        /// Explicit buttons and default button replace the ones derived from the type; the type
        /// still picks the image. When extendedCommands is given, it is passed in through
        /// DialogOptions.
        /// </summary>
        public bool? ShowMessage(
            string caption,
            string title,
            MessageType type,
            DialogButtons dialogButtons,
            DefaultMessageActionButton defaultMessageActionButton,
            FrameworkElement extendedCommands,
            string detailMessage = null)
        {
            // This call also brings the brand culture up to date before the dialog is built.
            string messageBoxText = this.UpdateAndGetMessageDialogInfo(type, dialogButtons, defaultMessageActionButton, detailMessage, out MessageDialogButtonGroup dialogButtonsForMessageDialog, out MessageDialogResult defaultButton, out MessageDialogImage dialogImage);

            MessageDialogResult dialogResult;
            if (extendedCommands != null)
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage, new DialogOptions() { ExtendedCommands = extendedCommands });
            }
            else
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage);
            }

            return this.GetResult(dialogResult);
        }

        /// <summary>
        /// Queues the message on the calling thread's dispatcher at ApplicationIdle priority, so it
        /// shows after pending work of higher priority. Awaiting gives the same nullable result as
        /// ShowMessage.
        /// </summary>
        public async System.Threading.Tasks.Task<bool?> ShowMessageAsync(string caption, string title, MessageType type, string detailMessage = null)
        {
            return await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                return this.ShowMessage(caption, title, type, detailMessage);
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        public async System.Threading.Tasks.Task<bool?> ShowMessageAsync(
            string caption,
            string title,
            MessageType type,
            FrameworkElement extendedCommand,
            string detailMessage = null)
        {
            return await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                return this.ShowMessageInternal(caption, title, type, detailMessage, extendedCommand);
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Only the Yes and No texts can be customised; when dialogButtonTexts is null, the default
        /// labels are used.
        /// </summary>
        public bool? ShowMessageWithCustomButtonText(string caption, string title, MessageType type, DialogButtons dialogButtons, DefaultMessageActionButton defaultMessageActionButton, DialogButtonTexts dialogButtonTexts, string detailMessage = null)
        {
            string messageBoxText = this.UpdateAndGetMessageDialogInfo(type, dialogButtons, defaultMessageActionButton, detailMessage, out MessageDialogButtonGroup dialogButtonsForMessageDialog, out MessageDialogResult defaultButton, out MessageDialogImage dialogImage);

            MessageDialogResult dialogResult;
            if (dialogButtonTexts != null)
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage, new DialogOptions() { YesButtonText = dialogButtonTexts.YesButtonText, NoButtonText = dialogButtonTexts.NoButtonText });
            }
            else
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage);
            }

            return this.GetResult(dialogResult);
        }

        /// <summary>
        /// Same flow as ShowDialogWindow, but it uses a ResizableDialogWindow and resets
        /// DialogResult through IResizableDialogViewModel.
        /// </summary>
        public bool ShowResizableDialogWindow(object view, object viewModel, string okButtonContent = null)
        {
            FrameworkElement frameworkElement = view as FrameworkElement;
            bool? result = false;

            ResizableDialogWindow win = new ResizableDialogWindow();
            SetWindowOwner(win);

            if (frameworkElement != null && viewModel != null)
            {
                IResizableDialogViewModel dialogWindow = viewModel as IResizableDialogViewModel;
                if (dialogWindow != null)
                {
                    dialogWindow.DialogResult = null;
                }

                win.DataContext = viewModel;
                win.DriverContentControl.Content = frameworkElement;

                if (!string.IsNullOrEmpty(okButtonContent))
                {
                    win.OkButton.Content = okButtonContent;
                }

                result = win.ShowDialog();
            }

            win.DataContext = null;
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// Only Question gets Yes/No/Cancel; every other type gets a single OK button.
        /// </summary>
        private MessageDialogButtonGroup GetButtonType(MessageType type)
        {
            if (type == MessageType.Question)
            {
                return MessageDialogButtonGroup.YesNoCancel;
            }

            return MessageDialogButtonGroup.Ok;
        }

        /// <summary>
        /// Any value other than YesNoCancel falls back to a single OK button.
        /// </summary>
        private MessageDialogButtonGroup GetButtonType(DialogButtons dialogButtons)
        {
            if (dialogButtons == DialogButtons.YesNoCancel)
            {
                return MessageDialogButtonGroup.YesNoCancel;
            }
            else
            {
                return MessageDialogButtonGroup.Ok;
            }
        }

        /// <summary>
        /// Question defaults to Yes; every other type defaults to OK.
        /// </summary>
        private MessageDialogResult GetDefaultButton(MessageType type)
        {
            if (type == MessageType.Question)
            {
                return MessageDialogResult.Yes;
            }

            return MessageDialogResult.Ok;
        }

        /// <summary>
        /// Any value other than Yes makes OK the default button.
        /// </summary>
        private MessageDialogResult GetDefaultButton(DefaultMessageActionButton defaultMessageActionButton)
        {
            if (defaultMessageActionButton == DefaultMessageActionButton.Yes)
            {
                return MessageDialogResult.Yes;
            }
            else
            {
                return MessageDialogResult.Ok;
            }
        }

        /// <summary>
        /// Info shows the Warning image, and any type not listed gets the Error image.
        /// </summary>
        private MessageDialogImage GetDialogImage(MessageType type)
        {
            switch (type)
            {
                case MessageType.Information:
                    return MessageDialogImage.Information;

                case MessageType.Warning:
                    return MessageDialogImage.Warning;

                case MessageType.SafetyWarning:
                    return MessageDialogImage.SafetyWarning;

                case MessageType.Question:
                    return MessageDialogImage.Question;

                case MessageType.Error:
                    return MessageDialogImage.Error;

                case MessageType.Info:
                    return MessageDialogImage.Warning;

                default:
                    return MessageDialogImage.Error;
            }
        }

        /// <summary>
        /// Ok and Yes give true, No gives false, and any other result gives null.
        /// </summary>
        private bool? GetResult(MessageDialogResult dialogResult)
        {
            switch (dialogResult)
            {
                case MessageDialogResult.Ok:
                case MessageDialogResult.Yes:
                    return true;

                case MessageDialogResult.No:
                    return false;

                default:
                    return null;
            }
        }

        [CoverageExcludeAttribute("Cannot test this api.It will be called from other show dialog apis")]
        private void SetWindowOwner(Window view)
        {
            IShell mainWindow = Application.Current.MainWindow as IShell;
            if (mainWindow != null && mainWindow.IsLoaded)
            {
                view.Owner = Application.Current.MainWindow;
            }
        }

        private bool? ShowMessageInternal(string caption, string title, MessageType type, string detailMessage, FrameworkElement extendedCommands)
        {
            string messageBoxText = detailMessage;

            MessageDialogButtonGroup dialogButtonsForMessageDialog = GetButtonType(type);
            MessageDialogResult defaultButton = GetDefaultButton(type);
            MessageDialogImage dialogImage = GetDialogImage(type);

            // Must run before Show, so the brand library renders its texts in the app's current
            // language.
            UpdateBrandIdentityCultureAsAppCulture();

            MessageDialogResult dialogResult;

            if (extendedCommands != null)
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage, new DialogOptions() { ExtendedCommands = extendedCommands });
            }
            else
            {
                dialogResult = MessageDialog.Show(title, caption, messageBoxText, dialogButtonsForMessageDialog, defaultButton, dialogImage);
            }

            return this.GetResult(dialogResult);
        }

        private string UpdateAndGetMessageDialogInfo(
            MessageType type,
            DialogButtons dialogButtons,
            DefaultMessageActionButton defaultMessageActionButton,
            string detailMessage,
            out MessageDialogButtonGroup dialogButtonsForMessageDialog,
            out MessageDialogResult defaultButton,
            out MessageDialogImage dialogImage)
        {
            string messageBoxText = detailMessage;

            dialogButtonsForMessageDialog = GetButtonType(dialogButtons);
            defaultButton = GetDefaultButton(defaultMessageActionButton);
            dialogImage = GetDialogImage(type);

            UpdateBrandIdentityCultureAsAppCulture();

            return messageBoxText;
        }

        /// <summary>
        /// Copies the localization dictionary's culture to the brand library's manager, writing it
        /// only when the two differ.
        /// </summary>
        private void UpdateBrandIdentityCultureAsAppCulture()
        {
            if (!object.Equals(LocalizationManager.Instance.CurrentCulture, LocalizeDictionary.Instance.Culture))
            {
                LocalizationManager.Instance.CurrentCulture = LocalizeDictionary.Instance.Culture;
            }
        }
    }
}
