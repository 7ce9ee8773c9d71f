/*
 * Backs the main window: it owns the global edit toolbar commands, the language menu, the about
 * box, the help and readme launchers, the global view registry and the status notification banner.
 * Each undo, redo, cut, copy, paste, duplicate and delete command first commits pending edits,
 * then runs its action under the shared command lock, and is disabled while a text script is
 * processing. Editor, selection, script, undo-stack and store events from the event manager only
 * re-raise CanExecuteChanged, so the commands re-query the current editor. Installed languages
 * come from the registry. The active language comes from app settings, or from the registry when
 * no setting is stored. The constructor loads the installed languages before the application
 * language, because the first step sets the resx provider's SearchCultures, which the second step
 * applies.
 */
using Bellero.Main.Signature;
using HelperFile = Bellero.Infrastructure.Helpers.HelperFile;
using Bellero.Logging.Services;
using Bellero.Shared.Extensions;
using BindableBase = Bellero.Core.BindableBase;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Events;
using Bellero.UI.Shared.Helpers;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Prism.Commands;
using Prism.Mvvm;
using JaldeMex.BrandIdentity.AboutBox;
using JaldeMex.BrandIdentity.Common.Localization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.ScreenDesign;
using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Themes.SplashScreen;
using Microsoft.Win32;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using WPFLocalizeExtension.Providers;
using Bellero.Shared;
using Bellero.Main.Localization;
namespace Bellero.Main.ViewModels
{
    /// <summary>
    /// Exposes itself through four service interfaces, so other code can set the window title,
    /// register and open global views, launch the about box and post banner notifications through
    /// this one instance.
    /// </summary>
    public sealed class ShellViewModel : BindableBase, IGlobalViewNavigationService, IProjectTitleService, IAboutBoxLauncher, IStatusNotificationService
    {
        #region Constants

        /// <summary>
        /// Registration labels passed to RegistrationInfo in ShowAboutBoxView; DeveloperLicense
        /// goes in as the company argument of the fallback license branch.
        /// </summary>
        private const string DeveloperExpLicence = "Basic Edition";
        private const string DeveloperLicense = "Professional";

        private const string DeveloperTrial = "Trial";
        /// <summary>
        /// Together with RegSoftwareKey, builds the full registry key path from which
        /// LoadApplicationLanguage reads the preferred LCID value.
        /// </summary>
        private const string LanguagePreferred = "\\Language\\Preferred";
        private const string RegSoftwareKey = @"HKEY_USERS\.DEFAULT\Software\";
        /// <summary>
        /// App-settings key that holds the chosen culture's EnglishName; LoadApplicationLanguage
        /// matches it back to a culture at startup.
        /// </summary>
        private const string ApplicationLanguage = "ApplicationLanguage";
        /// <summary>
        /// Lowercase script codes substituted for zh-CN and zh-TW when the studio URL is formatted.
        /// </summary>
        private const string SimplifiedChinese = "zh-hans";
        private const string TraditionalChinese = "zh-hant";
        /// <summary>
        /// LCID used as the only installed language when the registry lists none.
        /// </summary>
        private const int EnglishUS = 1033;
        #endregion

        #region Members

        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly IApplicationContext _appContext;
        private readonly IAppEnvService _appEnvService;
        private readonly IEventManager _eventManager;
        private string _projectTitle;
        private StatusNotificationInfo _statusNotificationInfo;
        private bool _isNotificationBannerVisible;
        private bool _isInSystemMode;
        /// <summary>
        /// Keyed by GlobalView: RegisterGlobalNavigationView checks ContainsKey, so each view is
        /// held at most once.
        /// </summary>
        private readonly GlobalNavigationViewCollection _globalViewNavigationInfos;
        /// <summary>
        /// Token returned by the SystemModeChanged subscription; UnsubscribeSystemModeChangedEvent
        /// disposes it and resets it to null.
        /// </summary>
        private IDisposable _systemModeChangedToken;
        private readonly IApplicationService _applicationService;
        /// <summary>
        /// Static, so it is shared by every instance: ShowDialog assigns the newest dialog here,
        /// and ActivateLicense closes that dialog before it reopens the about box.
        /// </summary>
        private static AboutDialog _aboutDialog;
        private readonly IScriptViewManager _scriptViewManager;
        #endregion

        #region Constructor
        public ShellViewModel(IUIServiceProvider uiServiceProvider, IEventManager eventManager)
        {
            _eventManager = eventManager;
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _globalViewNavigationInfos = new GlobalNavigationViewCollection();
            _appContext = uiServiceProvider.Resolve<IApplicationContext>();
            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
            _appEnvService = uiServiceProvider.Resolve<IAppEnvService>();
            // Commands are created before any subscription, so every handler below finds them
            // already assigned.
            InitializeCommands();
            UnsubscribeSystemModeChangedEvent();
            // Stores the token that UnsubscribeSystemModeChangedEvent later disposes.
            SubscribeSystemModeChangedEvent();
            // LoadInstalledLanguages sets SearchCultures on the resx provider;
            // LoadApplicationLanguage then executes SetCultureCommand, which relies on that list,
            // so the two calls must keep this order.
            LoadInstalledLanguages();
            LoadApplicationLanguage();

            // None of these handlers acts on the event data itself, except the undo-stack one,
            // which reads Reset; all of them make the bound commands re-query CanExecute.
            _eventManager.Subscribe<CurrentEditorChangedEventArgs>(OnCurrentEditorChanged);
            _eventManager.Subscribe<SelectionContextChangedEventArgs>(OnSelectionContextChanged);
            _eventManager.Subscribe<TextScriptProcessingStateChangedEventArgs>(OnTextProcessingStateChanged);
            _eventManager.Subscribe<UndoRedoStackChangedEventArgs>(OnUndoRedoStackChanged);
            _eventManager.Subscribe<ActiveStoreChangedEventArgs>(OnActiveStoreChanged);
            _eventManager.Subscribe<GlobalCommandsReevaluationRequestedEventArgs>(_ => ReevaluateGlobalCommands());

            // LocalizeDictionary.Instance is a process-wide singleton; removing the handler before
            // adding it keeps this handler attached once. The handler runs on every property
            // change of the dictionary, not only on Culture.
            LocalizeDictionary.Instance.PropertyChanged -= OnApplicationLanguageChanged;
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;

            _eventManager?.Subscribe<ProjectCreatingEventArgs>(_ =>
            {
                // IsEditControlsEnabled has a plain auto-property setter, so change notification
                // is raised by hand here and in the closing handler.
                IsEditControlsEnabled = true;
                RaisePropertyChanged(nameof(IsEditControlsEnabled));
            });

            _eventManager?.Subscribe<ProjectClosingEventArgs>(_ =>
            {
                IsEditControlsEnabled = false;
                RaisePropertyChanged(nameof(IsEditControlsEnabled));
                // Needs CurrentProjectId to still be set when the closing event arrives;
                // ClearProjectUndoStack throws otherwise.
                ClearProjectUndoStack();
                ReevaluateGlobalCommands();
            });

            _scriptViewManager = uiServiceProvider.Resolve<IScriptViewManager>();
        }

        /// <summary>
        /// Clears only the undo/redo stack of the store identified by the current project id with
        /// StoreType.Project. It throws InvalidOperationException when no project id is present.
        /// </summary>
        private void ClearProjectUndoStack()
        {
            Guid? currentProjectId = _uiServiceProvider.Resolve<IAppEnvService>().CurrentProjectId;
            if (!currentProjectId.HasValue)
            {
                throw new InvalidOperationException("Project is already closed.");
            }

            _appContext.ClearUndoRedoStack(new StoreInfo { StoreId = currentProjectId.Value, StoreType = StoreType.Project, });
        }

        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifies every item on both stacks, so each item can react through its own
            // OnApplicationLanguageChanged; the stacks themselves are not changed.
            foreach (UndoCommand undoCommand in _appContext.UndoStackItems.Concat(_appContext.RedoStackItems))
            {
                undoCommand.OnApplicationLanguageChanged();
            }
        }

        /// <summary>
        /// A store switch can change which stack contents the context reports, so this runs the
        /// full refresh that also re-raises UndoStackItems and RedoStackItems.
        /// </summary>
        private void OnActiveStoreChanged(ActiveStoreChangedEventArgs e)
        {
            OnUndoRedoStackChanged();
        }

        #endregion

        #region Event Handlers

        private void OnCurrentEditorChanged(CurrentEditorChangedEventArgs e)
        {
            ReevaluateGlobalCommands();
        }

        private void OnSelectionContextChanged(SelectionContextChangedEventArgs e)
        {
            ReevaluateGlobalCommands();
        }

        private void OnTextProcessingStateChanged(TextScriptProcessingStateChangedEventArgs e)
        {
            ReevaluateGlobalCommands();
        }

        /// <summary>
        /// Reset selects between the full refresh that republishes the stack item lists and the
        /// lighter path that only re-evaluates the undo and redo commands.
        /// </summary>
        private void OnUndoRedoStackChanged(UndoRedoStackChangedEventArgs e)
        {
            OnUndoRedoStackChanged(e.Reset);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command property is assigned once in InitializeCommands; the private setters raise
        /// no change notification.
        /// </summary>
        public DelegateCommand<object> AboutBoxCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> CopyCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> CutCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> DeleteCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> PasteCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> RedoCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> SetAppLanguageCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ShowHelpCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ShowHelpOnlineCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> UndoCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ViewsCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> DuplicateCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> LoadedCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ShowHmiStudioCommand
        {
            get;
            private set;
        }

        public DelegateCommand<object> ReadMeCommand
        {
            get;
            private set;
        }

        #endregion

        #region Properties

        public string AppName
        {
            // Read from the app configuration on every get; it is null when the key is absent.
            get => ConfigurationManager.AppSettings["AppName"];
        }

        public string InstalledAppName => ConfigurationManager.AppSettings["InstalledAppName"];

        /// <summary>
        /// Returns the live collection instance, so bindings see the entries added by
        /// RegisterGlobalNavigationView.
        /// </summary>
        public ICollection<GlobalViewNavigationInfo> GlobalViews => _globalViewNavigationInfos;

        /// <summary>
        /// Assigned in LoadInstalledLanguages and never empty there, because that method falls back
        /// to EnglishUS.
        /// </summary>
        public IList<System.Globalization.CultureInfo> InstalledLanguages { get; private set; }

        public string ProjectTitle
        {
            get => _projectTitle;
            set
            {
                _projectTitle = value;
                RaisePropertyChanged(nameof(ProjectTitle));
            }
        }

        public bool IsSystemMode
        {
            get => _isInSystemMode;
            set
            {
                _isInSystemMode = value;
                RaisePropertyChanged(nameof(IsSystemMode));
            }
        }

        public bool IsEditControlsEnabled { get; private set; }

        /// <summary>
        /// Evaluated on every access; it is the only condition behind ShowHmiStudioCommand's
        /// CanExecute.
        /// </summary>
        public bool IsPelteTro => _appEnvService.IsPelteTro;

        /// <summary>
        /// Pass-through enumerables over the context's stacks; views re-read them only when
        /// OnUndoRedoStackChanged() raises their names.
        /// </summary>
        public IEnumerable<UndoCommand> UndoStackItems => _appContext.UndoStackItems;
        public IEnumerable<UndoCommand> RedoStackItems => _appContext.RedoStackItems;

        public StatusNotificationInfo StatusNotificationInfo
        {
            get => _statusNotificationInfo;
            private set => SetProperty(ref _statusNotificationInfo, value);
        }

        /// <summary>
        /// SetProperty returns true only when the value actually changes, so StatusNotificationInfo
        /// is cleared only on a true-to-false transition; setting false while already hidden keeps
        /// the current info.
        /// </summary>
        public bool IsStatusNotificationBannerVisible
        {
            get => _isNotificationBannerVisible;
            set
            {
                if (SetProperty(ref _isNotificationBannerVisible, value)
                    && !value)
                {
                    StatusNotificationInfo = null;
                }
            }
        }

        /// <summary>
        /// Asks the script view manager on every get, with no caching here.
        /// </summary>
        public IWebViewWrapper WebViewWrapper => _scriptViewManager.GetSilentView();

        #endregion

        /// <summary>
        /// Null-conditional calls let this run while commands are still unassigned. The undo and
        /// redo re-evaluation is shared with ReevaluateUndoRedoCommands.
        /// </summary>
        private void ReevaluateGlobalCommands()
        {
            CutCommand?.RaiseCanExecuteChanged();
            CopyCommand?.RaiseCanExecuteChanged();
            PasteCommand?.RaiseCanExecuteChanged();
            DeleteCommand?.RaiseCanExecuteChanged();
            ReevaluateUndoRedoCommands();
            DuplicateCommand?.RaiseCanExecuteChanged();
        }

        private void ReevaluateUndoRedoCommands()
        {
            UndoCommand?.RaiseCanExecuteChanged();
            RedoCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A reset event takes the full refresh, which also republishes the item lists; other stack
        /// changes only re-evaluate the two commands.
        /// </summary>
        private void OnUndoRedoStackChanged(bool reset)
        {
            if (reset)
            {
                OnUndoRedoStackChanged();
                return;
            }

            ReevaluateUndoRedoCommands();
        }

        private void OnUndoRedoStackChanged()
        {
            ReevaluateUndoRedoCommands();
            RaisePropertyChanged(nameof(UndoStackItems));
            RaisePropertyChanged(nameof(RedoStackItems));
        }

        #region Initialization

        /// <summary>
        /// The seven edit commands share one pattern: execution goes through ExecuteToolbarCommand
        /// and CanExecute through CanExecuteToolbarCommand, each wrapping the matching method. The
        /// three help and about commands reuse CanShowAboutBoxView, which always returns true.
        /// </summary>
        private void InitializeCommands()
        {
            UndoCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(UndoAsync, obj); }, obj => CanExecuteToolbarCommand(CanUndo, obj));
            RedoCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(RedoAsync, obj); }, obj => CanExecuteToolbarCommand(CanRedo, obj));
            CopyCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(CopyAsync, obj); }, obj => CanExecuteToolbarCommand(CanCopy, obj));
            CutCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(CutAsync, obj); }, obj => CanExecuteToolbarCommand(CanCut, obj));
            PasteCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(PasteAsync, obj); }, obj => CanExecuteToolbarCommand(CanPaste, obj));
            DuplicateCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(DuplicateAsync, obj); }, obj => CanExecuteToolbarCommand(CanDuplicate, obj));
            DeleteCommand = new DelegateCommand<object>(obj => { ExecuteToolbarCommand(DeleteAsync, obj); }, obj => CanExecuteToolbarCommand(CanDelete, obj));
            SetAppLanguageCommand = new DelegateCommand<object>(SetApplicationLanguage);
            ViewsCommand = new DelegateCommand<object>(ShowViews, CanShowViews);
            AboutBoxCommand = new DelegateCommand<object>(ShowAboutBoxView, CanShowAboutBoxView);
            ShowHelpCommand = new DelegateCommand<object>(ShowHelp, CanShowAboutBoxView);
            ShowHelpOnlineCommand = new DelegateCommand<object>(ShowHelpOnline, CanShowAboutBoxView);
            ShowHmiStudioCommand = new DelegateCommand<object>(ShowHmiDesignStudio, CanShowHmiDesignStudio);
            LoadedCommand = new DelegateCommand<object>(OnLoaded);
            ReadMeCommand = new DelegateCommand<object>(ShowReadMeView, CanShowReadMeView);
        }

        /// <summary>
        /// Pending property edits and screen-design changes are committed first, so the action
        /// works on the committed state. The global command lock then keeps toolbar actions from
        /// overlapping. Continuations resume on the captured UI context, so the action starts on
        /// the UI thread.
        /// </summary>
        private async Task ExecuteToolbarCommand(
            Func<object, Task> action,
            object arg)
        {
            // Make sure selection is committed before doing actions
            PropertyChangeCommitHelper.CommitChanges(explicitOnly: false);
            _uiServiceProvider.Resolve<IScreenDesignContext>().CommitChanges();
            using (await ApplicationContext.GetCommandLock(preventRecursion: false).ConfigureAwait(continueOnCapturedContext: true))
            {
                await action(arg).ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        private static bool CanExecuteToolbarCommand(
            Func<object, bool> action,
            object arg)
        {
            // The static script-processing flag overrides every per-command check;
            // OnTextProcessingStateChanged re-raises CanExecuteChanged when that flag changes.
            return !TextScriptProcessingStatus.IsProcessingScript && action(arg);
        }

        private void OnLoaded(object obj)
        {
            // Opens the start page when the view's Loaded command fires.
            _uiServiceProvider.Resolve<IStartPageManager>().ShowStartPage();
        }

        private async Task DeleteAsync(
            object obj)
        {
            IEditable currentEditor = _appContext.CurrentEditor;
            // Does nothing while there is no editor or the editor is still in a selection gesture.
            if (currentEditor == null || currentEditor.IsSelectionInProgress)
            {
                return;
            }

            await Delete(currentEditor, UndoableAction.UserAction);
        }

        /// <summary>
        /// Shared by user delete, with UserAction, and by cut, with Cut. CanDelete and the
        /// selection state are checked again here, because cut reaches this method after an awaited
        /// copy and without the command's own CanExecute. A progress dialog is shown only for
        /// UserAction, since CutAsync already shows one for the whole cut.
        /// </summary>
        private async Task Delete(IEditable currentEditor, UndoableAction undoableAction)
        {
            if (!currentEditor.CanDelete() || currentEditor.IsSelectionInProgress)
            {
                return;
            }

            Task task = currentEditor.Delete(undoableAction);
            if (undoableAction == UndoableAction.UserAction)
            {
                _applicationService.ProgressService.ShowTaskWithProgress(task, LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "BTN_DELETE_LABEL")), true);
            }

            // Nothing follows the await, so resuming off the UI context has no effect here.
            await task.ConfigureAwait(false);
        }

        private Task DuplicateAsync(object obj)
        {
            // Editors that do not implement IDuplicate get an already completed task, so the
            // command finishes silently.
            if (_appContext.CurrentEditor is IDuplicate duplicable)
            {
                return duplicable.Duplicate();
            }

            return Task.CompletedTask;
        }

        private async Task PasteAsync(object obj)
        {
            IEditable currentEditor = _appContext.CurrentEditor;
            if (currentEditor == null)
            {
                return;
            }

            // Stops without acting when the clipboard service returns no info or when the editor's
            // BeforePaste rejects it; in those cases no progress dialog appears.
            ClipboardInfo clipboardInfo = _applicationService.ClipboardService.GetClipboardInfo();
            if (clipboardInfo == null)
            {
                return;
            }

            if (!currentEditor.BeforePaste(clipboardInfo))
            {
                return;
            }

            Task task = currentEditor.Paste(clipboardInfo);
            _applicationService.ProgressService.ShowTaskWithProgress(
                task,
                LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_TITLE_PASTE_PROGRESS")),
                true);
            // Flush dispatcher queue when paste dialog is closed
            await task.ConfigureAwait(true);
            // Runs on the UI context after the paste task, because the await above keeps the
            // captured context.
            CopyCommand.RaiseCanExecuteChanged();
        }

        private Task CopyAsync(object obj)
        {
            IEditable currentEditor = _appContext.CurrentEditor;
            if (currentEditor == null || currentEditor.IsSelectionInProgress)
            {
                return Task.CompletedTask;
            }

            // Plain copy records UndoableAction.Copy and shows its own progress dialog; cut calls
            // CopyCoreAsync with showProgress false.
            return CopyCoreAsync(currentEditor, UndoableAction.Copy, showProgress: true);
        }

        /// <summary>
        /// The editor produces BackupData; a null result means nothing was copied, and the
        /// clipboard is left untouched. Overloads are chosen at compile time, so the pattern match
        /// is what routes manifold data to the ClipboardService.Copy overload for
        /// IManifoldBackupData. After the clipboard write completes, paste availability changes, so
        /// PasteCommand is re-raised, along with the editor's own insert-as-paste command when the
        /// editor implements ISupportsInsertAsPaste.
        /// </summary>
        private async Task CopyCoreAsync(IEditable currentEditor, UndoableAction undoableAction, bool showProgress)
        {
            BackupData backupData = await currentEditor.Copy(undoableAction).ConfigureAwait(true);
            if (backupData == null)
            {
                return;
            }

            Task task = backupData is IManifoldBackupData manifoldBackupData
                ? _applicationService.ClipboardService.Copy(manifoldBackupData)
                : _applicationService.ClipboardService.Copy(backupData);

            if (showProgress)
            {
                _applicationService.ProgressService.ShowTaskWithProgress(
                    task,
                    LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_TITLE_COPY_PROGRESS")),
                    true);
            }

            await task.ConfigureAwait(true);
            PasteCommand.RaiseCanExecuteChanged();

            if (currentEditor is ISupportsInsertAsPaste supportsPaste)
            {
                supportsPaste.RaiseCanExecuteChanged();
            }
        }

        private async Task CutAsync(object obj)
        {
            // CutCoreAsync runs synchronously up to its first await before the progress dialog is
            // attached, and that dialog then covers both the copy and the delete.
            Task task = CutCoreAsync();
            _applicationService.ProgressService.ShowTaskWithProgress(
                task,
                LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_CUT_PROGRESS")),
                true);
            await task.ConfigureAwait(true);
        }

        private async Task CutCoreAsync()
        {
            IEditable currentEditor = _appContext.CurrentEditor;
            if (currentEditor == null || currentEditor.IsSelectionInProgress)
            {
                return;
            }

            // Copy comes first with UndoableAction.Cut and no dialog of its own; the delete runs
            // only after the copy task completes.
            await CopyCoreAsync(currentEditor, UndoableAction.Cut, showProgress: false).ConfigureAwait(true);
            await Delete(currentEditor, UndoableAction.Cut).ConfigureAwait(true);
        }

        private async Task RedoAsync(object obj)
        {
            // One undo or redo moves an item between the two stacks, so both commands are
            // re-evaluated once the task completes on the UI context.
            Task task = _appContext.Redo();
            _applicationService.ProgressService.ShowTaskWithProgress(
                task,
                LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_TITLE_REDO_PROGRESS")),
                true);
            await task.ConfigureAwait(true);
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        private async Task UndoAsync(object obj)
        {
            Task task = _appContext.Undo();
            _applicationService.ProgressService.ShowTaskWithProgress(
                task,
                LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_TITLE_UNDO_PROGRESS")),
                true);
            await task.ConfigureAwait(true);
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Entry point of IProjectTitleService; the ProjectTitle setter raises the change
        /// notification.
        /// </summary>
        public void SetProjectTitle(string projectTitleName)
        {
            ProjectTitle = projectTitleName;
        }

        private void SetSystemMode(bool isSystemMode)
        {
            IsSystemMode = isSystemMode;
        }

        private void SubscribeSystemModeChangedEvent()
        {
            _systemModeChangedToken = _eventManager?.Subscribe<SystemModeChangedEventArgs>(OnSystemModeChanged);
        }

        /// <summary>
        /// Unsubscribes by handler and disposes the token. It does nothing when no subscription is
        /// stored, as at construction time.
        /// </summary>
        private void UnsubscribeSystemModeChangedEvent()
        {
            if (_systemModeChangedToken != null)
            {
                _eventManager?.Unsubscribe<SystemModeChangedEventArgs>(OnSystemModeChanged);
                _systemModeChangedToken.Dispose();
                _systemModeChangedToken = null;
            }
        }

        private void OnSystemModeChanged(SystemModeChangedEventArgs e)
        {
            SetSystemMode(e.IsSystemMode);
        }

        /// <summary>
        /// Marking Space as handled in the preview stage stops the key from reaching the undo and
        /// redo buttons.
        /// </summary>
        internal void UndoRedoButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        #endregion

        #region EULA

        /// <summary>
        /// Scans the eula folder under the current directory, recursively, for .rtf files. Each
        /// file name only supplies a key: the second dot-separated segment, so "x.fr.rtf" gives
        /// "fr". That key looks up a relative path in EulaFileLocation and a language label in
        /// EulaLanguages. The configured path, appended to the current directory, is what AddEula
        /// receives, and only when that file exists; the found file's own path is not used.
        /// </summary>
        private static void AddEulaFiles(ILicenseInfo licenseInfo)
        {
            string eulaFolder = Directory.GetCurrentDirectory() + "\\eula";
            if (!Directory.Exists(eulaFolder))
                return;

            NameValueCollection eulaFileLocationSection = (NameValueCollection)ConfigurationManager.GetSection("EulaFileLocation");
            NameValueCollection eulaLanguageSection = (NameValueCollection)ConfigurationManager.GetSection("EulaLanguages");
            IEnumerable<string> eulaFilesFound =
                from fileName in Directory.EnumerateFiles(Directory.GetCurrentDirectory() + "\\eula", "*.rtf", SearchOption.AllDirectories)
                select Path.GetFileName(fileName);

            foreach (string fileFound in eulaFilesFound)
            {
                string[] file = fileFound.Split('.');
                if (File.Exists(Directory.GetCurrentDirectory() + eulaFileLocationSection[file[1]]))
                    licenseInfo.AddEula(eulaLanguageSection[file[1]], Directory.GetCurrentDirectory() + eulaFileLocationSection[file[1]]);
            }
        }

        #endregion

        #region Command logic

        private bool CanCopy(object obj)
        {
            // False whenever there is no current editor; the same holds for CanCut, CanDelete and
            // CanDuplicate below.
            return _appContext.CurrentEditor?.CanCopy() ?? false;
        }

        private bool CanDuplicate(object obj)
        {
            return (_appContext.CurrentEditor as IDuplicate)?.CanDuplicate() ?? false;
        }

        private bool CanCut(object obj)
        {
            return _appContext.CurrentEditor?.CanCut() ?? false;
        }

        private bool CanDelete(object obj)
        {
            return _appContext.CurrentEditor?.CanDelete() ?? false;
        }

        /// <summary>
        /// Queries the clipboard service on every re-evaluation, so paste becomes enabled only when
        /// clipboard info exists and the current editor accepts it.
        /// </summary>
        private bool CanPaste(object obj)
        {
            IEditable currentEditor = _appContext.CurrentEditor;
            if (currentEditor == null)
            {
                return false;
            }

            ClipboardInfo clipboardInfo = _applicationService?.ClipboardService.GetClipboardInfo();
            
            return clipboardInfo != null && currentEditor.CanPaste(clipboardInfo);
        }

        private bool CanRedo(object obj)
        {
            return _appContext.CanRedo();
        }

        private bool CanShowAboutBoxView(object arg)
        {
            return true;
        }

        private bool CanShowHmiDesignStudio(object arg)
        {
            // The HMI Design Studio command is enabled only in the PelteTro environment.
            return IsPelteTro;
        }

        private static bool CanShowReadMeView(object arg)
        {
            return true;
        }

        private bool CanShowViews(object arg)
        {
            // Becomes true once a view is registered; RegisterGlobalNavigationView re-raises this
            // command's CanExecuteChanged.
            return _globalViewNavigationInfos != null && _globalViewNavigationInfos.Count > 0;
        }

        private bool CanUndo(object obj)
        {
            return _appContext.CanUndo();
        }

        #endregion

        #region Languages

        /// <summary>
        /// Starts from en-US. A stored setting is an English display name and is matched
        /// case-insensitively against the EnglishName of all cultures; "German (Germany)", for
        /// instance, resolves to de-DE. With no match the app stays in en-US. For Chinese, the
        /// culture set on the dictionary and the name passed to SetCultureCommand differ: zh-CN is
        /// set as Culture, while its parent "zh-Hans" is what SetCultureCommand receives.
        /// </summary>
        private void LoadApplicationLanguage()
        {

            LocalizeDictionary.Instance.SetCultureCommand.Execute("en-US"); // Ensure latest SearchCultures setting is applied first even though the app startup language is "en-US".
            string appLanguage = _applicationService.AppSettings.GetValue<string>(ApplicationLanguage);
            if (!string.IsNullOrEmpty(appLanguage))
            {
                System.Globalization.CultureInfo cultureInfo =
                    System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures)
                    .FirstOrDefault(c => appLanguage.Equals(c.EnglishName, StringComparison.OrdinalIgnoreCase));

                if (cultureInfo != null)
                {
                    LocalizeDictionary.Instance.Culture = cultureInfo;
                    ResourceHelper.ApplicationLanguage = GetParentCulture(cultureInfo);
                    LocalizeDictionary.Instance.SetCultureCommand.Execute(ResourceHelper.ApplicationLanguage);
                }
            }

            else
            {
                // Key layout: HKEY_USERS\.DEFAULT\Software\<VendorName>\<InstalledAppName>
                // <DisplayAppVersion>\<SoftwareDeterminant>\Language\Preferred, the same program
                // key that LoadInstalledLanguages opens with the leaf Language\All.
                string programName = ConfigurationManager.AppSettings["InstalledAppName"] + " " + ConfigurationManager.AppSettings["DisplayAppVersion"] + @"\";
                string vendorName = ConfigurationManager.AppSettings["VendorName"] + @"\";
                string determinant = ConfigurationManager.AppSettings["SoftwareDeterminant"];
                string lcidRegistryKey = RegSoftwareKey + vendorName + programName + determinant + LanguagePreferred;
                string regKey = Path.Combine(lcidRegistryKey);
                //Check if language key exists
                if (Registry.GetValue(regKey, "LCID", string.Empty) != null &&
                    PrimitiveValueConverter.TryConvert<int>(Registry.GetValue(regKey, "LCID", string.Empty), out int lcid))
                {
                    System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo(lcid);
                    // Persists the registry choice as an English name, so the next start takes the
                    // settings branch and skips the registry.
                    _applicationService.AppSettings.SetValue(ApplicationLanguage, newCulture.EnglishName);

                    LocalizeDictionary.Instance.Culture = newCulture;
                    ResourceHelper.ApplicationLanguage = GetParentCulture(newCulture);
                    LocalizeDictionary.Instance.SetCultureCommand.Execute(newCulture.Name);
                }
            }
        }

        /// <summary>
        /// Every value under Language\All whose name contains "LCID" is read as an integer LCID and
        /// turned into a culture; other value names are skipped. The same list object becomes both
        /// InstalledLanguages and the resx provider's SearchCultures, when the default provider
        /// derives from ResxLocalizationProviderBase.
        /// </summary>
        private void LoadInstalledLanguages()
        {
            List<System.Globalization.CultureInfo> languages = new List<System.Globalization.CultureInfo>();

            string programName = ConfigurationManager.AppSettings["InstalledAppName"] + " " + ConfigurationManager.AppSettings["DisplayAppVersion"];
            string path = Path.Combine(@".Default\Software\" + ConfigurationManager.AppSettings["VendorName"] + "\\" + programName + "\\" +
                                       ConfigurationManager.AppSettings["SoftwareDeterminant"] + "\\Language\\All");

            using (RegistryKey regKey = Registry.Users.OpenSubKey(path))
            {
                if (regKey != null)
                {
                    string[] lcidName = regKey.GetValueNames();
                    foreach (string name in lcidName.Where(language => language.Contains("LCID")))
                    {
                        System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(Convert.ToInt32(regKey.GetValue(name), System.Globalization.CultureInfo.InvariantCulture));
                        languages.Add(cultureInfo);
                    }
                }
            }

            if (languages.Count == 0)
            {
                languages.Add(System.Globalization.CultureInfo.GetCultureInfo(EnglishUS));
            }

            InstalledLanguages = languages;
            if (LocalizeDictionary.Instance.DefaultProvider is ResxLocalizationProviderBase resxProvider)
            {
                resxProvider.SearchCultures = languages;
            }
        }

        private void SetApplicationLanguage(object obj)
        {
            // Only CultureInfo parameters are acted on; any other command parameter is ignored.
            if (!(obj is System.Globalization.CultureInfo cultureInfo))
            {
                return;
            }

            // Picking the current culture again raises PropertyChanged for SetAppLanguageCommand,
            // so bindings on it are re-read; the update below still runs.
            if (Equals(LocalizeDictionary.Instance.Culture, cultureInfo))
            {
                RaisePropertyChanged(nameof(SetAppLanguageCommand));
            }

            // ResourceHelper.ApplicationLanguage is assigned before Culture, so it already holds
            // the new value when the Culture change raises PropertyChanged and the undo items are
            // notified.
            ResourceHelper.ApplicationLanguage = GetParentCulture(cultureInfo);
            LocalizeDictionary.Instance.Culture = cultureInfo;

            // The EnglishName stored here is what LoadApplicationLanguage matches on the next
            // start.
            _applicationService.AppSettings.SetValue(ApplicationLanguage, cultureInfo.EnglishName);
            ResourceHelper.ApplicationLanguage = GetParentCulture(cultureInfo);
            UpdateGlobalViewsMenuOnLanguageChange();
        }

        /// <summary>
        /// Chinese cultures map to their parent name and all others keep their own: zh-TW gives
        /// "zh-Hant", zh-CN gives "zh-Hans", and de-DE stays "de-DE".
        /// </summary>
        private static string GetParentCulture(System.Globalization.CultureInfo cultureInfo)
        {
            return cultureInfo.TwoLetterISOLanguageName == "zh" ? cultureInfo.Parent.Name : cultureInfo.Name;
        }

        #endregion

        #region Show/Close AboutBoxView

        /// <summary>
        /// Rebuilds every part of the about box on each call. The runtime version comes from
        /// RTVersion.dll in the current directory, or stays empty when that file is absent. The
        /// version text is DisplayAppVersion, with DisplayBuildVersion appended when
        /// ShowDisplayBuildVersion parses as true. License data branches on IVersionManager's
        /// state: Unlicensed, FullyFunctional, or any other state. In the first two branches the
        /// registration's Register command calls ActivateLicense.
        /// </summary>
        private void ShowAboutBoxView(object obj)
        {
            string runtimeVersion = string.Empty;
            bool showDisplayBuildVersion;

            if (File.Exists(Directory.GetCurrentDirectory() + "\\RTVersion.dll"))
            {
                runtimeVersion = FileVersionInfo.GetVersionInfo("RTVersion.dll").FileVersion;
            }

            ICopyrightInfo copyright = new CopyrightInfo(
                   ConfigurationManager.AppSettings["CompanyName"],
                   ConfigurationManager.AppSettings["Year"]);

            string vendorDefinedAppVersion = ConfigurationManager.AppSettings["DisplayAppVersion"];
            string displayAppFullVersions = ConfigurationManager.AppSettings["DisplayBuildVersion"];
            string showDisplayBuildVersionSetting = ConfigurationManager.AppSettings["ShowDisplayBuildVersion"];

            vendorDefinedAppVersion = GetVersionInfo(showDisplayBuildVersionSetting != null && showDisplayBuildVersionSetting.TryParseToBoolean(out showDisplayBuildVersion) && showDisplayBuildVersion, displayAppFullVersions, vendorDefinedAppVersion);

            ISoftwareInfo softwareInfo = GetSoftwareInfo(vendorDefinedAppVersion, copyright, runtimeVersion);

            IVersionManager versionManager = _uiServiceProvider.Resolve<IVersionManager>();

            ILicenseInfo licenseInfo;

            if (versionManager.ApplicationLicenseState == Domain.Core.Common.LicenseState.Unlicensed)
            {
                IRegistrationInfo registrationInfo =
                    new RegistrationInfo(DeveloperTrial, ConfigurationManager.AppSettings["CompanyName"],
                        LocalizationTextProvider.Default.GetLocalizedText(
                            "Bellero.Main.Localization", "LICENSE_ACTIVATE"))
                    { Register = new JaldeMex.BrandIdentity.Common.Commands.RelayCommand(this.ActivateLicense) };
                licenseInfo = new LicenseInfo(registrationInfo, false, versionManager.UserName,
                   ConfigurationManager.AppSettings["CompanyName"], versionManager.SerialNumber, versionManager.PartNumber);
            }
            else if (versionManager.ApplicationLicenseState == Domain.Core.Common.LicenseState.FullyFunctional)
            {
                IRegistrationInfo registrationInfo;

                // When the user name or the part number is missing, the company name fills the
                // second registration argument instead of the part number.
                if (string.IsNullOrEmpty(versionManager.UserName) || string.IsNullOrEmpty(versionManager.PartNumber))
                {
                    registrationInfo = new RegistrationInfo(DeveloperExpLicence, ConfigurationManager.AppSettings["CompanyName"],
                        LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization",
                        "LICENSE_ACTIVATE"));
                }
                else
                {
                    registrationInfo = new RegistrationInfo(DeveloperExpLicence, versionManager.PartNumber,
                        LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization",
                        "LICENSE_ACTIVATE"));
                }

                registrationInfo.Register = new JaldeMex.BrandIdentity.Common.Commands.RelayCommand(this.ActivateLicense);
                licenseInfo = new LicenseInfo(registrationInfo, false, versionManager.UserName, ConfigurationManager.AppSettings["CompanyName"], versionManager.SerialNumber, versionManager.PartNumber);
            }
            else
            {
                IRegistrationInfo registrationInfo = new RegistrationInfo(InstalledAppName, ConfigurationManager.AppSettings["CompanyName"], "TODO:<Put LicenseNameLater>");
                licenseInfo = new LicenseInfo(registrationInfo, true, versionManager.UserName, DeveloperLicense, versionManager.SerialNumber, versionManager.PartNumber);
            }

            // EULAs are added before selection, because SetSelectedEula returns early when the
            // list is empty.
            AddEulaFiles(licenseInfo);
            SetSelectedEula(licenseInfo);

            // show dialog
            ShowAboutDialog(softwareInfo, licenseInfo);
        }

        /// <summary>
        /// Maps the current culture name to a language code: zh-CN and zh-TW become the two script
        /// codes, and everything else uses its two-letter code, so fr-FR gives "fr". That code
        /// fills the {0} placeholder of HMIDesignStudioURL. Shell execution hands the result to its
        /// registered handler.
        /// </summary>
        private static void ShowHmiDesignStudio(object obj)
        {
            string appLanguage = LocalizeDictionary.Instance.Culture.Name;
            string twoLetterISOCode = appLanguage switch
            {
                "zh-CN" => SimplifiedChinese,
                "zh-TW" => TraditionalChinese,
                _ => LocalizeDictionary.Instance.Culture.TwoLetterISOLanguageName
            };

            Process.Start(new ProcessStartInfo
            {
                FileName = string.Format(CultureInfo.InvariantCulture, ConfigurationManager.AppSettings["HMIDesignStudioURL"], twoLetterISOCode),
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Three outcomes: a missing file shows the not-found message and returns; a file with a
        /// valid checksum is opened and the method returns. A failed checksum, or any exception,
        /// including one from Process.Start, shows the corrupted message and then shuts the
        /// application down.
        /// </summary>
        private void ShowReadMeView(object obj)
        {
            string readMeFilePath;
            string readMeSubFolderPath;

            try
            {
                readMeFilePath = GetReadMeFilePath(out readMeSubFolderPath);

                if (!File.Exists(readMeFilePath))
                {
                    ShowErrorMessageBox(LocalizedStrings.MESSAGE_README_FILE_NOT_FOUND);
                    return;
                }

                // Verify checksum of readme file
                if (SignatureValidator.Instance.VerifyChecksum(readMeSubFolderPath))
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = readMeFilePath,
                        UseShellExecute = true
                    });
                    return;
                }
            }
            catch (Exception exception)
            {
                LogService.LogError(exception);
            }

            // Show error and close the application
            ShowErrorMessageBox(LocalizedStrings.MESSAGE_README_FILE_CORRUPTED);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Only ja-JP gets the Japanese readme; every other culture gets English. So ja-JP gives
        /// Readme\ja-JP\Readme_ja.pdf and de-DE gives Readme\en\Readme_en.pdf. The relative path
        /// goes out for checksum verification, and the absolute path, rooted at the executing
        /// assembly's directory, is returned. A null directory leaves the returned path relative.
        /// </summary>
        private static string GetReadMeFilePath(out string readMeSubFolderPath, string subfolder = "Readme")
        {
            string assemblyLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string appLanguage = LocalizeDictionary.Instance.Culture.Name;
            string twoLetterISOCode = appLanguage == "ja-JP" ? "ja" : "en";
            string readmeFileName = subfolder + "_" + twoLetterISOCode + ".pdf";
            readMeSubFolderPath = appLanguage == "ja-JP" ? Path.Combine(subfolder, appLanguage, readmeFileName) : Path.Combine(subfolder, twoLetterISOCode, readmeFileName);
            assemblyLocation ??= string.Empty;

            return Path.Combine(assemblyLocation, readMeSubFolderPath);
        }

        /// <summary>
        /// Resolves the message dialog service on each call and shows a single-button error dialog
        /// with the given text.
        /// </summary>
        private void ShowErrorMessageBox(string errorMsg)
        {
            _uiServiceProvider.Resolve<IApplicationService>().MessageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Message = errorMsg,
                DialogButtons = MessageDialogButtonGroup.Ok,
                Image = MessageDialogImage.Error,
                Title = LocalizedStrings.MSG_ERROR
            });
        }

        /// <summary>
        /// Relies on _aboutDialog holding the dialog that is open, since the Register command
        /// exists only inside that dialog. After the license manager's registration call, the about
        /// box is rebuilt, so the license branch is chosen again from IVersionManager's current
        /// state.
        /// </summary>
        private void ActivateLicense(object obj)
        {
            _aboutDialog.Close();
            LicenseManager licensingService = _uiServiceProvider?.Resolve<LicenseManager>();
            ((ILicenseManager)licensingService)?.RegisterVijeoXD();
            this.ShowAboutBoxView(obj);
        }

        /// <summary>
        /// Appends the display version in parentheses only when it is enabled and non-empty: "A"
        /// with "B" gives "A (B)"; otherwise the input comes back unchanged.
        /// </summary>
        private static string GetVersionInfo(bool showDisplayVersion, string displayVersion, string versionInfo)
        {
            if (showDisplayVersion && !string.IsNullOrEmpty(displayVersion))
            {
                versionInfo = versionInfo + " (" + displayVersion + ")";
            }

            return versionInfo;
        }

        /// <summary>
        /// AppSplashScreenImage must hold an absolute URI, because the Uri constructor throws for
        /// null or relative strings. The two subcomponents list this assembly's version and the
        /// runtime version, which is empty when RTVersion.dll was not found.
        /// </summary>
        private ISoftwareInfo GetSoftwareInfo(string versionInfo, ICopyrightInfo copyrightInfo, string runtimeVersion)
        {
            SoftwareInfo softwareInfo = new SoftwareInfo(InstalledAppName, versionInfo, new Uri("pack://application:,,,/Bellero.Themes;component/Images/AppLogoWithBackground.png"), copyrightInfo)
            {
                Description = InstalledAppName,
                ProductImageUri = new Uri(ConfigurationManager.AppSettings["AppSplashScreenImage"])
            };

            string belleRoVersion = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BELLEROVERSION");
            string runTimeVersion = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "RUNTIMEVERSION");
            softwareInfo.Subcomponents.Add(new SoftwareComponentInfo(belleRoVersion, GetType().Assembly.GetName().Version.ToString()));
            softwareInfo.Subcomponents.Add(new SoftwareComponentInfo(runTimeVersion, runtimeVersion));

            return softwareInfo;
        }

        private static void ShowAboutDialog(ISoftwareInfo softwareInfo, ILicenseInfo licenseInfo)
        {
            // The vendor URL from the configuration gets an http scheme prefix before it is handed
            // to the dialog.
            AboutViewModel aboutViewModel = new AboutViewModel(softwareInfo, licenseInfo)
            {
                SiteUrl = "http://" + ConfigurationManager.AppSettings["VendorURL"]
            };

            // The dialog library keeps its own culture, so it is aligned with the application's
            // localization culture before the dialog is created.
            if (!Equals(LocalizationManager.Instance.CurrentCulture, LocalizeDictionary.Instance.Culture))
            {
                LocalizationManager.Instance.CurrentCulture = LocalizeDictionary.Instance.Culture;
            }

            ShowDialog(aboutViewModel);
        }

        /// <summary>
        /// Creates a new dialog on every call and keeps it in the static field for ActivateLicense.
        /// Width is fixed at 640 and height ranges from 480 to 500 around SizeToContent. ShowDialog
        /// is modal and blocks until the dialog closes.
        /// </summary>
        private static void ShowDialog(IAboutViewModel aboutViewModel)
        {
            _aboutDialog = new AboutDialog();
            SplashScreenHelper.ConditionAboutBox(_aboutDialog, aboutViewModel);
            _aboutDialog.SetModel(aboutViewModel);
            _aboutDialog.SizeToContent = SizeToContent.WidthAndHeight;
            _aboutDialog.MinHeight = 480;
            _aboutDialog.MaxHeight = 500;
            _aboutDialog.MinWidth = 640;
            _aboutDialog.MaxWidth = 640;
            _aboutDialog.ShowInTaskbar = true;
            _aboutDialog.ShowDialog();
        }

        /// <summary>
        /// Uses the first two letters of ResourceHelper.ApplicationLanguage, so "zh-Hans" gives
        /// "zh" and "de-DE" gives "de". When no EULA matches that code, the English one is tried;
        /// when neither matches, SelectedEula is left unchanged.
        /// </summary>
        private static void SetSelectedEula(ILicenseInfo licenseInfo)
        {
            if (licenseInfo.Eulas.Count <= 0)
            {
                return;
            }

            // Use the application's language, if it has a corresponding eula.
            string appLanguageShortName = ResourceHelper.ApplicationLanguage.Substring(0, 2);

            // Falls back to English, if there is a corresponding Eula.
            Tuple<string, string> eulaTuple = GetSelectedEula(licenseInfo, appLanguageShortName) ?? GetSelectedEula(licenseInfo, "en");

            if (eulaTuple != null)
            {
                licenseInfo.SelectedEula = eulaTuple;
            }
        }
        /// <summary>
        /// Matches on Item2, the EULA file path, by checking whether its name without extension
        /// ends with the code, ignoring case: "License_de.rtf" matches "de". The first match in
        /// list order wins.
        /// </summary>
        private static Tuple<string, string> GetSelectedEula(ILicenseInfo licenseInfo, string appLanguageShortName)
        {
            return licenseInfo.Eulas.FirstOrDefault(eula => Path.GetFileNameWithoutExtension(eula.Item2)?.EndsWith(appLanguageShortName, StringComparison.OrdinalIgnoreCase) ?? false);
        }

        private void ShowHelp(object obj)
        {
            // Nothing happens when the help path is empty or the file is missing, and any failure
            // from Process.Start is swallowed without a message.
            string helpFilePath = HelperFile.GetHelpFilePath("HelpFileSubFolderName");
            if (!string.IsNullOrEmpty(helpFilePath) && File.Exists(helpFilePath))
            {
                try
                {
                    Process.Start(helpFilePath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Chooses the language part of the help URL: en-US gives "en", zh-TW also gives "en", and
        /// every other culture passes its full name, such as "de-DE". OnlineHelpURL is formatted
        /// with HelpVersion as {0} and that language as {1}.
        /// </summary>
        private static void ShowHelpOnline(object obj)
        {
            string appLanguage = LocalizeDictionary.Instance.Culture.Name;
            string twoLetterISOCode = appLanguage switch
            {
                "en-US" => LocalizeDictionary.Instance.Culture.TwoLetterISOLanguageName,
                "zh-TW" => "en",
                _ => LocalizeDictionary.Instance.Culture.Name
            };

            Process.Start(new ProcessStartInfo
            {
                FileName = string.Format(CultureInfo.InvariantCulture, ConfigurationManager.AppSettings["OnlineHelpURL"], ConfigurationManager.AppSettings["HelpVersion"], twoLetterISOCode),
                UseShellExecute = true
            });
        }

        private void ShowViews(object obj)
        {
        }

        private void UpdateGlobalViewsMenuOnLanguageChange()
        {
            var globalViews = this.GlobalViews;
            if (globalViews == null)
            {
                return;
            }

            // Each registered navigation entry gets its own OnLanguageChanged call, through the
            // shared ForEach extension.
            globalViews.ForEach(gView => gView.OnLanguageChanged());
        }

        #endregion

        #region IGlobalViewNavigationService

        /// <summary>
        /// A null info is ignored, and so is a second registration for a GlobalView already
        /// present, so the first registration wins. After an add, the GlobalViews binding and
        /// ViewsCommand's availability are refreshed.
        /// </summary>
        public void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo)
        {
            if (globalViewNavigationInfo == null)
            {
                return;
            }

            if (_globalViewNavigationInfos.ContainsKey(globalViewNavigationInfo.GlobalView))
            {
                return;
            }

            _globalViewNavigationInfos.Add(globalViewNavigationInfo);
            RaisePropertyChanged(nameof(GlobalViews));
            ViewsCommand.RaiseCanExecuteChanged();
        }

        public void RemoveAllGlobalViewNavigation(GlobalView defaultView)
        {
            // Iterates over an array snapshot, because removing from the collection while
            // enumerating it directly would fail. Entries for defaultView are kept.
            foreach (GlobalViewNavigationInfo navigationInfo in _globalViewNavigationInfos.ToArray())
            {
                if (navigationInfo.GlobalView != defaultView)
                    _globalViewNavigationInfos.Remove(navigationInfo);
            }
        }

        public void ShowGlobalView(GlobalView view)
        {
            // Does nothing when no entry matches the view or the entry has no navigation command.
            _globalViewNavigationInfos
                .FirstOrDefault(x => x.GlobalView == view)?
                .NavigateToGlobalViewCommand?.Execute(null);
        }

        #endregion

        #region IStatusNotificationService

        public void ShowNotification(StatusNotificationInfo notificationInfo)
        {
            // Hiding first clears the old info; assigning the new info before that would let the
            // false setter wipe it. Showing afterwards produces a false-to-true change, so
            // bindings react even when the banner was already visible. A null argument throws only
            // after the banner has been hidden.
            IsStatusNotificationBannerVisible = false;
            StatusNotificationInfo = notificationInfo ?? throw new ArgumentNullException(nameof(notificationInfo));
            IsStatusNotificationBannerVisible = true;
        }

        public void ShowNotification(string messageKey)
        {
            if (messageKey == null)
            {
                throw new ArgumentNullException(nameof(messageKey));
            }

            // Wraps the message key in a new StatusNotificationInfo and takes the same
            // hide-then-show path.
            ShowNotification(new StatusNotificationInfo(messageKey));
        }

        #endregion
    }
}
