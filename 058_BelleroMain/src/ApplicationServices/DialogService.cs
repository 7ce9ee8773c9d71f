/*
 * Opens dialog windows, both modeless and modal, from a view composition key or a ready
 * DialogViewInfo, and also offers open, save and folder pickers plus password, export and import
 * dialogs. Every dialog window is built by GetPreparedDialogWindow, which binds the content view
 * to its view model and sets a DialogViewManagerViewModel as the data context of a new
 * DialogWindow. Show and ShowDialog first end any running progress from the progress service.
 * ShowDialog blurs the owner window until the modal loop returns. The caller gets back the view
 * model's DialogContext, and the export methods may then ask through the message dialog service
 * whether to overwrite, folding the answer into DialogResult.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;

using Microsoft.Win32;

using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Core.Password;
using Bellero.Core.ViewManagement;

using Bellero.Logging;

using Bellero.Shared;

using Bellero.UI.Shared.Common;
using Bellero.Core.ImportExport;

using JaldeMex.BrandIdentity.Controls.Extensions;
using Domain.Core.ImportExport;
using Bellero.Core;

namespace Bellero.Main.ApplicationServices
{
  public class DialogService : IDialogService
  {
    /// <summary>
    /// Resolved once in the constructor from the same provider and then shared by Show and
    /// ShowDialog.
    /// </summary>
    private readonly IProgressService _progressService = null;
    private readonly IUIServiceProvider _uiServiceProvider = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    public DialogService(IUIServiceProvider uiServiceProvider)
    {
      _uiServiceProvider = uiServiceProvider;
      // The provider is dereferenced here, so a null uiServiceProvider fails at construction with
      // a NullReferenceException.
      _progressService = _uiServiceProvider.Resolve<IProgressService>();
    }

    #region Public Interface

    /// <summary>
    /// GetDialogViewInfo resolves the view and view model and resets an existing
    /// DialogContext.DialogResult to false before the window opens.
    /// </summary>
    public DialogContext Show(ViewCompositionKey viewCompositionKey, DialogOptions dialogOptions = null)
    {
      return Show(GetDialogViewInfo(viewCompositionKey, dialogOptions));
    }

    public DialogContext Show(DialogViewInfo dialogViewInfo)
    {
      _progressService.EndProgress();

      DialogWindow dialogWindow = GetPreparedDialogWindow(dialogViewInfo);
      // Window.Show returns at once, so the returned context shows the state at opening time, not
      // the user's later choice.
      dialogWindow.Show();
      return dialogViewInfo?.ViewModel.DialogContext;
    }

    public DialogContext ShowDialog(ViewCompositionKey viewCompositionKey, Window ownerWindow, DialogOptions dialogOptions = null)
    {
      return ShowDialog(GetDialogViewInfo(viewCompositionKey, dialogOptions), ownerWindow);
    }

    /// <summary>
    /// The modal variant blocks until the window closes, so the returned DialogContext carries
    /// whatever the view model set while the dialog was open.
    /// </summary>
    public DialogContext ShowDialog(DialogViewInfo dialogViewInfo, Window ownerWindow)
    {
      // ownerWindow cannot be null in case of a dialog window
      if (ownerWindow == null)
      {
        throw new ArgumentException("ownerWindow cannot be null in case of a dialog window");
      }

      _progressService.EndProgress();

      // The owner stays blurred for the whole modal loop, and the blur is removed once ShowDialog
      // returns.
      ownerWindow.SetEnableBlur(true);
      DialogWindow dialogWindow = GetPreparedDialogWindow(dialogViewInfo);
      dialogWindow.Owner = ownerWindow;
      // Closed fires before ShowDialog returns, so focus goes back to the owner before the blur is
      // turned off.
      dialogWindow.Closed += (_, _) => { ownerWindow.Focus(); };

      dialogWindow.ShowDialog();
      ownerWindow.SetEnableBlur(false);

      return dialogViewInfo?.ViewModel.DialogContext;
    }

    /// <summary>
    /// Returns an empty array when the options are null or the user cancels. The filter the user
    /// last chose is written back into the options, so a later call with the same options object
    /// opens on that filter.
    /// </summary>
    public string[] ShowOpenFileDialog(OpenFileDialogOptions openFileDialogOptions)
    {
      OpenFileDialog openFileDialog = null;
      if (openFileDialogOptions != null)
      {
        openFileDialog = new OpenFileDialog
        {
          Title = openFileDialogOptions.Title,
          Multiselect = openFileDialogOptions.IsMultipleFileSelectionRequired,
          Filter = openFileDialogOptions.Filter,
          FilterIndex = openFileDialogOptions.FilterIndex,
          InitialDirectory = openFileDialogOptions.InitialDirectory,
          FileName = openFileDialogOptions.InitialFileName,
          DefaultExt = openFileDialogOptions.DefaultExtension,
          CheckFileExists = openFileDialogOptions.CheckFileExists,
        };
      }

      if (openFileDialog == null)
      {
        return Array.Empty<string>();
      }

      // ShowDialog returns bool?, and only true counts as accepted, so both false and null give an
      // empty array.
      var dialogResult = openFileDialog.ShowDialog();
      openFileDialogOptions.FilterIndex = openFileDialog.FilterIndex;

      return dialogResult != true ? Array.Empty<string>() : openFileDialog.FileNames;
    }

    /// <summary>
    /// Follows the same pattern as the open dialog, returning string.Empty for null options or a
    /// cancelled dialog, and the full chosen path otherwise.
    /// </summary>
    public string ShowSaveFileDialog(FileDialogOptions fileDialogOptions)
    {
      SaveFileDialog saveFileDialog = null;
      if (fileDialogOptions != null)
      {
        saveFileDialog = new SaveFileDialog
        {
          Title = fileDialogOptions.Title,
          Filter = fileDialogOptions.Filter,
          InitialDirectory = fileDialogOptions.InitialDirectory,
          FileName = fileDialogOptions.InitialFileName,
          DefaultExt = fileDialogOptions.DefaultExtension,
          CheckFileExists = fileDialogOptions.CheckFileExists,
          OverwritePrompt = fileDialogOptions.OverwritePrompt
        };
      }

      if (saveFileDialog == null)
      {
        return string.Empty;
      }

      var dialogResult = saveFileDialog.ShowDialog();

      return dialogResult != true ? string.Empty : saveFileDialog.FileName;
    }

    /// <summary>
    /// Null options are allowed here, leaving the title null. The start folder falls back to the
    /// user's Personal folder when the given directory is null, empty or does not exist. Cancelling
    /// returns null rather than string.Empty.
    /// </summary>
    public string ShowFolderDialog(FileDialogOptions fileDialogOptions)
    {
      string initialDirectory = fileDialogOptions?.InitialDirectory;
      if (string.IsNullOrEmpty(initialDirectory) || !Directory.Exists(initialDirectory))
      {
        initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      }

      FolderBrowser folderBrowser = new()
      {
        Title = fileDialogOptions?.Title,
        Folder = initialDirectory
      };

      // The WPF main window is cast with as to the WinForms IWin32Window, so if it does not
      // implement that interface, null is what is passed as the owner.
      if (folderBrowser.ShowDialog(Application.Current.MainWindow as System.Windows.Forms.IWin32Window) != System.Windows.Forms.DialogResult.OK)
      {
        return null;
      }

      return folderBrowser.Folder;
    }


    /// <summary>
    /// The factory picks the view and view model by DialogType, and the dialog is shown modally
    /// over the main window. Any result that is not a PasswordDialogContext, including a null
    /// context, raises InvalidOperationException, so callers never receive null.
    /// </summary>
    public PasswordDialogContext ShowPasswordDialog(PasswordDialogOptions passwordDialogOptions)
    {
      if (passwordDialogOptions == null)
      {
        throw new ArgumentNullException(nameof(passwordDialogOptions));
      }

      FrameworkElement contentViewElement = PasswordViewModelFactory.GetView(passwordDialogOptions.DialogType);
      DialogViewModelBase contentViewModel = PasswordViewModelFactory.GetViewModel(passwordDialogOptions, this._uiServiceProvider);

      // The password options object itself serves as the DialogOptions, so its size and startup
      // settings shape the window.
      var passwordDialogContext = ShowDialog(new DialogViewInfo(contentViewElement, contentViewModel,
        passwordDialogOptions), Application.Current.MainWindow) as PasswordDialogContext;

      if (passwordDialogContext == null)
      {
        throw new InvalidOperationException("Invalid Password dialog context");
      }

      return passwordDialogContext;
    }

    /// <summary>
    /// Shows a fixed-size export dialog modally over the main window, and returns null when the
    /// view model's context is not an ExportDialogContext.
    /// </summary>
    public ExportDialogContext ShowExportFileDialog(string title, string defaultFileName, bool isCommaDelimiterSupported = true)
    {
      ExportFileDialogViewModel exportFileDialogViewModel = new ExportFileDialogViewModel(this, defaultFileName, isCommaDelimiterSupported);
      ExportDialog exportFileDialog = new ExportDialog();

      var result = ShowDialog(new DialogViewInfo(exportFileDialog, exportFileDialogViewModel, new DialogOptions
      {
        DialogTitle = title,
        ResizeMode = ResizeMode.NoResize,
      }), Application.Current.MainWindow);

      if (!(result is ExportDialogContext exportDialogContext))
      {
        return null;
      }

      // if the file exists - then show confirmation dialog
      if (result.DialogResult == true && File.Exists(exportDialogContext.Destination))
      {
        // The message dialog service is resolved only when a prompt is needed. A missing
        // application service or a missing message service both end in an InvalidOperation
        // exception.
        IMessageDialogService messageDialogService = this._uiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService;
        if (messageDialogService == null)
        {
          throw Exceptions.InvalidOperation("MessageDialogService is not initialized.", null);
        }

        MessageDialogResult messageResult = messageDialogService.ShowMessageDialog(new MessageDialogInfo()
        {
          Caption = string.Format(CultureInfo.InvariantCulture, GetLocalizationText("DLG_OVERWRITE_FILE_CONFIRMATION_MESSAGE"), Path.GetFileName(exportDialogContext.Destination)),
          Title = GetLocalizationText("DLG_OVERWRITE_FILE_CONFIRMATION_TITLE"),
          Image = MessageDialogImage.Question,
          DialogButtons = MessageDialogButtonGroup.OkCancel,
          DefaultButton = MessageDialogResult.Ok
        });

        // result and exportDialogContext are the same object, so this assignment changes the
        // context that is returned.
        result.DialogResult = messageResult == MessageDialogResult.Ok;
      }

      return exportDialogContext;
    }

    /// <summary>
    /// folderToCreate is checked as a subfolder of the chosen destination. For example, a
    /// destination of "exports" and a folderToCreate of "batch1" tests "exports\batch1". With the
    /// default "" or null, Path.Combine gives the destination itself, so the prompt appears
    /// whenever that folder exists.
    /// </summary>
    public ExportDialogContext ShowExportFolderDialog(string title, bool isCommaDelimiterSupported = true, string folderToCreate = "")
    {
      ExportFolderDialogViewModel exportFolderDialogViewModel = new ExportFolderDialogViewModel(this, isCommaDelimiterSupported);
      ExportDialog exportFolderDialog = new ExportDialog();

      var result = ShowDialog(new DialogViewInfo(exportFolderDialog, exportFolderDialogViewModel, new DialogOptions
      {
        DialogTitle = title,
        ResizeMode = ResizeMode.NoResize
      }), Application.Current.MainWindow);

      if (!(result is ExportDialogContext exportDialogContext))
      {
        return null;
      }

      // if the folder exists - then show confirmation dialog
      if (result.DialogResult == true && Directory.Exists(Path.Combine(exportDialogContext.Destination, folderToCreate ?? string.Empty)))
      {
        IMessageDialogService messageDialogService = this._uiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService;
        if (messageDialogService == null)
        {
          throw Exceptions.InvalidOperation("MessageDialogService is not initialized.", null);
        }

        MessageDialogResult messageResult = messageDialogService.ShowMessageDialog(new MessageDialogInfo()
        {
          Caption = string.Format(CultureInfo.InvariantCulture, GetLocalizationText("DLG_OVERWRITE_FOLDER_CONFIRMATION_MESSAGE"), folderToCreate),
          Title = GetLocalizationText("DLG_OVERWRITE_FILE_CONFIRMATION_TITLE"),
          Image = MessageDialogImage.Question,
          DialogButtons = MessageDialogButtonGroup.OkCancel,
          DefaultButton = MessageDialogResult.Ok
        });

        result.DialogResult = messageResult == MessageDialogResult.Ok;
      }

      return exportDialogContext;
    }

    /// <summary>
    /// Import dialogs have no overwrite check, and the result is null when the context is not an
    /// ImportDialogContext.
    /// </summary>
    public ImportDialogContext ShowImportFileDialog(string title, ImportInfoParams importInfo)
    {
      ImportFileDialogViewModel importDialogViewModel = new ImportFileDialogViewModel(importInfo, this);
      ImportDialog importDialog = new ImportDialog();

      var result = ShowDialog(new DialogViewInfo(importDialog, importDialogViewModel, new DialogOptions
      {
        DialogTitle = title,
        ResizeMode = ResizeMode.NoResize,
      }), Application.Current.MainWindow);

      return result as ImportDialogContext;
    }

    public ImportDialogContext ShowImportFolderDialog(string title, ImportInfoParams importInfo)
    {
      ImportFolderDialogViewModel importDialogViewModel = new ImportFolderDialogViewModel(importInfo, this);

      ImportDialog importDialog = new ImportDialog();

      var result = ShowDialog(new DialogViewInfo(importDialog, importDialogViewModel, new DialogOptions
      {
        DialogTitle = title,
        ResizeMode = ResizeMode.NoResize,
      }), Application.Current.MainWindow);

      return result as ImportDialogContext;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Binds the content view to its view model so the view's bindings resolve against it.
    /// GetPreparedDialogWindow calls this for every dialog.
    /// </summary>
    private static void SetDialogViewDataContext(DialogViewInfo dialogDialogViewInfo)
    {
      dialogDialogViewInfo.View.DataContext = dialogDialogViewInfo.ViewModel;
    }

    /// <summary>
    /// DialogOptions must be non-null here, because StartupLocation is read from it. Setting
    /// DataContext on the new DialogWindow triggers its DataContextChanged handler, which applies
    /// the size limits and hooks RequestCloseDialog.
    /// </summary>
    private static DialogWindow GetPreparedDialogWindow(DialogViewInfo dialogViewInfo)
    {
      SetDialogViewDataContext(dialogViewInfo);

      DialogViewManagerViewModel dialogViewManagerViewModel = new DialogViewManagerViewModel(dialogViewInfo);
      return new DialogWindow()
      {
        DataContext = dialogViewManagerViewModel,
        WindowStartupLocation = dialogViewInfo.DialogOptions.StartupLocation
      };
    }

    /// <summary>
    /// Both the view model and the view must have the dialog types, or NotSupportedException is
    /// thrown; a null result from the as cast also throws.
    /// </summary>
    private DialogViewInfo GetDialogViewInfo(ViewCompositionKey viewCompositionKey,
      DialogOptions dialogOptions)
    {
      ViewInfo viewInfo = ScreenControllerBase.CreateViewInfo(viewCompositionKey, _uiServiceProvider);

      DialogViewModelBase viewModel = viewInfo.ViewModel as DialogViewModelBase;
      if (viewModel == null)
      {
        throw new NotSupportedException(
          string.Format("The resolved view model is not of type {0} ", typeof(DialogViewModelBase)));
      }

      FrameworkElement view = viewInfo.View as FrameworkElement;
      if (view == null)
      {
        throw new NotSupportedException(
          string.Format("The resolved view is not of type {0} ", typeof(FrameworkElement)));
      }

      // only set Dialog result to default or null value when Dialog context is initially not null
      if (viewModel.DialogContext != null)
      {
        viewModel.DialogContext.DialogResult = false;
      }

      // Null options are replaced by a default DialogOptions, so the window preparation and the
      // window itself can read options without null checks.
      return new DialogViewInfo(view, viewModel, dialogOptions ?? new DialogOptions());
    }

    private static string GetLocalizationText (string localizationKey) 
    {
      // Looks up the key in the "Bellero.Main.Localization" resource set through the default text
      // provider.
      return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", localizationKey);
    }

    #endregion
  }
}
