using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>What a dialog hands back when it closes.</summary>
    public class DialogContext
    {
        public bool? DialogResult { get; set; }
    }

    /// <summary>How a dialog window looks: title, size limits, resizing and which buttons it shows.</summary>
    public class DialogOptions
    {
        public string DialogTitle { get; set; }

        public ResizeMode ResizeMode { get; set; } = ResizeMode.CanResize;

        public System.Windows.SizeToContent SizeToContent { get; set; } = System.Windows.SizeToContent.WidthAndHeight;

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }

        public double MaxWidth { get; set; } = double.PositiveInfinity;

        public double MaxHeight { get; set; } = double.PositiveInfinity;

        public double? Width { get; set; }

        public double? Height { get; set; }

        public bool ShowOkButton { get; set; } = true;

        public bool ShowCancelButton { get; set; } = true;

        public WindowStartupLocation StartupLocation { get; set; } = WindowStartupLocation.CenterOwner;

        public WindowStyle WindowStyle { get; set; } = WindowStyle.SingleBorderWindow;

        public bool IsDraggable { get; set; }
    }

    /// <summary>
    /// Base of a dialog's view model: the OK command runs <see cref="ExecuteOkAsync"/> and closes the dialog when it
    /// returns true; the view model can also ask its window to close.
    /// </summary>
    public abstract class DialogViewModelBase : BindableBase
    {
        protected DialogViewModelBase()
        {
            OkCommand = new DelegateCommand<object>(async parameter =>
            {
                if (await ExecuteOkAsync(parameter))
                {
                    RequestClose();
                }
            }, CanExecuteOkCommand);
        }

        public event EventHandler RequestCloseDialog;

        public abstract DialogContext DialogContext { get; protected set; }

        public ICommand OkCommand { get; }

        /// <summary>Called while the window closes; false means the view model did not agree.</summary>
        public virtual bool OnClosing() => true;

        protected virtual Task<bool> ExecuteOkAsync(object obj) => Task.FromResult(true);

        protected virtual bool CanExecuteOkCommand(object obj) => true;

        protected void RequestClose() => RequestCloseDialog?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A dialog to show: its view, view model and options.</summary>
    public class DialogViewInfo
    {
        public DialogViewInfo(FrameworkElement view, DialogViewModelBase viewModel, DialogOptions dialogOptions)
        {
            View = view ?? throw new ArgumentNullException(nameof(view));
            ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            DialogOptions = dialogOptions ?? new DialogOptions();
        }

        public FrameworkElement View { get; }

        public DialogViewModelBase ViewModel { get; }

        public DialogOptions DialogOptions { get; }
    }

    public interface IDialogService
    {
        DialogContext Show(DialogViewInfo dialogViewInfo);

        /// <summary>Shows the dialog modally over its owner and returns what it handed back.</summary>
        DialogContext ShowDialog(DialogViewInfo dialogViewInfo, Window ownerWindow);

        /// <summary>The files chosen, or none when the user cancelled.</summary>
        string[] ShowOpenFileDialog(OpenFileDialogOptions openFileDialogOptions);

        /// <summary>The file chosen, or an empty string when the user cancelled.</summary>
        string ShowSaveFileDialog(FileDialogOptions fileDialogOptions);

        /// <summary>The folder chosen, or null when the user cancelled.</summary>
        string ShowFolderDialog(FileDialogOptions fileDialogOptions);

        /// <summary>Shows the password dialog the options ask for and returns what the user entered.</summary>
        Password.PasswordDialogContext ShowPasswordDialog(Password.PasswordDialogOptions passwordDialogOptions);

        /// <summary>Shows the dialog whose view and view model are registered under the key.</summary>
        DialogContext ShowDialog(ViewManagement.ViewCompositionKey viewCompositionKey, Window ownerWindow, DialogOptions dialogOptions = null);

        /// <summary>Asks for the file to export to (and its delimiter); the context's result is false when the user cancelled.</summary>
        ImportExport.ExportDialogContext ShowExportFileDialog(string title, string defaultFileName, bool isCommaDelimiterSupported = true);

        /// <summary>Asks for the file to import and how its objects meet the project's; the context's result is false when the user cancelled.</summary>
        ImportExport.ImportDialogContext ShowImportFileDialog(string title, Domain.Core.ImportExport.ImportInfoParams importInfo);

        /// <summary>Asks for the folder whose files to import; the context's result is false when the user cancelled.</summary>
        ImportExport.ImportDialogContext ShowImportFolderDialog(string title, Domain.Core.ImportExport.ImportInfoParams importInfo);

        /// <summary>Asks for the folder to export into (and the delimiter); the export writes the folder <paramref name="folderToCreate"/> there.</summary>
        ImportExport.ExportDialogContext ShowExportFolderDialog(string title, bool isCommaDelimiterSupported = true, string folderToCreate = "");
    }

    /// <summary>The application's UI services in one place.</summary>
    public interface IApplicationService
    {
        IApplicationInfo ApplicationInfo { get; }

        IAboutBoxService AboutBoxService { get; }

        IStatusNotificationService StatusNotificationService { get; }

        CutCopyPaste.IClipboardService ClipboardService { get; }

        IDialogService DialogService { get; }

        IMessageDialogService MessageDialogService { get; }

        IProgressService ProgressService { get; }

        IAppSettings AppSettings { get; }
    }
}
