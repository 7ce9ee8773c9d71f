/*
 * Runs the project lifecycle behind the project start page. It creates projects from templates,
 * opens them with password prompts, version migration and a retry loop, and saves them with
 * optional missing-password warnings and IO retries. It closes them with a save prompt. An
 * optional system mode stores projects in a shared repository, reached through a facade and
 * connector that are built on first use. Bound commands call private methods that run inside
 * EnterBusy scopes and progress indicators. Both create and open first go through CloseProject,
 * which may prompt and save. The recent-projects list is an observable collection, filtered
 * through its default collection view and written as JSON after each add, pin or removal.
 * Event-manager subscriptions let other modules request saves, open a project at startup and ask
 * whether the shell may close.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.Password;

using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Logging.Services;
using Bellero.Modules.Project.Helper;
using Bellero.Project.Localization;
using MainLocalizedStrings = Bellero.Main.Localization.LocalizedStrings;
using Bellero.Modules.Project.Views;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.Shared.Helpers;
using Bellero.Shared.Serialization;
using Bellero.UI.Shared;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Defines;
using Bellero.UI.Shared.Events;
using Bellero.UI.Shared.Helpers;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PackageManagement;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using SE.Swf;
using IMessageDialogService = Bellero.Core.ApplicationServices.IMessageDialogService;
using PasswordWarning = Bellero.Infrastructure.Events.PasswordWarning;
using SE.Swf.SystemExplorerUI;
using SE.Swf.T2TSystemEnvironment;
using SE.Swf.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WPFLocalizeExtension.Engine;
using LocalizationProject = Bellero.Project.Localization;

namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// Serves as the project page's view model and as a start page entry. The class also implements
    /// IProjectT2TService, so OpenSystemProjectExplorer passes this instance to the system
    /// connector.
    /// </summary>
    public class ProjectViewModel : ViewModelBase, IProjectT2TService, IStartPageItem
    {
        private readonly IUIServiceProvider _uiServiceProvider;
        /// <summary>
        /// Upper bound for the recent list. LoadRecentProjects truncates to it, and AddToRecentList
        /// evicts one entry when the list is exactly this full.
        /// </summary>
        private const int MaxRecentProjectEntriesCount = 25;
        private const string RecentProjectsFileName = "RecentProjects.json";
        /// <summary>
        /// File name stem used only by GetTempMadeUpPath, which builds a placeholder project path
        /// in the temp folder when no project file exists yet.
        /// </summary>
        private const string DefaultProjectName = "_-~temp";
        /// <summary>
        /// Window title shown after CreateProject succeeds, because a newly created project has no
        /// file name until it is first saved.
        /// </summary>
        private const string Untitled = "****Untitled****";
        private readonly IAppEnvService _appEnvService;
        private readonly IDataChangeTracker _dataChangeTracker;
        private readonly IDialogService _dialogService;
        private readonly IEventManager _eventManager;
        private readonly IMessageDialogService _messageService;
        private readonly IProgressService _progressService;
        private readonly IProjectService _projectService;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IAlarmService _alarmService;
        private readonly IVersionLicenseState _versionLicenseState;
        /// <summary>
        /// Projects older than this version are refused by ConvertProjectImpl instead of being
        /// offered for migration.
        /// </summary>
        private static readonly Version CompatibilitySupportedMinVersion = new Version(3, 0);
        /// <summary>
        /// Set from progress callbacks while a project is opening and read once the open completes.
        /// OpenProjectCoreAsync clears it in every finally block so the next open never sees a
        /// stale status.
        /// </summary>
        private CompatibilityStatusEventArgs _compatibilityStatus;
        /// <summary>
        /// Created only when hot reload is enabled in configuration. The field holds a reference to
        /// the watcher for as long as the view model exists.
        /// </summary>
        private FileSystemWatcher _templateWatcher;
        private SystemProjectExplorerInvokeContext _systemProjectExplorerInvokeContext;
        /// <summary>
        /// Both system objects start as null and are created together by the first call to
        /// OpenSystemProjectExplorer. Members that use _hmiToolConnector therefore depend on system
        /// mode having been entered through that path.
        /// </summary>
        private SystemFacade _t2TSystemFacade;
        private HmiToolConnector _hmiToolConnector;
        private readonly ISystemModeProperties _systemModeProperties;
        /// <summary>
        /// Backing value for the submenu flag. Its only visible effect is to raise a change
        /// notification for IsSaveToRepoEnabled.
        /// </summary>
        private bool _isSystemProjectSubMenuOpen;
        private readonly IPatchFactory _patchFactory;

        /// <summary>
        /// The members from here to ViewKey describe the start page entry: localization keys and
        /// their resource assembly, the icon key, the position in the start page, and the view type
        /// and key that host this model.
        /// </summary>
        public string NameKey => LocalizationKeys.Project;

        public string DescriptionKey => nameof(LocalizedStrings.MNU_CREATE_OR_OPEN_PROJECT_LABEL);

        public string ResourceAssembly => "Bellero.Project.Localization";

        public object Icon => "action_doc_new";

        public int Order => 1;

        public Type ViewType => typeof(ProjectView);

        public string ViewKey => "ProjectView";

        public DelegateCommand CreateProjectCommand { get; }

        public DelegateCommand OpenProjectCommand { get; }

        public DelegateCommand SaveProjectCommand { get; }

        public DelegateCommand SaveProjectAsCommand { get; }

        public DelegateCommand CloseProjectCommand { get; }

        public DelegateCommand OpenSystemProjectExplorerCommand { get; }

        public DelegateCommand SaveToRepositoryCommand { get; }

        public DelegateCommand PinUnpinProjectCommand { get; }

        public DelegateCommand OpenContainingFolderCommand { get; }

        public DelegateCommand RemoveFromRecentListCommand { get; }

        public DelegateCommand ApplicationLimitChangedCommand { get; }

        /// <summary>
        /// Holds every recent entry. Search only changes the filter on the default collection view,
        /// so pin, remove and add always work on the full, unfiltered list.
        /// </summary>
        public IList<RecentProjectInfo> RecentProjects { get; }

        /// <summary>
        /// Read once from the CanParticipateInSystem app setting in the constructor. It gates the
        /// repository and system explorer commands.
        /// </summary>
        public bool CanParticipateInSystem { get; }

        /// <summary>
        /// Computed on each read and not tracked by a backing field. The &amp;&amp; short-circuits,
        /// so the connector is only queried when system mode is on. Saving to the repository is
        /// offered only when IsProjectUpdated reports false.
        /// </summary>
        public bool IsSaveToRepoEnabled => _systemModeProperties.IsSystemMode && !_hmiToolConnector.IsProjectUpdated(out _);

        /// <summary>
        /// Recent projects are kept per user in the local application data folder, not next to the
        /// project files.
        /// </summary>
        private static string RecentProjectsFilePath => Path.Combine(ResourceHelper.GetLocalApplicationDataFolder(), RecentProjectsFileName);

        private IList<ProjectTemplateInfo> _projectTemplates;
        public IList<ProjectTemplateInfo> ProjectTemplates
        {
            get { return _projectTemplates; }
            set { SetProperty(ref _projectTemplates, value); }
        }

        private ProjectTemplateInfo _selectedProjectTemplate;
        public ProjectTemplateInfo SelectedProjectTemplate
        {
            get { return _selectedProjectTemplate; }
            set { SetProperty(ref _selectedProjectTemplate, value); }
        }

        /// <summary>
        /// Opening or closing the submenu is the moment the view re-reads IsSaveToRepoEnabled.
        /// Because that property has no change notification of its own, the setter raises one for
        /// it. No notification is raised for this property itself.
        /// </summary>
        public bool IsSystemProjectSubMenuOpen
        {
            get { return _isSystemProjectSubMenuOpen; }
            set
            {
                _isSystemProjectSubMenuOpen = value;
                OnPropertyChanged(nameof(IsSaveToRepoEnabled));
            }
        }

        private string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            // The filter is applied before the field is stored. A null or empty value installs an
            // accept-all filter. Any other text keeps only entries whose ProjectName contains it,
            // as tested by the ContainsIgnoreCase extension. For example, "pump" keeps "Pump
            // Station".
            set
            {
                if (string.IsNullOrEmpty(value))
                    ClearRecentProjectListSearch();
                else
                    SearchResentProjectList(value);
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public ProjectViewModel([NotNull] IUIServiceProvider uiServiceProvider)
        {
            // Only the service provider and the event manager are checked for null; the other
            // services are taken as resolved. The project service comes from the client factory,
            // not from the domain provider.
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _eventManager = uiServiceProvider.Resolve<IEventManager>() ?? throw new InvalidOperationException("Couldn't find IEventManager");
            _progressService = uiServiceProvider.Resolve<IProgressService>();
            _dialogService = uiServiceProvider.Resolve<IDialogService>();
            _messageService = uiServiceProvider.Resolve<IMessageDialogService>();
            var domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _appEnvService = domainServiceProvider.GetService<IAppEnvService>();
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _projectService = _serviceClientFactory.GetInstance<IProjectService>();
            _dataChangeTracker = domainServiceProvider.GetService<IDataChangeTracker>();
            RecentProjects = new ObservableCollection<RecentProjectInfo>();
            _patchFactory = domainServiceProvider.GetService<IPatchFactory>();
            _alarmService = domainServiceProvider.GetService<IAlarmService>();
            _versionLicenseState = domainServiceProvider.GetService<IVersionLicenseState>();

            // Open, Save, SaveAs and the system explorer commands wrap async Task methods in
            // lambdas that discard the task. Each command therefore returns to the caller at the
            // first await, and the method finishes later on the UI context because of
            // ConfigureAwait(true).
            CreateProjectCommand = new DelegateCommand(CreateProject, CanCreate);
            OpenProjectCommand = new DelegateCommand(d => { OpenProject(d).ConfigureAwait(true); }, CanOpen);
            SaveProjectCommand = new DelegateCommand(d => { SaveProject(d).ConfigureAwait(true); }, CanSave);
            SaveProjectAsCommand = new DelegateCommand(_ => { SaveProjectAs().ConfigureAwait(true); }, CanSave);
            SaveToRepositoryCommand = new DelegateCommand(SaveToRepository, CanSaveToRepository);
            CloseProjectCommand = new DelegateCommand(CloseProject, CanClose);
            OpenContainingFolderCommand = new DelegateCommand(OpenContainingFolder);
            PinUnpinProjectCommand = new DelegateCommand(PinUnpinProject);
            RemoveFromRecentListCommand = new DelegateCommand(RemoveFromRecentList);
            OpenSystemProjectExplorerCommand = new DelegateCommand(_ => { OpenSystemProjectExplorer().ConfigureAwait(true); }, CanOpenSystemExplorer);
            ApplicationLimitChangedCommand = new DelegateCommand(ApplicationLimitDialog);

            // CanParticipateInSystem is true only when the setting parses as a boolean and the
            // value is true. For example, "true" gives true, while "abc", "false" or a missing key
            // give false.
            var isCanParticipantInSystem = ConfigurationManager.AppSettings["CanParticipateInSystem"];
            var converted = isCanParticipantInSystem.TryParseToBoolean(out bool canParticipateInSystem);
            CanParticipateInSystem = canParticipateInSystem && converted;

            // Templates and the recent list are loaded eagerly, so the start page has data before
            // the first binding. Both loaders catch and log their own errors, so a bad file cannot
            // break construction.
            LoadProjectTemplates();
            LoadRecentProjects();

            // The shell asks this handler whether it may close; the handler answers with the task
            // from CloseProject.
            _eventManager.Subscribe<ShellClosingEventArgs>(OnShellClosing);
            _systemModeProperties = uiServiceProvider.Resolve<ISystemModeProperties>();

            // A startup open request is posted to the UI dispatcher at Background priority, so it
            // runs after higher-priority dispatcher work. The args object itself reaches
            // OpenProject(object), which routes it by its FilePath. Commands are re-queried
            // afterwards because the current project has changed.
            _eventManager.Subscribe<ProjectOpenedOnApplicationStartArgs>(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Func<Task>(async () =>
                {
                    await OpenProject(x).ConfigureAwait(true);
                    InvalidateCommands();
                }), DispatcherPriority.Background);
            });

            _eventManager.Subscribe<SaveRequestEventArgs>(SaveRequestHandler);
            _eventManager.Subscribe<TextScriptProcessingStateChangedEventArgs>(OnTextScriptProcessingStateChanged);

            // Any property change on the localization dictionary reloads the templates, so their
            // names follow the current application language.
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;

            EnableProjectTemplateHotReload();
        }

        /// <summary>
        /// Every license state except Unlicensed allows create and open; an unlicensed state makes
        /// both return silently.
        /// </summary>
        private bool HasValidLicense()
        {
            return _versionLicenseState.ApplicationLicenseState != LicenseState.Unlicensed;
        }

        /// <summary>
        /// Watches the ProjectTemplates folder under the data path only when the
        /// ProjectTemplateHotReload setting equals "enabled", compared case-insensitively. It does
        /// nothing when that folder is missing. The filter matches only top-level files with the
        /// project extension, and all four change kinds re-run LoadProjectTemplates. Setup errors
        /// are logged rather than thrown, so the view model still works without hot reload.
        /// </summary>
        private void EnableProjectTemplateHotReload()
        {
            if (!string.Equals(ConfigurationManager.AppSettings.Get("ProjectTemplateHotReload"), "enabled", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            try
            {
                var projectTemplatesDirectory = Path.Combine(_appEnvService.BelleRoDataPath, "ProjectTemplates");
                if (!Directory.Exists(projectTemplatesDirectory))
                    return;

                _templateWatcher = new FileSystemWatcher(projectTemplatesDirectory)
                {
                    Filter = $"*{_appEnvService.ProjectFileExtension}",
                    IncludeSubdirectories = false,
                    EnableRaisingEvents = true,
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite
                };
                _templateWatcher.Created += OnTemplatesChanged;
                _templateWatcher.Deleted += OnTemplatesChanged;
                _templateWatcher.Renamed += OnTemplatesChanged;
                _templateWatcher.Changed += OnTemplatesChanged;
            }
            catch (Exception ex)
            {
                LogError("Error while enabling project template hot reload.", ex);
            }
        }

        /// <summary>
        /// FileSystemWatcher raises its events on thread-pool threads, so this reload runs off the
        /// UI thread.
        /// </summary>
        private void OnTemplatesChanged(object sender, FileSystemEventArgs e)
        {
            LoadProjectTemplates();
        }

        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            LoadProjectTemplates();
        }

        /// <summary>
        /// Replaces the filter on the collection's default view. Views bound to that default view
        /// show only the matching entries, and non-RecentProjectInfo items are always hidden.
        /// </summary>
        private void SearchResentProjectList(string value)
        {
            CollectionViewSource.GetDefaultView(RecentProjects).Filter = currentItem =>
            {
                if (!(currentItem is RecentProjectInfo recent))
                    return false;
                return recent.ProjectName.ContainsIgnoreCase(value);
            };
        }

        private void OnTextScriptProcessingStateChanged(TextScriptProcessingStateChangedEventArgs e)
        {
            InvalidateCommands();
        }

        private void ClearRecentProjectListSearch()
        {
            CollectionViewSource.GetDefaultView(RecentProjects).Filter = _ => true;
        }

        /// <summary>
        /// Entry point used by the system connector. The open runs with isSystemProject set, so the
        /// file is not added to the recent list.
        /// </summary>
        public async Task OpenSystemProjectAsync(string filePath)
        {
            await OpenProject(filePath, true).ConfigureAwait(true);
            InvalidateCommands();
        }

        /// <summary>
        /// Saves through the normal password-warning path and then tells the explorer context which
        /// file is now current. When the project still has no path, the temp placeholder path is
        /// used instead.
        /// </summary>
        public async Task SaveSystemProjectAsync()
        {
            await SaveDefault(PasswordDialogType.SaveOrTransfer).ConfigureAwait(true);
            _systemProjectExplorerInvokeContext.CurrentOpenProject = _appEnvService.CurrentProjectPath ?? GetTempMadeUpPath();
        }

        /// <summary>
        /// Keeps the user's template choice across reloads by matching on ProjectTemplateName. If
        /// that name is gone, the first template is selected; an empty list selects null. If the
        /// service throws, the old list and selection stay in place because nothing has been
        /// assigned yet.
        /// </summary>
        private void LoadProjectTemplates()
        {
            try
            {
                var previouslySelectedTemplateName = SelectedProjectTemplate?.ProjectTemplateName;
                var projectTemplates = _projectService.GetProjectTemplates(ResourceHelper.ApplicationLanguage);
                ProjectTemplates = new ObservableCollection<ProjectTemplateInfo>(projectTemplates);

                SelectedProjectTemplate = ProjectTemplates.FirstOrDefault(t => t.ProjectTemplateName == previouslySelectedTemplateName) ?? ProjectTemplates.FirstOrDefault();
            }
            catch (Exception ex)
            {
                LogError("Error loading templates. ", ex);
            }
        }

        /// <summary>
        /// Answers a save request from another module by filling SaveTask, which the requester can
        /// await. With no open project, SaveTask is left unset. A project that already has a file
        /// and no tracked changes needs no save, so only the password warning for download or save
        /// is shown. Otherwise the user confirms first. Cancel leaves SaveTask unset, and OK runs
        /// SaveDefault with the transfer flag.
        /// </summary>
        private void SaveRequestHandler(SaveRequestEventArgs saveRequestEventArgs)
        {
            if (_appEnvService == null || !_appEnvService.CurrentProjectId.HasValue)
                return;
            if (!string.IsNullOrEmpty(_appEnvService.CurrentProjectPath) && !_dataChangeTracker.IsProjectChanged(_appEnvService.CurrentProjectId.Value, ChangeTrackingType.All))
            {
                saveRequestEventArgs.SaveTask = ShowPasswordWarning(saveRequestEventArgs.IsSaveOnTransfer ? PasswordWarning.Download : PasswordWarning.Save);
            }
            else
            {
                string confirmationTitle = GetFormattedLocalizedText("Bellero.Main.Localization", nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL));

                string message = GetFormattedLocalizedText("Bellero.Main.Localization", nameof(MainLocalizedStrings.MSG_SAVE_TRANSFER_CONFIRMATION));
                var messageDialogInfo = new MessageDialogInfo
                {
                    Message = message,
                    Title = confirmationTitle,
                    DefaultButton = MessageDialogResult.Ok,
                    DialogButtons = MessageDialogButtonGroup.OkCancel,
                    Image = MessageDialogImage.Question
                };
                if (_messageService.ShowMessageDialog(messageDialogInfo, new MessageDialogOptions(), null) == MessageDialogResult.Ok)
                {
                    saveRequestEventArgs.SaveTask = SaveDefault(PasswordDialogType.SaveOrTransfer, saveRequestEventArgs.IsSaveOnTransfer);
                }
            }
        }

        /// <summary>
        /// Create, open, save and close are all blocked while a text script is running or the view
        /// model is busy. Save and close also need a current project id.
        /// </summary>
        private bool CanCreate(object arg)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return false;
            return !IsBusy;
        }

        private bool CanOpen(object arg)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return false;
            return !IsBusy;
        }

        private bool CanSave(object arg)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return false;
            return !IsBusy && _appEnvService.CurrentProjectId.HasValue;
        }

        private bool CanClose(object arg)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return false;
            return !IsBusy && _appEnvService.CurrentProjectId.HasValue;
        }

        /// <summary>
        /// Repository upload needs everything a normal save needs, plus system participation
        /// enabled in configuration.
        /// </summary>
        private bool CanSaveToRepository(object arg)
        {
            return CanSave(arg) && CanParticipateInSystem;
        }

        private bool CanOpenSystemExplorer(object arg)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return false;
            return !IsBusy && CanParticipateInSystem;
        }

        /// <summary>
        /// Only commands that have a can-execute predicate are re-queried here; the recent-list and
        /// limit commands are always enabled.
        /// </summary>
        private void InvalidateCommands()
        {
            CreateProjectCommand.InvalidateCanExecute();
            OpenProjectCommand.InvalidateCanExecute();
            SaveProjectCommand.InvalidateCanExecute();
            SaveProjectAsCommand.InvalidateCanExecute();
            SaveToRepositoryCommand.InvalidateCanExecute();
            CloseProjectCommand.InvalidateCanExecute();
            OpenSystemProjectExplorerCommand.InvalidateCanExecute();
        }

        /// <summary>
        /// Command handler, declared async void because it is bound directly to the command. The
        /// busy scope covers the whole method, including the close of the previous project. If
        /// CloseProject returns false, meaning the user cancelled or the save failed, nothing is
        /// created.
        /// </summary>
        private async void CreateProject(object obj)
        {
            using var _ = EnterBusy();
            if (ApplicationContext.IsExecutingCommand || !HasValidLicense())
            {
                return;
            }

            if (!await CloseProject().ConfigureAwait(true))
            {
                return;
            }

            using (ShowProgress(nameof(LocalizedStrings.MNU_CREATE_LABEL)))
            {
                try
                {
                    // A template passed as the command parameter wins; otherwise the start page's
                    // selected template is used.
                    var projectTemplate = obj as ProjectTemplateInfo ?? SelectedProjectTemplate;
                    // The creating, created and after-created events bracket the service call so
                    // other modules can reset and then load state. The same three events, in the
                    // same order, are raised by FinalizeOpeningProject.
                    _eventManager.Publish<ProjectCreatingEventArgs>(null);
                    await _projectService.CreateProjectAsync(projectTemplate).ConfigureAwait(true);
                    SetProjectTitle(Untitled);
                    _eventManager.Publish<ProjectCreatedEventArgs>(null);
                    _eventManager.Publish<AfterProjectCreatedEventArgs>(null);
                }
                catch (SignatureValidationFailedException)
                {
                    ShowErrorWithDefaultTitle(LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", nameof(MainLocalizedStrings.MSG_INVALID_SIGNATURE_OPERATION_EXIT)));
                    Application.Current.Shutdown();
                }
                catch (Exception ex)
                {
                    // Progress is ended before the error dialog so the progress overlay does not
                    // stay over the modal message.
                    _progressService.EndProgress();
                    var failedOperation = LocalizationHelper.Localize(nameof(LocalizedStrings.BTN_CREATE_PROJECT_LABEL));
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_UNABLE_TO_PERFORM_OPERATION), failedOperation);
                    LogError("Create Project", ex);
                }
            }
        }

        /// <summary>
        /// Routes the command parameter. A recent-list entry opens that entry, a startup event
        /// opens its FilePath, and anything else, including null, shows the open-file dialog.
        /// </summary>
        private async Task OpenProject(object obj)
        {
            using var _ = EnterBusy();
            if (ApplicationContext.IsExecutingCommand || !HasValidLicense())
            {
                return;
            }

            switch (obj)
            {
                case RecentProjectInfo recentProjectInfo:
                    await OpenRecentProject(recentProjectInfo).ConfigureAwait(true);
                    break;
                case ProjectOpenedOnApplicationStartArgs projectStartArgs:
                    await OpenProject(projectStartArgs.FilePath).ConfigureAwait(true);
                    break;
                default:
                    await ShowFileDialogAndOpenProject().ConfigureAwait(true);
                    break;
            }
        }

        /// <summary>
        /// Opening from the dialog re-checks the script flag, because this path can be reached
        /// without going through CanOpen.
        /// </summary>
        private Task ShowFileDialogAndOpenProject()
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
                return Task.CompletedTask;
            string fileName = ShowSelectFileDialog();
            if (!string.IsNullOrEmpty(fileName))
            {
                return OpenProject(fileName);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the first selected path, or null when the dialog is cancelled and returns no
        /// array.
        /// </summary>
        private string ShowSelectFileDialog()
        {
            string initialDirectory = GetInitialDirectory();
            string[] files = _dialogService.ShowOpenFileDialog(new OpenFileDialogOptions
            {
                CheckFileExists = true,
                DefaultExtension = GetSupportedExtension(),
                Filter = GetFileFilter(),
                InitialDirectory = initialDirectory,
                IsMultipleFileSelectionRequired = false
            });
            return files?.FirstOrDefault();
        }

        /// <summary>
        /// The order matters. The file must exist and must not be the project already open,
        /// compared case-insensitively. Only then is the current project closed, so a bad selection
        /// never closes the working project. A full garbage collection runs after every attempt,
        /// successful or not.
        /// </summary>
        private async Task OpenProject(string filePath, bool isSystemProject = false, string localizedString = null)
        {
            // If file not exist, show error.
            if (!File.Exists(filePath))
            {
                ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MESSAGE_FILE_NOT_FOUND));
                return;
            }

            // If selected project is already opened, return.
            if (filePath.Equals(_appEnvService.CurrentProjectPath, StringComparison.OrdinalIgnoreCase))
            {
                // The path is passed as a format argument and is inserted into the localized
                // message.
                ShowMessage(GetErrorTitle(), LocalizationHelper.Localize(nameof(LocalizedStrings.MSG_ERROR_PROJECT_READONLY)), MessageDialogImage.Question, args: filePath);
                return;
            }

            // Close existing project.
            if (!await CloseProject().ConfigureAwait(true))
            {
                return;
            }

            try
            {
                await OpenProjectCoreAsync(filePath, isSystemProject, localizedString).ConfigureAwait(true);
            }
            finally
            {
                MemoryHelper.PerformGarbageCollection();
            }
        }

        /// <summary>
        /// Loops so that a password or signature failure can re-run the whole open and ask for the
        /// password again. Every other outcome leaves the loop after one pass. The progress
        /// reporter sends updates to UpdateProgress, which captures any compatibility status for
        /// use after loading.
        /// </summary>
        private async Task OpenProjectCoreAsync(string filePath, bool isSystemProject, string localizedString)
        {
            var progressReporter = new ProgressReporter(UpdateProgress);
            if (string.IsNullOrEmpty(localizedString))
            {
                localizedString = nameof(LocalizedStrings.MSG_OPENING_PROJECT);
            }

            using (ShowProgress(localizedString))
            {
                while (true)
                {
                    try
                    {
                        var isLegacy = false;
                        // Invoked by the project service when the file needs migration.
                        // Dispatcher.Invoke shows the prompt on the UI thread and blocks the
                        // caller until the user answers. The answer is returned to the service and
                        // also kept in isLegacy, so a converted project triggers the security
                        // notice in FinalizeOpeningProject.
                        var migrationRequestCallback = new MigrationRequestCallback((fromVersion, toVersion) =>
                        {
                            isLegacy = Application.Current.Dispatcher.Invoke(() => ConvertProjectImpl(fromVersion, toVersion));
                            return isLegacy;
                        });

                        var result = await _projectService.OpenProjectAsync(filePath, PasswordCallback(localizedString), migrationRequestCallback, progressReporter, isSystemProject).ConfigureAwait(true);
                        // Every non-completed state, including Cancelled, leaves the loop here.
                        // ShowProjectOpenStateError decides whether a message is shown.
                        if (result.Status != ProjectOpenState.Completed)
                        {
                            ShowProjectOpenStateError(result, filePath);
                            break;
                        }

                        if (_compatibilityStatus != null)
                        {
                            await UpdateCompatibilityAfterLoadOperations(_compatibilityStatus).ConfigureAwait(true);
                        }
                        FinalizeOpeningProject(filePath, isSystemProject, isLegacy);
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Progress is ended before the error dialog is shown. The finally block
                        // ends it again whether or not the loop continues.
                        _progressService.EndProgress();

                        // A true result means the failure was the password or signature error, so
                        // the loop runs again and re-prompts.
                        if (ShowDefaultProjectOpeningError(ex, filePath))
                            continue;
                        break;
                    }
                    finally
                    {
                        _compatibilityStatus = null;
                        _progressService.EndProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a successful open: raises the same creating, created and after-created events
        /// as CreateProject and sets the title to the file name. System projects are not added to
        /// the recent list. The security notice appears only when the migration callback returned
        /// true.
        /// </summary>
        private void FinalizeOpeningProject(string filePath, bool isSystemProject, bool isLegacyProject)
        {
            _eventManager.Publish<ProjectCreatingEventArgs>(null);
            if (!isSystemProject)
            {
                AddToRecentList(filePath);
            }
            SetProjectTitle(Path.GetFileName(filePath));
            _eventManager.Publish<ProjectCreatedEventArgs>(null);
            _eventManager.Publish<AfterProjectCreatedEventArgs>(null);

            if (!isLegacyProject)
            {
                return;
            }

            var message = LocalizationHelper.Localize(LocalizationProject.LocalizedStrings.MSG_GENERIC_SECURITY_MESSAGE);
            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", nameof(MainLocalizedStrings.MSG_INFO_TITLE));
            ShowMessage(title, message, MessageDialogImage.Question);
        }

        /// <summary>
        /// Maps open states to messages. Already opened and too new get specific errors with the
        /// file name, cancelled shows nothing, and every other state falls through to the detailed
        /// error builder.
        /// </summary>
        private void ShowProjectOpenStateError(OpenProjectResult openProjectResult, string filePath)
        {
            switch (openProjectResult.Status)
            {
                case ProjectOpenState.AlreadyOpened:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_ERROR_PROJECT_READONLY), Path.GetFileName(filePath));
                    break;
                case ProjectOpenState.TooNew:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_ERROR_UNSUPPORTED_SPECIFIC_PROJECT_VERSION), Path.GetFileName(filePath));
                    break;
                case ProjectOpenState.Cancelled:
                    break;
                default:
                    ShowProjectOpeningError(openProjectResult, filePath);
                    break;
            }
        }

        /// <summary>
        /// With error details, the message is the localized loading header, a blank line, then one
        /// localized line per error. Parameters are formatted into an error line when present; for
        /// example, a key with two params fills {0} and {1}. Without details, the generic loading
        /// error is shown.
        /// </summary>
        private void ShowProjectOpeningError(OpenProjectResult openProjectResult, string filePath)
        {
            if (openProjectResult.ErrorInfo.Any())
            {
                var errorBuilder = LocalizationHelper.Localize(nameof(LocalizedStrings.LOADING_ERROR_MSG));
                errorBuilder += Environment.NewLine;
                foreach (var errorInfo in openProjectResult.ErrorInfo)
                {
                    var cases = LocalizationHelper.Localize(errorInfo.ErrorMessageKey);
                    if (errorInfo.ErrorMessageParams?.Any() == true)
                    {
                        cases = string.Format(CultureInfo.CurrentCulture, cases, errorInfo.ErrorMessageParams.ToArray());
                    }
                    errorBuilder += Environment.NewLine + cases;
                }
                ShowMessage(GetErrorTitle(), errorBuilder, MessageDialogImage.Error);
            }
            else
            {
                ShowDefaultProjectOpeningError(null, filePath);
            }
        }

        /// <summary>
        /// Decides whether migration goes ahead. Equal versions return true with no prompt, and a
        /// newer file returns false. With the minimum at 3.0, a 2.5 file is refused. A 3.2 file
        /// opened by 4.0 gets a Yes/No/Cancel prompt, and only Yes continues. On Yes, a conversion
        /// progress indicator is started before returning true.
        /// </summary>
        private bool ConvertProjectImpl(Version fromVersion, Version toVersion)
        {
            // no conversion needed
            if (fromVersion == toVersion)
                return true;
            // conversion from a newer version to an older version not supported
            if (fromVersion > toVersion)
            {
                ShowMessage(GetErrorTitle(), LocalizationHelper.Localize(nameof(LocalizationProject.LocalizedStrings.PROJECT_CANNOT_BE_OPENED_AS_DIFFERENT_VERSION_OF_THE_APPLICATION_CREATED_IT_)), MessageDialogImage.Question);
                return false;
            }
            // conversion from versions older than V3.0 not supported
            if (fromVersion < CompatibilitySupportedMinVersion)
            {
                ShowMessage(GetErrorTitle(), LocalizationHelper.Localize(nameof(LocalizationProject.LocalizedStrings.MSG_COMPATIBILITY_VERSION_LESS_THAN_THREE_NOT_SUPPORTED)), MessageDialogImage.Question);
                return false;
            }

            if (ShowMessage(LocalizationHelper.Localize(LocalizationProject.LocalizedStrings.TITLE_OPEN_PROJECT), string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(LocalizationProject.LocalizedStrings.MSG_CONVERT_PROMPT), fromVersion, toVersion), MessageDialogImage.Question, MessageDialogButtonGroup.YesNoCancel) != MessageDialogResult.Yes)
                return false;

            ShowProgress(nameof(LocalizedStrings.MSG_CONVERTING_PROJECT));
            return true;
        }

        /// <summary>
        /// Adapts ShowPassword to the service's delegate, which has an out and a ref parameter. The
        /// hint is read but never changed, and the delegate's return value tells the service
        /// whether the user supplied a password.
        /// </summary>
        private PasswordRequestCallback PasswordCallback(string localizedString)
        {
            return (out SecureString password, ref string hint, string message) =>
            {
                var (showDialog, dialogSecureString) = ShowPassword(hint, message, localizedString);
                password = dialogSecureString;
                return showDialog;
            };
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. The open progress is ended so the modal
        /// password dialog is not covered, and it is restarted with the same message only when the
        /// dialog is confirmed. Cancel or a null dialog result gives (false, null).
        /// </summary>
        private (bool, SecureString) ShowPassword(string passwordHint, string errorMessage, string progressMessage)
        {
            SecureString password = null;
            var success = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressService.EndProgress();
                var dialogContext = ShowDialog(PasswordDialogType.File, passwordHint, errorMessage);
                if (dialogContext?.DialogResult != null && dialogContext.DialogResult.Value)
                {
                    ShowProgress(progressMessage);
                    password = dialogContext.Password;
                    success = true;
                }
            });
            return (success, password);
        }

        /// <summary>
        /// Shared builder for all password dialogs. Only the type, the hint and the error text
        /// change between callers; OK and Cancel are always shown and validation happens on OK.
        /// </summary>
        private PasswordDialogContext ShowDialog(PasswordDialogType dialogType, string passwordHint, string errorMessage)
        {
            var passwordDialogOptions = new PasswordDialogOptions(passwordHint)
            {
                DialogType = dialogType,
                DialogTitle = PasswordDialogHelper.GetDialogTitle(dialogType),
                ShowOkButton = true,
                ShowCancelButton = true,
                ResizeMode = ResizeMode.NoResize,
                ErrorMessage = errorMessage,
                IsValidateThroughOkButton = true,
                ShowHint = true
            };
            return _dialogService.ShowPasswordDialog(passwordDialogOptions);
        }

        /// <summary>
        /// Returns whether the open should be retried. Messages matching the three corruption
        /// errors show the corrupt-project error with the path and stop. The invalid signature or
        /// password message returns true with no dialog, so OpenProjectCoreAsync asks again. Any
        /// other exception is logged, and it and a null exception both end with the generic loading
        /// error.
        /// </summary>
        private bool ShowDefaultProjectOpeningError(Exception ex, string filePath)
        {
            if (ex != null)
            {
                if (ex.Message == PackageErrors.CorruptedPackageZipSlip ||
                    ex.Message == PackageErrors.MetadataEmpty ||
                    ex.Message == PackageErrors.MetadataFileMissing)
                {
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_ERROR_PROJECT_CORRUPT), filePath);
                    return false;
                }
                if (ex.Message == PackageErrors.InvalidSignatureOrPassword)
                    return true;
                LogError("Open Project", ex);
            }

            ShowErrorWithDefaultTitle(nameof(LocalizedStrings.LOADING_ERROR_MSG));
            return false;
        }

        /// <summary>
        /// A recent entry whose file no longer exists is not opened. Instead the user is asked
        /// whether to drop it from the list, with the project name formatted into the question.
        /// </summary>
        private Task OpenRecentProject(RecentProjectInfo recentProjectInfo)
        {
            if (File.Exists(recentProjectInfo.ProjectPath))
            {
                return OpenProject(recentProjectInfo.ProjectPath);
            }

            var title = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL));
            var message = LocalizationHelper.Localize(nameof(LocalizedStrings.REMOVE_NON_EXISTENT_PROJECT_REMOVE_MESSAGE));
            var result = ShowMessage(title, message, MessageDialogImage.Question, MessageDialogButtonGroup.YesNo, recentProjectInfo.ProjectName);
            if (result == MessageDialogResult.Yes)
            {
                RemoveFromRecentList(recentProjectInfo);
            }
            return Task.CompletedTask;
        }

        private async Task<bool> SaveProject(object obj)
        {
            // Pending property edits are committed before CanSave is checked, so values still in
            // an editor are part of the saved project.
            PropertyChangeCommitHelper.CommitChanges(true);
            if (!CanSave(obj)) return false;

            using (EnterBusy())
            {
                return await SaveDefault().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Core save path. The password warning comes first and may change settings, then the
        /// target file is chosen. A transfer whose project still wants the download warning
        /// switches the dialog to download-only. In the returned tuple, save is true when the
        /// dialog was dismissed, and the save then stops. A new project, with no path, gets a save
        /// dialog and leaves system mode before saving.
        /// </summary>
        private async Task<bool> SaveDefault(PasswordDialogType passwordDialogType = PasswordDialogType.SaveOrTransfer, bool isSaveOnTransfer = false)
        {
            var projectSetting = _projectService.GetProjectSettings();
            PasswordDialogContext passwordDialogContext = null;
            if (isSaveOnTransfer && projectSetting.ShowMissingPasswordDialogOnDownload)
            {
                passwordDialogType = PasswordDialogType.DownloadOnly;
            }

            if (CanShowPasswordDialog(passwordDialogType, projectSetting, isSaveOnTransfer))
            {
                var (save, context) = ShowPasswordWarning(passwordDialogType);
                if (save) return false;
                passwordDialogContext = context;
            }

            var (fileName, isNewProject) = GetFileNameToSave();

            // If the user chose to continue without a password, the chosen "show again" flag is
            // stored only when a file name exists. If the user entered a password, the password
            // and hint are patched in before the file-name check, so they are kept even when the
            // save dialog is then cancelled.
            if (passwordDialogContext != null)
            {
                //Save after showing password dialog.
                if (passwordDialogContext.ExecuteWithoutPassword)
                {
                    if (string.IsNullOrEmpty(fileName)) return false;

                    if (passwordDialogType == PasswordDialogType.SaveOrTransfer)
                        await UpdateProjectSettingWithShowDialogOnNextSave(projectSetting, passwordDialogContext).ConfigureAwait(true);
                    else
                        await UpdateProjectSettingWithShowDialogOnNextDownload(projectSetting, passwordDialogContext).ConfigureAwait(true);
                }
                else
                {
                    await UpdateProjectSettingWithPassword(projectSetting, passwordDialogContext).ConfigureAwait(true);
                }
            }

            if (string.IsNullOrEmpty(fileName))
                return false;

            // 260 is passed as a format argument for the localized path-too-long message.
            if (ProjectPathValidationHelper.IsPathTooLong(fileName))
            {
                ShowErrorWithDefaultTitle("ERROR_PATH_TOO_LONG", 260);
                return false;
            }

            if (isNewProject) ResetSystemModeProperties(false);
            return await SaveProject(fileName).ConfigureAwait(true);
        }

        /// <summary>
        /// Returns the target path and whether it is new. An existing project path is reused
        /// without a dialog; otherwise the save dialog result is returned, which may be null when
        /// cancelled.
        /// </summary>
        private (string, bool) GetFileNameToSave()
        {
            var currentProjectPath = _appEnvService.CurrentProjectPath;
            if (!string.IsNullOrEmpty(currentProjectPath))
            {
                return (currentProjectPath, false);
            }

            return (ShowSaveFileDialog(false), true);
        }

        /// <summary>
        /// The setting stores the opposite of the dialog's checkbox: ticking "do not show on next
        /// save" writes false to ShowMissingPasswordDialogOnSave.
        /// </summary>
        private Task UpdateProjectSettingWithShowDialogOnNextSave(ProjectSettings projectSetting, PasswordDialogContext passwordDialogContext)
        {
            var projectSettingPatch = _patchFactory.CreatePatch<ProjectSettings>(projectSetting.UniqueId)
                .Replace(s => s.ShowMissingPasswordDialogOnSave, !passwordDialogContext.DoNotShowDialogOnNextSave);
            return _projectService.ApplyPatchToProjectSettingAsync(projectSettingPatch);
        }

        private Task UpdateProjectSettingWithShowDialogOnNextDownload(ProjectSettings projectSetting, PasswordDialogContext passwordDialogContext)
        {
            var projectSettingPatch = _patchFactory.CreatePatch<ProjectSettings>(projectSetting.UniqueId)
                .Replace(s => s.ShowMissingPasswordDialogOnDownload, !passwordDialogContext.DoNotShowDialogOnNextDownload);
            return _projectService.ApplyPatchToProjectSettingAsync(projectSettingPatch);
        }

        private Task UpdateProjectSettingWithPassword(ProjectSettings projectSetting, PasswordDialogContext passwordDialogContext)
        {
            var projectSettingPatch = _patchFactory.CreatePatch<ProjectSettings>(projectSetting.UniqueId)
                .Replace(s => s.Password, passwordDialogContext.Password)
                .Replace(s => s.PasswordHint, passwordDialogContext.PasswordHint);
            return _projectService.ApplyPatchToProjectSettingAsync(projectSettingPatch);
        }

        /// <summary>
        /// Returns true when no dialog is needed or the dialog was completed, and false only when
        /// the user dismissed it. The settings update then depends on which choice the user made.
        /// </summary>
        private async Task<bool> ShowPasswordDialogAndUpdateProjectSettings(PasswordDialogType passwordDialogType)
        {
            var projectSetting = _projectService.GetProjectSettings();
            if (!CanShowPasswordDialog(passwordDialogType, projectSetting)) return true;
            var (save, passwordDialogContext) = ShowPasswordWarning(passwordDialogType);
            if (save) return false;

            await UpdateProjectSettingWithShowDialogOnSaveOrPassword(passwordDialogContext, projectSetting).ConfigureAwait(true);
            return true;
        }

        /// <summary>
        /// A password entered by the user is stored in the settings. When the user continues
        /// without one, the "show on save" flag is written only if the user ticked "do not show
        /// again", so an unticked box leaves the setting unchanged.
        /// </summary>
        private async Task UpdateProjectSettingWithShowDialogOnSaveOrPassword(PasswordDialogContext passwordDialogContext, ProjectSettings projectSetting)
        {
            //Save after showing password dialog.
            if (passwordDialogContext.ExecuteWithoutPassword)
            {
                if (passwordDialogContext.DoNotShowDialogOnNextSave)
                    await UpdateProjectSettingWithShowDialogOnNextSave(projectSetting, passwordDialogContext).ConfigureAwait(true);
            }
            else
            {
                await UpdateProjectSettingWithPassword(projectSetting, passwordDialogContext).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// The dialog never appears for a project with password protection enabled. For a transfer,
        /// either warning flag is enough. Otherwise the flag matching the dialog type decides. For
        /// example, EnablePassword false with only the save flag set shows the dialog for
        /// SaveOrTransfer but not for DownloadOnly.
        /// </summary>
        private static bool CanShowPasswordDialog(PasswordDialogType passwordDialogType, ProjectSettings projectSetting, bool isSaveOnTransfer = false)
        {

            if(isSaveOnTransfer)
                return !projectSetting.EnablePassword && (projectSetting.ShowMissingPasswordDialogOnSave || projectSetting.ShowMissingPasswordDialogOnDownload);
            return !projectSetting.EnablePassword && (passwordDialogType == PasswordDialogType.DownloadOnly ? projectSetting.ShowMissingPasswordDialogOnDownload : projectSetting.ShowMissingPasswordDialogOnSave);
        }

        /// <summary>
        /// Save As always shows the file dialog. Its warning check looks only at
        /// ShowMissingPasswordDialogOnSave, not at EnablePassword.
        /// </summary>
        private async Task SaveProjectAs()
        {
            PropertyChangeCommitHelper.CommitChanges(true);
            if (!CanSave(null)) return;

            using (EnterBusy())
            {
                var projectSetting = _projectService.GetProjectSettings();
                PasswordDialogContext passwordDialogContext = null;
                if (projectSetting.ShowMissingPasswordDialogOnSave)
                {
                    var (save, context) = ShowPasswordWarning(PasswordDialogType.SaveOrTransfer);
                    if (save) return;
                    passwordDialogContext = context;
                }

                var fileName = ShowSaveFileDialog(true);
                if (passwordDialogContext != null)
                {
                    // Save after showing password dialog.
                    if (passwordDialogContext.ExecuteWithoutPassword && string.IsNullOrEmpty(fileName)) return;
                    await UpdateProjectSettingWithShowDialogOnSaveOrPassword(passwordDialogContext, projectSetting).ConfigureAwait(true);
                }

                if (string.IsNullOrEmpty(fileName))
                    return;

                if (ProjectPathValidationHelper.IsPathTooLong(fileName))
                {
                    ShowErrorWithDefaultTitle("ERROR_PATH_TOO_LONG", 260);
                    return;
                }

                // While the project is still linked to the repository, the user is first offered
                // an upload and then an unlock. System mode is then left before SaveProject runs,
                // so the copy is saved as a local project and enters the recent list.
                if (_systemModeProperties.IsSystemMode && !_hmiToolConnector.IsSystemProjectDeletedFromRepository())
                {
                    if (IsSaveToRepoEnabled && !_hmiToolConnector.IsProjectUpdated(out var updatedResult) && string.IsNullOrEmpty(updatedResult))
                    {
                        UpdateSystemProject();
                    }

                    UnlockSystemProjectOnClosing();
                }

                ResetSystemModeProperties(false);
                await SaveProject(fileName).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Starts in GetInitialDirectory. The suggested name is the current file's name, or the
        /// first free ProjectN name, and only the file-name part is kept. The title shows Save As
        /// or Save depending on the flag.
        /// </summary>
        private string ShowSaveFileDialog(bool saveAs)
        {
            var initialDirectory = GetInitialDirectory();
            var initialFileName = string.IsNullOrEmpty(_appEnvService.CurrentProjectPath)
                              ? GetNewProjectName(initialDirectory)
                              : _appEnvService.CurrentProjectPath;
            initialFileName = Path.GetFileName(initialFileName);
            var fileDialogOptions = new FileDialogOptions
            {
                CheckFileExists = false,
                DefaultExtension = GetSupportedExtension(),
                Filter = GetFileFilter(),
                InitialDirectory = initialDirectory,
                InitialFileName = initialFileName,
                Title = LocalizationHelper.Localize(saveAs ? nameof(LocalizedStrings.MNU_SAVEAS_LABEL) : nameof(LocalizedStrings.MNU_SAVE_LABEL))
            };
            return _dialogService.ShowSaveFileDialog(fileDialogOptions);
        }

        /// <summary>
        /// Does nothing without an open project. Otherwise it opens the registered
        /// application-limit view as a dialog owned by the main window.
        /// </summary>
        private void ApplicationLimitDialog(object obj)
        {
            if (!_appEnvService.CurrentProjectId.HasValue)
                return;

            var dialogOptions = new DialogOptions
            {
                DialogTitle = LocalizationHelper.Localize(nameof(LocalizedStrings.CHANGE_LIMIT_LABEL)),
                ResizeMode = ResizeMode.NoResize,
            };
            _dialogService.ShowDialog(ProjectScreenController.ApplicationLimitViewCompositionKey, Application.Current.MainWindow, dialogOptions);
        }

        /// <summary>
        /// Counts from 1 until the name is free. For example, with Project1 and Project2 already in
        /// the folder, the loop returns the full path of Project3 with the configured extension.
        /// </summary>
        private static string GetNewProjectName(string directory)
        {
            string name;
            int number = 1;
            var supportedExtension = GetSupportedExtension();
            do
            {
                name = Path.Combine(directory, "Project" + number + supportedExtension);
                number++;
            }
            while (File.Exists(name));
            return name;
        }

        /// <summary>
        /// Tries up to three times. An IOException on attempts 0 and 1 waits 300 ms and retries,
        /// while on attempt 2 it shows the generic save error and stops. A ProjectSaveException or
        /// any other exception stops at once with its message. Success sets the title and adds the
        /// path to the recent list unless in system mode.
        /// </summary>
        private async Task<bool> SaveProject(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath))
            {
                ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_PROJECT_EMPTY));
                return false;
            }

            using (ShowProgress(nameof(LocalizedStrings.MSG_SAVING_PROJECT)))
            {
                for (var retryCount = 0; retryCount < 3; retryCount++)
                {
                    try
                    {
                        await _projectService.SaveProjectAsync(projectPath, _systemModeProperties.IsSystemMode).ConfigureAwait(true);
                        SetProjectTitle(Path.GetFileName(projectPath));
                        if (!_systemModeProperties.IsSystemMode)
                        {
                            AddToRecentList(projectPath);
                        }
                        return true;
                    }
                    catch (IOException ex)
                    {
                        if (retryCount == 2)
                        {
                            _progressService.EndProgress();
                            ShowUnknownProjectSaveError(ex);
                            break;
                        }
                        await Task.Delay(300).ConfigureAwait(true);
                    }
                    catch (ProjectSaveException ex)
                    {
                        _progressService.EndProgress();
                        ShowProjectSaveError(ex, projectPath);
                        break;
                    }
                    catch (Exception ex)
                    {
                        _progressService.EndProgress();
                        ShowUnknownProjectSaveError(ex);
                        break;
                    }
                }
                return false;
            }
        }

        private void ShowUnknownProjectSaveError(Exception ex)
        {
            var failedOperation = LocalizationHelper.Localize(nameof(LocalizedStrings.MNU_SAVE_LABEL));
            ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_UNABLE_TO_PERFORM_OPERATION), failedOperation);
            LogError("Save Project", ex);
        }

        /// <summary>
        /// Converts save error codes into specific messages. The codes shown here that have no
        /// specific message, and Unknown itself, fall back to the generic save error, which also
        /// logs the exception.
        /// </summary>
        private void ShowProjectSaveError(ProjectSaveException ex, string filePath)
        {
            switch (ex.ErrorCode)
            {
                case ProjectSaveErrorCode.Unknown:
                    ShowUnknownProjectSaveError(ex);
                    break;
                case ProjectSaveErrorCode.FileNameInvalidChar:
                case ProjectSaveErrorCode.FileNameReservedName:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_INVALID_FILENAME));
                    break;
                case ProjectSaveErrorCode.FileNameTooLong:
                    ShowErrorWithDefaultTitle("ERROR_PATH_TOO_LONG", 260);
                    break;
                case ProjectSaveErrorCode.FileAccessDenied:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_ACCESS_DENIED), filePath);
                    break;
                case ProjectSaveErrorCode.FileCannotCreateReadonlyProject:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_SAVE_ERROR_READONLY_FILE), filePath);
                    break;
                case ProjectSaveErrorCode.FileNameAlreadyOpened:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_ERROR_PROJECT_READONLY), filePath);
                    break;
                case ProjectSaveErrorCode.FileDiskFull:
                    ShowErrorWithDefaultTitle(nameof(LocalizedStrings.MSG_DISK_FULL));
                    break;
                default:
                    ShowUnknownProjectSaveError(ex);
                    return;
            }
        }

        /// <summary>
        /// Builds the Task&lt;bool&gt; stored in SaveRequestEventArgs.SaveTask. It returns true
        /// immediately when the relevant warning flags are off. Otherwise it shows the dialog:
        /// download-only for Download and save-or-transfer for the other two. Its result means the
        /// request may proceed, and false means the user dismissed the dialog. The settings are
        /// read again for each flag check.
        /// </summary>
        private async Task<bool> ShowPasswordWarning(PasswordWarning passwordWarning)
        {
            PasswordDialogType passwordDialogType = PasswordDialogType.SaveOrTransfer;

            switch (passwordWarning)
            {
                case PasswordWarning.SaveOrTransfer:
                    if (!_projectService.GetProjectSettings().ShowMissingPasswordDialogOnDownload && !_projectService.GetProjectSettings().ShowMissingPasswordDialogOnSave)
                        return true;
                    break;
                case PasswordWarning.Save:
                    if (!_projectService.GetProjectSettings().ShowMissingPasswordDialogOnSave)
                        return true;
                    break;
                case PasswordWarning.Download:
                    if (!_projectService.GetProjectSettings().ShowMissingPasswordDialogOnDownload)
                        return true;
                    passwordDialogType = PasswordDialogType.DownloadOnly;
                    break;
            }
            return await ShowPasswordDialogAndUpdateProjectSettings(passwordDialogType).ConfigureAwait(true);
        }

        /// <summary>
        /// The first tuple element is true when the dialog returned no context, no result, or a
        /// negative result. Callers read it as a request to abort.
        /// </summary>
        private (bool, PasswordDialogContext) ShowPasswordWarning(PasswordDialogType passwordDialogType)
        {
            var passwordDialogContext = ShowDialog(passwordDialogType, string.Empty, string.Empty);
            return (passwordDialogContext?.DialogResult == null || !passwordDialogContext.DialogResult.Value, passwordDialogContext);
        }

        private void SaveToRepository(object obj)
        {
            PropertyChangeCommitHelper.CommitChanges(true);
            if (!CanSaveToRepository(null)) return;

            UploadToRepository();
        }

        /// <summary>
        /// Quits silently when system mode has not been set up. Before the upload, the project
        /// service unlocks the file. A non-empty string from the connector reports a failure and
        /// shows the repository-unavailable notice. Either way AfterPublish then turns system mode
        /// on.
        /// </summary>
        private void UploadToRepository()
        {
            if (_hmiToolConnector == null || _systemModeProperties?.ParticipantProjectReference == null) return;

            BeforePublish();

            if (!string.IsNullOrEmpty(_hmiToolConnector.SaveToRepository(_appEnvService.CurrentProjectPath, _systemModeProperties.ParticipantProjectReference)))
            {
                ShowDialogForRepoNotAvailable();
            }

            AfterPublish();
        }

        /// <summary>
        /// Command wrapper for closing. The close result is discarded because the command has
        /// nothing to report back.
        /// </summary>
        private async void CloseProject(object obj)
        {
            using (EnterBusy())
            {
                if (ApplicationContext.IsExecutingCommand)
                {
                    return;
                }

                await CloseProject().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns whether the project is now closed; callers that go on to create or open stop on
        /// false. No project counts as closed. Pending edits are committed and running service
        /// tasks awaited before the change check, so the save prompt sees the final state. Choosing
        /// save and then failing also returns false and keeps the project open.
        /// </summary>
        private async Task<bool> CloseProject()
        {
            if (_appEnvService.CurrentProjectId == null)
            {
                return true;
            }

            PropertyChangeCommitHelper.CommitChanges(true);
            await _serviceClientFactory.WaitForAllRunningTasks().ConfigureAwait(true);
            if (!CanCloseProject(out bool save) ||
                save && !await SaveDefault().ConfigureAwait(true))
            {
                return false;
            }

            // In system mode the user is offered to push local changes to the repository
            // and then to release the lock, unless the project was removed from the
            // repository. This happens while the project is still open.
            if (_systemModeProperties.IsSystemMode && !_hmiToolConnector.IsSystemProjectDeletedFromRepository())
            {
                if (IsSaveToRepoEnabled && !_hmiToolConnector.IsProjectUpdated(out var updatedResult) && string.IsNullOrEmpty(updatedResult))
                {
                    UpdateSystemProject();
                }

                UnlockSystemProjectOnClosing();
            }

            try
            {
                // The store is marked closed, and the closing event published, before the service
                // closes the project; the closed event comes after. The script flag and system
                // mode are reset here, so the next project starts in local mode with scripts idle.
                _appEnvService.MarkStoreAsClosed(new StoreInfo { StoreId = _appEnvService.CurrentProjectId.Value, StoreType = StoreType.Project });

                using (ShowProgress(nameof(LocalizedStrings.MNU_CLOSE_LABEL)))
                {
                    _eventManager.Publish<ProjectClosingEventArgs>(null);
                    await _projectService.CloseProjectAsync().ConfigureAwait(true);
                    TextScriptProcessingStatus.IsProcessingScript = false;

                    ResetSystemModeProperties(false);
                    _eventManager.Publish<ProjectClosedEventArgs>(null);
                }

                SetProjectTitle(string.Empty);
                return true;
            }
            finally
            {
                // A full garbage collection runs even when closing throws, matching the open path.
                MemoryHelper.PerformGarbageCollection();
            }
        }

        private void SetProjectTitle(string projectName)
        {
            _uiServiceProvider.Resolve<IProjectTitleService>()
               ?.SetProjectTitle(projectName);
        }

        /// <summary>
        /// Yes or OK uploads the project. Cancel behaves like No here, because the caller continues
        /// to the unlock prompt either way.
        /// </summary>
        private void UpdateSystemProject()
        {
            var title = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL));
            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", nameof(LocalizedStrings.MSG_SAVE_CONFIRMATION_SYSTEMPROJECT));

            var messageDialogInfo = MessageDialogInfo.Create(message, title, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel, MessageDialogImage.Question);
            var result = _messageService.ShowMessageDialog(messageDialogInfo);
            if (result == MessageDialogResult.Ok || result == MessageDialogResult.Yes)
            {
                UploadToRepository();
            }
        }

        private void UnlockSystemProjectOnClosing()
        {
            var title = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL));
            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", nameof(LocalizedStrings.MSG_UNLOCK_CONFIRMATION_SYSTEMPROJECT));

            var messageDialogInfo = MessageDialogInfo.Create(message, title, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel, MessageDialogImage.Question);
            var messageDialogOptions = new MessageDialogOptions();
            var result = _messageService.ShowMessageDialog(messageDialogInfo, messageDialogOptions);
            if (result == MessageDialogResult.Yes || result == MessageDialogResult.Ok)
            {
                UnlockSystemProject();
            }
        }

        /// <summary>
        /// Unlocks only after the explorer context exists; with no connector the returned message
        /// is null and nothing is shown. A non-empty message means the repository could not be
        /// reached.
        /// </summary>
        private void UnlockSystemProject()
        {
            if (_systemProjectExplorerInvokeContext != null && _appEnvService != null)
            {
                var unlockSystemProjectMessage = _hmiToolConnector?.UnlockSystemProject(_systemModeProperties.ParticipantProjectReference);

                if (!string.IsNullOrEmpty(unlockSystemProjectMessage))
                {
                    ShowDialogForRepoNotAvailable();
                }
            }
        }

        private void ShowDialogForRepoNotAvailable()
        {
            var title = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL));
            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", nameof(LocalizedStrings.MSG_INFO_SVNREPO_NOTAVAILABLE));
            _messageService.ShowMessageDialog(MessageDialogInfo.Create(message, title, MessageDialogResult.Ok, MessageDialogButtonGroup.Ok, MessageDialogImage.Warning));
        }

        /// <summary>
        /// The project cannot close while a progress operation runs. Unchanged projects close
        /// without a prompt. Yes sets save and allows closing, No discards the changes, and Cancel
        /// or a closed dialog blocks the close. The caller must ensure a current project id exists,
        /// because .Value is read here.
        /// </summary>
        private bool CanCloseProject(out bool save)
        {
            save = false;
            
            if (_progressService.IsRunning)
                return false;
            
            if (!_dataChangeTracker.IsProjectChanged(_appEnvService.CurrentProjectId.Value, ChangeTrackingType.All))
                return true;

            var messageDialogInfo = new MessageDialogInfo
            {
                Title = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_CONFIRMATION_LABEL)),
                Caption = LocalizationHelper.LocalizeCommon(nameof(MainLocalizedStrings.MSG_SAVE_CONFIRMATION)),
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.YesNoCancel,
                DefaultButton = MessageDialogResult.Yes
            };
            switch (_messageService.ShowMessageDialog(messageDialogInfo))
            {
                case MessageDialogResult.Yes:
                    save = true;
                    return true;
                case MessageDialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The shell can await this task and keep running when the user cancels the save prompt.
        /// </summary>
        private void OnShellClosing(ShellClosingEventArgs e)
        {
            e.CanCloseAsync = CloseProject();
        }

        /// <summary>
        /// Accepts either a path string or a recent entry as the parameter. Matching uses exact,
        /// case-sensitive string equality, unlike AddToRecentList. An unknown path does nothing;
        /// otherwise the pin state is toggled and the list is persisted.
        /// </summary>
        private void PinUnpinProject(object obj)
        {
            string filePath = obj as string ?? (obj as RecentProjectInfo)?.ProjectPath;
            if (string.IsNullOrEmpty(filePath))
                return;
            int index = RecentProjects.IndexOf(r => filePath.Equals(r.ProjectPath));
            if (index < 0)
                return;
            RecentProjects[index].IsPinned = !RecentProjects[index].IsPinned;
            SaveRecentList();
        }

        /// <summary>
        /// Opens Explorer with the file selected, using the /select switch and a quoted path so
        /// spaces survive. Missing files are ignored. The process handle is disposed immediately
        /// and the method does not wait for Explorer.
        /// </summary>
        private static void OpenContainingFolder(object obj)
        {
            string filePath = (obj as RecentProjectInfo)?.ProjectPath ?? obj as string;
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return;
            try
            {
                string argument = "/select, \"" + filePath + "\"";
                using var p = Process.Start("explorer", argument);
            }
            catch (Exception ex)
            {
                LogError("Open Containing Folder", ex);
            }
        }

        /// <summary>
        /// Uses the same parameter handling and exact path match as PinUnpinProject, then persists
        /// the shorter list.
        /// </summary>
        private void RemoveFromRecentList(object obj)
        {
            string filePath = obj as string ?? (obj as RecentProjectInfo)?.ProjectPath;
            if (string.IsNullOrEmpty(filePath))
                return;
            int index = RecentProjects.IndexOf(r => filePath.Equals(r.ProjectPath));
            if (index < 0)
                return;
            RecentProjects.RemoveAt(index);
            SaveRecentList();
        }

        /// <summary>
        /// On first use, builds the connector and facade from the settings file under the data
        /// path. Every call refreshes the context with the event manager, current file, facade and
        /// Save As callback. The explorer is a modal view. No action or an Open operation returns
        /// early; when the repository project was deleted, its folder is recreated and system mode
        /// is left. Any other operation runs through the connector, and system mode ends in the
        /// resulting state.
        /// </summary>
        private async Task OpenSystemProjectExplorer()
        {
            if (!CanParticipateInSystem)
            {
                return;
            }

            var window = Application.Current.MainWindow;
            if (window == null || ApplicationContext.IsExecutingCommand)
            {
                return;
            }

            // The context is created once and kept between calls, so the connector sees the same
            // instance the system mode properties refer to.
            _systemProjectExplorerInvokeContext ??= new SystemProjectExplorerInvokeContext();

            if (_t2TSystemFacade == null)
            {
                _systemModeProperties.SystemProjectExplorerInvokeContext = _systemProjectExplorerInvokeContext;
                _hmiToolConnector = new HmiToolConnector(_appEnvService, this, _systemModeProperties);
                _t2TSystemFacade = new SystemFacade();
                var messageDialogService = new MessageDialogService();
                var t2TSettingsFilePath = GetT2TSettingsFilePath();
                _t2TSystemFacade.Initialize(t2TSettingsFilePath, _hmiToolConnector, messageDialogService, true);
            }

            _systemProjectExplorerInvokeContext.EventManager = _eventManager;
            _systemProjectExplorerInvokeContext.CurrentOpenProject = _appEnvService.CurrentProjectPath ?? GetTempMadeUpPath();
            _systemProjectExplorerInvokeContext.SystemFacade = _t2TSystemFacade;
            _systemProjectExplorerInvokeContext.SaveAsCallBack = SaveToSystemExplorerLocation;

            var systemExplorer = _t2TSystemFacade.Views.GetUserControl<ISystemExplorerUI>().Value;

            if (systemExplorer == null)
            {
                return;
            }

            systemExplorer.SetDialogParameter(new DialogParameters
            {
                CurrentParticipantProjectReference = _systemModeProperties.ParticipantProjectReference
            });

            systemExplorer.Initialize(window, false, true);

            var action = systemExplorer.Show();
            if(action == null || action.OperationKind == OperationKind.Open)
            {
                if (_hmiToolConnector.IsSystemProjectDeletedFromRepository())
                {
                    var resultDirectory =
                        Path.GetDirectoryName(_systemModeProperties.SystemProjectExplorerInvokeContext
                            .CurrentOpenProject);

                    if (resultDirectory != null && !Directory.Exists(resultDirectory))
                    {
                        Directory.CreateDirectory(resultDirectory);
                    }

                    ResetSystemModeProperties(false);
                }

                return;
            }

            // These callbacks are attached only before PerformAction, so the connector can warn
            // about locks and unlock or re-enter system mode around its own publish.
            var canOpenLockedProject = new Action(ShowDialogForLockedProject);
            var beforePublish = new Action(BeforePublish);
            var afterPublish = new Action(AfterPublish);
            _systemProjectExplorerInvokeContext.CanOpenLockedProject = canOpenLockedProject;
            _systemProjectExplorerInvokeContext.BeforePublish = beforePublish;
            _systemProjectExplorerInvokeContext.AfterPublish = afterPublish;

            // Counts as success only when the action succeeded and a project path is now current.
            // For example, a successful action that leaves no open file still gives false and
            // leaves system mode.
            var result = await _hmiToolConnector.PerformAction(action).ConfigureAwait(true) && _appEnvService.CurrentProjectPath != null;

            if(action.OperationKind == OperationKind.Save && !result)
            {
                ShowDialogForFailedToAddProject();    
            }

            ResetSystemModeProperties(result);
        }

        private string GetT2TSettingsFilePath()
        {
            return Path.Combine(_appEnvService.BelleRoDataPath, "Configs/T2TSystemEnvironmentSettings.xml");
        }

        private void ShowDialogForFailedToAddProject()
        {
            var messageDialogInfo = new MessageDialogInfo
            {
                Caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "MSG_ERROR_PROJECT_NOT_ADDED"),
                Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "MSG_INFORMATION"),
                Image = MessageDialogImage.Question,
                DefaultButton = MessageDialogResult.Ok,
                DialogButtons = MessageDialogButtonGroup.Ok
            };
            _messageService.ShowMessageDialog(messageDialogInfo);
        }

        /// <summary>
        /// Returns null when the environment has no temp path. Otherwise it gives the temp folder
        /// plus the placeholder stem and the project extension.
        /// </summary>
        private string GetTempMadeUpPath()
        {
            var projectTempPath = _appEnvService.ProjectTempPath;
            if (projectTempPath == null)
            {
                return null;
            }
            return Path.Combine(projectTempPath, DefaultProjectName + _appEnvService.ProjectFileExtension);
        }

        private void AfterPublish()
        {
            ResetSystemModeProperties(true);
        }

        private void BeforePublish()
        {
            _projectService.UnlockFile();
        }

        private void ShowDialogForLockedProject()
        {
            var messageDialogInfo = new MessageDialogInfo
            {
                Caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "MSG_ERROR_PROJECT_LOCKED"),
                Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "MSG_ERROR"),
                Image = MessageDialogImage.Warning,
                DefaultButton = MessageDialogResult.Ok,
                DialogButtons = MessageDialogButtonGroup.Ok
            };
            _messageService.ShowMessageDialog(messageDialogInfo);
        }

        /// <summary>
        /// Save As callback for the system explorer. The current project folder is created if
        /// missing. The size of the project's existing subfolder is measured and passed with the
        /// target folder and name to TryCreateFile. Only CanCreate goes ahead, saving with the
        /// system flag set; any other status returns false without saving.
        /// </summary>
        private async Task<bool> SaveToSystemExplorerLocation(string newProjectPath, string projectName, string currentProjectPath)
        {
            var fileResult = Path.Combine(newProjectPath, projectName);
            var fullPathToBeChecked = Path.GetFullPath(newProjectPath);
            var fullCurrentProjectPath = Path.GetFullPath(currentProjectPath);

            if (!Directory.Exists(fullCurrentProjectPath))
            {
                Directory.CreateDirectory(fullCurrentProjectPath);
            }

            long directorySize = ProjectPathValidationHelper.GetDirectorySize(Path.Combine(fullCurrentProjectPath, projectName));
            var validateFileNameResult = ProjectPathValidationHelper.TryCreateFile(fullPathToBeChecked, projectName, true, directorySize);

            if (validateFileNameResult != CreateFileStatus.CanCreate)
            {
                return false;
            }

            await _projectService.SaveProjectAsync(fileResult, true).ConfigureAwait(true);
            return true;
        }

        /// <summary>
        /// Always publishes SystemModeChangedEventArgs, even when the value is unchanged. Leaving
        /// system mode also drops the participant project reference, so a later repository action
        /// has nothing to act on until the explorer sets a new one.
        /// </summary>
        private void ResetSystemModeProperties(bool isSystemMode)
        {
            _systemModeProperties.IsSystemMode = isSystemMode;
            if (!isSystemMode)
            {
                _systemModeProperties.ParticipantProjectReference = null;
            }

            _eventManager.Publish(new SystemModeChangedEventArgs(isSystemMode));
        }

        /// <summary>
        /// An existing entry, matched case-insensitively, moves to the top and keeps its pin state.
        /// A new entry goes on top. When the list is already at 25, the lowest unpinned entry is
        /// evicted, or the last entry when all are pinned. For example, 25 entries with the last
        /// two pinned lose index 22 before the insert.
        /// </summary>
        private void AddToRecentList(string projectPath)
        {
            var index = RecentProjects.IndexOf(r => string.Equals(projectPath, r.ProjectPath, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                var recentProject = RecentProjects[index];
                RecentProjects.RemoveAt(index);
                RecentProjects.Insert(0, recentProject);
            }
            else
            {
                if (RecentProjects.Count == MaxRecentProjectEntriesCount)
                {
                    var unpinned = RecentProjects.LastIndexOf(p => !p.IsPinned);
                    if (unpinned >= 0)
                    {
                        RecentProjects.RemoveAt(unpinned);
                    }
                    else
                    {
                        RecentProjects.RemoveAt(RecentProjects.Count - 1);
                    }
                }
                RecentProjects.Insert(0, new RecentProjectInfo(projectPath));
            }

            SaveRecentList();
        }

        /// <summary>
        /// A missing file leaves the list empty. A readable file replaces the list with at most the
        /// first 25 stored entries, and a null result leaves it cleared. Read errors are logged and
        /// the list is left as it was before the failure.
        /// </summary>
        private void LoadRecentProjects()
        {
            try
            {
                if (!File.Exists(RecentProjectsFilePath))
                {
                    return;
                }

                var data = Serializer.DeserializeFromFile<List<RecentProjectInfo>>(RecentProjectsFilePath);
                RecentProjects.Clear();
                if (data != null)
                {
                    RecentProjects.AddRange(data.Take(MaxRecentProjectEntriesCount));
                }
            }
            catch (Exception ex)
            {
                LogError("Saving Recent Project List", ex);
            }
        }

        /// <summary>
        /// Writes the whole collection after each change. Write failures are logged only, so the
        /// in-memory list and the file can differ until the next successful save.
        /// </summary>
        private void SaveRecentList()
        {
            try
            {
                Serializer.SerializeToFile(RecentProjects, RecentProjectsFilePath);
            }
            catch (Exception ex)
            {
                LogError("Saving Recent Project List", ex);
            }
        }

        /// <summary>
        /// The title key is always localized. The message is localized only on request. The
        /// returned IDisposable ends the progress, which is why callers wrap it in using blocks.
        /// </summary>
        private IDisposable ShowProgress(string titleKey, string message = null, bool localizeMessage = false)
        {
            return _progressService.StartProgress(LocalizationHelper.Localize(titleKey), localizeMessage ? LocalizationHelper.Localize(message) : message, true);
        }

        /// <summary>
        /// Compatibility status events are stored rather than shown, for processing after the open
        /// finishes. Other events update the bar with the value cast to int and the message key
        /// localized from the main localization assembly.
        /// </summary>
        private void UpdateProgress(ProgressEventArgs obj)
        {
            if (obj is CompatibilityStatusEventArgs status)
            {
                _compatibilityStatus = status;
            }
            else
                _progressService.UpdateProgress((int)obj.Value, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", obj.Message));
        }

        /// <summary>
        /// Acts only when alarm groups were modified during loading and at least one alarm group
        /// exists. The acknowledgement dialog has no Cancel button. When it is confirmed and its
        /// context has ChangeRtn set, the project-wide alarm settings are patched so HiLo status is
        /// not shown.
        /// </summary>
        private async Task UpdateCompatibilityAfterLoadOperations(CompatibilityStatusEventArgs arg)
        {
            if (arg.StatusKey == CompatibilityStatusKeys.AlarmGroupsModified &&
                await _alarmService.GetByFilterAsync<AlarmGroup, Guid>(null, g => g.UniqueId).AnyAsync().ConfigureAwait(true))
            {
                var dialog = new DialogOptions
                {
                    DialogTitle = GetFormattedLocalizedText("Bellero.Project.Localization", "APP_MANDATE_ACK_DIALOGUE_TITLE"),
                    ResizeMode = ResizeMode.NoResize,
                    ShowCancelButton = false
                };
                var mandatoryAckDialogueViewModel = new MandatoryAckDialogueViewModel();
                var view = new DialogViewInfo(new MandatoryAckDialogueView(), mandatoryAckDialogueViewModel, dialog);
                var context = _dialogService.ShowDialog(view, Application.Current.MainWindow);
                if (context?.DialogResult == true)
                {
                    if (mandatoryAckDialogueViewModel.DialogContext is MandatoryAckDialogueViewModel.MandatoryAckDataContext { ChangeRtn: true })
                    {
                        var alarm = await _alarmService.GetAllAlarmAsync().ConfigureAwait(true);
                        var patch = _patchFactory.CreatePatch<AllAlarm>(alarm.UniqueId).Replace(s => s.HiLoStatusBehavior, HiLoStatusBehavior.DoNotShow);
                        await _alarmService.ApplyPatchAsync(patch).ConfigureAwait(true);
                    }
                }
            }
        }

        private static string GetErrorTitle() => LocalizationHelper.Localize("MSG_ERROR");

        /// <summary>
        /// The message key is localized first, then any args are formatted into it by ShowMessage.
        /// </summary>
        private void ShowErrorWithDefaultTitle(string messageKey, params object[] args)
        {
            var error = LocalizationHelper.Localize(messageKey);
            ShowMessage(GetErrorTitle(), error, MessageDialogImage.Error, args: args);
        }

        /// <summary>
        /// Args are applied with string.Format only when at least one is given, so messages
        /// containing literal braces are left alone when called without args.
        /// </summary>
        private MessageDialogResult ShowMessage(string title, string message, MessageDialogImage image, MessageDialogButtonGroup button = MessageDialogButtonGroup.Ok, params object[] args)
        {
            if (args?.Length > 0)
                message = string.Format(CultureInfo.CurrentCulture, message, args);

            var info = new MessageDialogInfo
            {
                Title = title,
                Image = image,
                Message = message,
                DialogButtons = button
            };
            return _messageService.ShowMessageDialog(info);
        }

        private static void LogError(string operation, Exception ex)
        {
            LogService.LogError("ERROR!\tAction: " + operation + ", Details: " + LogService.GetExceptionMessage(ex));
        }

        /// <summary>
        /// Prefers the folder of the most recent project if that file still exists. Otherwise it
        /// joins the Personal folder and the ProjectLocation setting by plain string concatenation,
        /// not Path.Combine, so the setting must bring its own leading separator. That folder is
        /// created when missing.
        /// </summary>
        private string GetInitialDirectory()
        {
            var latestRecent = RecentProjects.FirstOrDefault()?.ProjectPath;
            if (latestRecent != null && File.Exists(latestRecent))
            {
                return Path.GetDirectoryName(latestRecent);
            }
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                   ConfigurationManager.AppSettings["ProjectLocation"];
            if (!Directory.Exists(initialDirectory))
            {
                Directory.CreateDirectory(initialDirectory);
            }
            return initialDirectory;
        }

        /// <summary>
        /// The BrandName setting chooses between the two project file extensions; any other value
        /// gives the default.
        /// </summary>
        private static string GetSupportedExtension() =>
            GetConfigValue("BrandName") == "Zallanex" ? ".vxdz" : ".blu";

        private static string GetFileFilter() => ConfigurationManager.AppSettings["AppDialogFilter"];

        private static string GetConfigValue(string key) => ConfigurationManager.AppSettings[key];

        /// <summary>
        /// IsBusy changes come from EnterBusy scopes. Re-querying the commands here disables them
        /// while an operation runs and enables them again afterwards.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName == nameof(IsBusy))
                InvalidateCommands();
            base.OnPropertyChanged(e);
        }

        private static string GetFormattedLocalizedText(string assemblyLocalization, string key)
        {
            return LocalizationTextProvider.Default.GetLocalizedText(assemblyLocalization, key);
        }
    }
}
