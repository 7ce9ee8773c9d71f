/*
 * Drives the project toolbar by turning UI commands into project lifecycle steps: create, open,
 * save, save as, close, rebuild, copy to storage, language import and export, and the system
 * project explorer. It talks to the rest of the application mainly through Prism event aggregator
 * events, and it also handles several of the events it publishes itself. Opening runs OpenProject,
 * CloseExistingProject, UpdateProjectPath, an optional password prompt, SetCurrentProject,
 * OpenProjectFile and CheckModuleValidityBeforeLoad, then publishes the project-created events and
 * updates the recent list. currentOpenProject is the shared state that gates most commands, so
 * anything that changes it must end in RefreshToolBar. Each progress start must be matched by an
 * end on every path, including failures.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml.Linq;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using Microsoft.Win32;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Properties;
    using Bellero.Infrastructure.Events;
    using Bellero.Utilities;
    using Bellero.Modules.Project.Dialogs;
    using Bellero.Modules.Project.Models;
    using Bellero.Modules.Project.ViewModels.ProjectPassword;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Projects;
    using Bellero.Infrastructure.Notification;
    using Bellero.Infrastructure.Services;
    using Bellero.Infrastructure.Interfaces.Services;
    using Constants = Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Infrastructure.Interfaces;
    using Bellero.DomainLayer.Interface;
    using IMessageBoxService = Infrastructure.Interfaces.Services.IMessageBoxService;
    using WPFLocalizeExtension.Extensions;
    using SE.Swf.T2TSystemEnvironment;
    using SE.Swf.UI;
    using Bellero.Utilities.Interfaces;
    using Bellero.DomainLayer.Interface.Services;

    /// <summary>
    /// Project tool bar view model
    /// </summary>
    public class ProjectToolBarViewModel : FocusableBindableBase, IProjectToolBarViewModel, IDisposable
    {
        /// <summary>
        /// App env service
        /// </summary>
        private IApplicationEnvService _appEnvService;

        /// <summary>
        /// Contains compatibility service associated with this instance.
        /// </summary>
        private DomainLayer.Interface.Services.ICompatibilityService _compatibilityService;

        /// <summary>
        /// Contains IHiddenFeatureService instance.
        /// </summary>
        private IHiddenFeatureService _featureService;

        /// <summary>
        /// Contains message service.
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// contains progress bar service object.
        /// </summary>
        private IProgressService _progressBarService;

        /// <summary>
        /// _progress report service
        /// </summary>
        private IUtilityReportService _progressReportService;

        /// <summary>
        /// project data validation object
        /// </summary>
        private ProjectDataValidation _projectDataValidaion;

        /// <summary>
        /// project service
        /// </summary>
        private IProjectService _projectService;

        /// <summary>
        /// Factory for the project password views and view models.
        /// </summary>
        private IProjectViewViewModelFactory _projectViewViewModelFactory;

        /// <summary>
        /// The can participate in system setting
        /// </summary>
        private bool canParticipateInSystem;

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// The current open project
        /// </summary>
        private string currentOpenProject;

        /// <summary>
        /// dialog service
        /// </summary>
        private IDialogService dialogService;

        /// <summary>
        /// event aggregator object to be used for publishing and subscribing.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The target service
        /// </summary>
        private ITargetService extService;

        /// <summary>
        /// The tool connector for performing operations in hmi.
        /// </summary>
        private IHMIToolConnector hmiToolConnector;

        /// <summary>
        /// Contains reference to IOC container.
        /// </summary>
        private IUnityContainer ioc;

        /// <summary>
        /// The start project operation state
        /// </summary>
        private bool isDuringOtherTask;

        /// <summary>
        /// Indicates whether the operation is due to save as.
        /// </summary>
        private bool isSaveAs;

        /// <summary>
        /// Re-entrancy guard for showWarningMessage. It is set while the application-limit message
        /// box is open, so a second warning that arrives before the box closes is dropped instead
        /// of opening another dialog.
        /// </summary>
        private bool isShowing;

        /// <summary>
        /// localization factory object
        /// </summary>
        private ILocalizationFactory localizationFactory;

        /// <summary>
        /// Progress bar service object
        /// </summary>
        private IProgressService progressService;

        /// <summary>
        /// Project information object
        /// </summary>
        private IProjectInformation projectInformation;

        /// <summary>
        /// Contains token associated with RebuildAllEvent.
        /// </summary>
        private SubscriptionToken rebuiltAllToken;

        /// <summary>
        /// recent project manager object
        /// </summary>
        private IRecentProjectManager recentProjectManager;

        /// <summary>
        /// recent project list.
        /// </summary>
        private ObservableCollection<RecentProjectInfo> recentProjectsList;

        /// <summary>
        /// Progress Reporter.
        /// </summary>
        private IProgress<IProgressStatusService> reporter;

        /// <summary>
        /// Contains screen resolution x value.
        /// </summary>
        private int resolutionX;

        /// <summary>
        /// Contains screen resolution y value value.
        /// </summary>
        private int resolutionY;

        /// <summary>
        /// Contains Tuple save project path data.
        /// </summary>
        private Tuple<string, string> saveProjectPathData;

        /// <summary>
        ///  Contains selected color set ID value.
        /// </summary>
        private int selectedColorSetId;

        /// <summary>
        /// Contains selected object view model instance.
        /// </summary>
        private ISelectedObjectViewModel selectedObjectViewModel;

        /// <summary>
        /// Contains selected screen instance.
        /// </summary>
        private IScreen selectedScreen;

        /// <summary>
        /// Contains selected Theme instance.
        /// </summary>
        private ITheme selectedTheme;

        /// <summary>
        /// The submenu open
        /// </summary>
        private bool submenuOpen;

        /// <summary>
        /// Invocation Context for System Project explorer.
        /// </summary>
        private SystemProjectExplorerInvokeContext systemProjectExplorerInvokeContext;

        /// <summary>
        /// Instance of SystemFacade class.
        /// </summary>
        private SystemFacade t2tSystemFacade;

        /// <summary>
        /// Gets the system mode properties instance.
        /// </summary>
        /// <value>
        /// System mode properties instance.
        /// </value>
        private ISystemModeProperties ptn
        {
            // Resolves from container on every read instead of caching. After
            // ResetSystemModeProperties reloads container, the next read therefore comes from the
            // reloaded container.
            get { return this.container.Resolve<ISystemModeProperties>(); }
        }
        /// <summary>
        /// Contains error message of the System project related operations.
        /// </summary>
        private string systemErrMessage = string.Empty;

        /// <summary>
        /// The copy to storage configuration path.
        /// </summary>
        private static string CopyToStorageConfigPath = "ProjectCopy.config";

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectToolBarViewModel" /> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="extAccessor">The external accessor.</param>
        /// <param name="projectService">The project service.</param>
        /// <param name="appService">The application service.</param>
        /// <param name="progressReportService">The progress report service.</param>
        /// <param name="selectedObjVM">The selected object view model.</param>
        /// <param name="compatibilityService">Contains compatibilty service instance.</param>
        /// <param name="featureService">Contains feature service instance.</param>
        /// <exception cref="System.ArgumentNullException">Null parameter is not allowed</exception>
        public ProjectToolBarViewModel(
            IDialogService dialogService, 
            IEventAggregator eventAggregator, 
            ITargetService extAccessor, 
            IProjectService projectService, 
            IApplicationEnvService appService, 
            IUtilityReportService progressReportService, 
            ISelectedObjectViewModel selectedObjVM, 
            DomainLayer.Interface.Services.ICompatibilityService compatibilityService, 
            IHiddenFeatureService featureService)
        {
            // Only these six dependencies are checked here. progressReportService, selectedObjVM
            // and featureService are stored as given.
            if (dialogService == null || eventAggregator == null || extAccessor == null || projectService == null
                || appService == null || compatibilityService == null)
            {
                throw new ArgumentNullException();
            }

            // container and ioc are read from the same resource. container is the one reloaded by
            // ResetSystemModeProperties and backs the ptn property. ioc serves the other resolves
            // in this class.
            this.container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            this.dialogService = dialogService;
            this.ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            // The null-conditional resolves leave these services null when the resource is not a
            // Unity container, instead of throwing at this point.
            this._messageService = this.ioc?.Resolve<IMessageBoxService>();
            this.localizationFactory = this.ioc?.Resolve<ILocalizationFactory>();
            this.recentProjectManager = this.ioc?.Resolve<IRecentProjectManager>();
            this._progressBarService = this.ioc?.Resolve<IProgressService>();
            this._projectViewViewModelFactory = this.ioc?.Resolve<IProjectViewViewModelFactory>();
            this.eventAggregator = eventAggregator;
            this.extService = extAccessor;
            this._projectService = projectService;
            this._appEnvService = appService;
            this._compatibilityService = compatibilityService;
            this._featureService = featureService;
            // ProjectInformation is the object that later initializes, loads, saves, generates,
            // build-validates and converts the project. It gets the package service from the
            // container.
            this.projectInformation = new ProjectInformation(projectService, progressReportService, this.ioc?.Resolve<IPackageService>());
            this._progressReportService = progressReportService;
            this.progressService = this.ioc.Resolve<IProgressService>();
            // Commands are created before the event subscriptions. The subscription handlers call
            // CrossReferenceCommand and CopyToStorageCommand, and those must already exist when an
            // event fires.
            this.InitializeCommands();
            this.SubscribeEvents();
            // Progress<T> captures the synchronization context of the thread that builds it.
            // Report calls made inside the Task.Run bodies of ExportLanguage, ImportLanguage and
            // AsyncCopyFilesTo are therefore posted back to that context before
            // UpdateProgressEvent is published.
            this.reporter = new Progress<IProgressStatusService>(
                e => this.eventAggregator.GetEvent<UpdateProgressEvent>().Publish(e));
            // Fills RecentProjectsList at construction. The list stays null when there is no
            // recent project manager or it returns no list.
            this.LoadRecentProjectList();
            this.selectedObjectViewModel = selectedObjVM;
            this._projectDataValidaion = new ProjectDataValidation(this._projectService);
            // Application limit warnings raised by the target service are routed to
            // showWarningMessage. Nothing is subscribed when the service exposes no event handler.
            if (extAccessor != null && extAccessor.EventHandler != null)
            {
                extAccessor.EventHandler.Subscribe<DomainLayer.Interface.EventHandlers.ApplicationLimitWarning>(this.showWarningMessage);
            }

            // Convert.ToBoolean returns false for a null string, so a missing
            // CanParticipateInSystem key disables the system project explorer. Text other than
            // True or False throws a FormatException from the constructor.
            this.canParticipateInSystem = Convert.ToBoolean(
                ConfigurationManager.AppSettings["CanParticipateInSystem"],
                CultureInfo.InvariantCulture);

            // SaveAs and SaveProject publish PasswordWarningDialogViewEvent, so this same instance
            // handles its own save warnings through ShowPasswordWarning.
            this.eventAggregator.GetEvent<PasswordWarningDialogViewEvent>().Subscribe(this.ShowPasswordWarning);
        }

        /// <summary>
        /// Show password warning
        /// </summary>
        /// <param name="passwordWarning">Warning message</param>
        private void ShowPasswordWarning(PasswordWarning passwordWarning)
        {
            // Without a view/view-model factory no warning can be built, so the save simply
            // continues without one.
            if (this._projectViewViewModelFactory == null)
            {
                return;
            }

            // Each warning kind has its own "show again" flag. Save uses CanShowOnSave; every
            // other PasswordWarning value uses CanShowOnDownload.
            if (passwordWarning == PasswordWarning.Save && !this._projectService.ProjectSettings.CanShowOnSave)
            {
                return;
            }

            if (passwordWarning != PasswordWarning.Save && !this._projectService.ProjectSettings.CanShowOnDownload)
            {
                return;
            }

            // When the factory returns anything other than a PasswordWarningViewModel, no dialog
            // is shown and neither setting changes.
            if (this._projectViewViewModelFactory.GetViewModel("PasswordWarning")
                    is PasswordWarningViewModel vm)
            {
                this.dialogService.ShowDialogWindow(
                    this._projectViewViewModelFactory.GetView("PasswordWarning"),
                    vm);

                // After the dialog closes, the DontShow checkbox is written back inverted. For
                // example, a ticked box on a Save warning sets CanShowOnSave to false, so the next
                // save returns at the guard above.
                if (passwordWarning == PasswordWarning.Save)
                {
                    this._projectService.ProjectSettings.CanShowOnSave = !vm.DontShow;
                }
                else
                {
                    this._projectService.ProjectSettings.CanShowOnDownload = !vm.DontShow;
                }
            }
        }

        /// <summary>
        /// Validate Password
        /// </summary>
        /// <param name="path">Project path</param>
        /// <returns>returns password is valid or not</returns>
        private bool ValidatePassword(string path)
        {
            // The cast requires the factory to return an AuthenticatedViewModel for
            // "Authenticate"; any other type throws InvalidCastException. The path is set before
            // the dialog opens so the view model knows which package to check.
            var vm = (AuthenticatedViewModel)this._projectViewViewModelFactory.GetViewModel("Authenticate");
            vm.ProjectPath = path;
            // The dialog result is the password verdict. OpenProject closes the project service
            // and clears currentOpenProject when this returns false.
            return this.dialogService.ShowDialogWindow(
                    this._projectViewViewModelFactory.GetView("Authenticate"),
                    vm);
        }

        /// <summary>
        /// Occurs when [recent accessed project event].
        /// </summary>
        public event System.EventHandler RecentAccessedProjectEvent;

        /// <summary>
        /// Gets or sets the application limit changed command.
        /// </summary>
        /// <value>The application limit changed command.</value>
        public DelegateCommand ApplicationLimitChangedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the bind language command.
        /// </summary>
        /// <value>The bind language command.</value>
        public DelegateCommand BindLanguageCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether client can participate in system.
        /// </summary>
        /// <value><c>true</c> if this instance can participate in system; otherwise, <c>false</c>.</value>
        public bool CanParticipateInSystem => this.canParticipateInSystem;

        /// <summary>
        /// Gets or sets the close project command.
        /// </summary>
        /// <value>The close project command.</value>
        public DelegateCommand CloseProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the copy to storage command.
        /// </summary>
        /// <value>The copy to storage command.</value>
        public DelegateCommand<object> CopyToStorageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the create project command.
        /// </summary>
        /// <value>The create project command.</value>
        public DelegateCommand CreateProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the cross reference command.
        /// </summary>
        /// <value>The cross reference command.</value>
        public DelegateCommand<object> CrossReferenceCommand { get; private set; }

        /// <summary>
        /// Gets or sets the cross reference view request.
        /// </summary>
        /// <value>The cross reference view request.</value>
        public InteractionRequest<CrossReferenceNotification> CrossReferenceViewRequest { get; set; }

        /// <summary>
        /// Gets the current open project.
        /// </summary>
        /// <value>The current open project.</value>
        public string CurrentOpenProject => this.currentOpenProject;

        /// <summary>
        /// Gets or sets the export language command.
        /// </summary>
        /// <value>The export language command.</value>
        public DelegateCommand ExportLanguageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the import language command.
        /// </summary>
        /// <value>The import language command.</value>
        public DelegateCommand ImportLanguageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the open language command.
        /// </summary>
        /// <value>The open language command.</value>
        public DelegateCommand OpenLanguageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the open project command.
        /// </summary>
        /// <value>The open project command.</value>
        public DelegateCommand OpenProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the open project from recent list command.
        /// </summary>
        /// <value>The open project from recent list command.</value>
        public DelegateCommand<object> OpenProjectFromRecentListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the opensystem project explorer command.
        /// </summary>
        /// <value>The opensystem project explorer command.</value>
        public DelegateCommand OpenSystemProjectExplorerCommand { get; private set; }

        /// <summary>
        /// Gets or sets the rebuild all project command.
        /// </summary>
        /// <value>The rebuild all project command.</value>
        public DelegateCommand RebuildAllProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the recent projects list.
        /// </summary>
        /// <value>list of recent projects.</value>
        public ObservableCollection<RecentProjectInfo> RecentProjectsList
        {
            get
            {
                return this.recentProjectsList;
            }

            set
            {
                // Replacing the collection raises no property change. LoadRecentProjectList
                // therefore keeps the first instance and clears and refills it, so bindings stay
                // attached.
                this.recentProjectsList = value;
            }
        }

        /// <summary>
        /// Gets or sets the reload language command.
        /// </summary>
        /// <value>The reload language command.</value>
        public DelegateCommand ReloadLanguageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the save as project command.
        /// </summary>
        /// <value>The save as project command.</value>
        public DelegateCommand SaveAsProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the save project command.
        /// </summary>
        /// <value>The save project command.</value>
        public DelegateCommand SaveProjectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the save project in repository command.
        /// </summary>
        /// <value>The save project in repository command.</value>
        public DelegateCommand SaveToRepositoryCommand { get; private set; }
        /// <summary>
        /// Has no backing field; it is recomputed on every read. It is true only in system mode
        /// while hmiToolConnector.IsProjectUpdated returns false, and the status text is discarded.
        /// Because the &amp;&amp; short-circuits, the connector is only consulted when IsSystemMode
        /// is true.
        /// </summary>
        public bool IsSaveToRepoEnabled
        {
            get
            {
                var updateStatus = string.Empty;

                // Save to repository button appears only for systemProject with updates.
                return ptn.IsSystemMode && !hmiToolConnector.IsProjectUpdated(out updateStatus);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [submenu open].
        /// </summary>
        public bool SubmenuOpen
        {
            get
            {
                return this.submenuOpen;
            }

            set
            {
                this.submenuOpen = value;
                // Opening or closing the submenu is the point at which the UI is told to re-read
                // IsSaveToRepoEnabled. The value depends on connector calls that raise no
                // notifications of their own.
                OnPropertyChanged("IsSaveToRepoEnabled");
            }
        }


        /// <summary>
        /// <see cref="IDisposable"/>
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup in Dispose(bool) and tells the garbage collector that no
            // finalization is needed for this instance.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Confirmation method for deleting a non-existing project.
        /// </summary>
        /// <param name="projectName">Project which does not exist.</param>
        /// <returns>Returns true when delete otherwise returns false.</returns>
        public bool? NonExistingProjectDeleteConfirmation(string projectName)
        {
            // The title comes from the main localization assembly, and the message from the
            // project assembly with the missing project's name formatted in.
            var title = LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL");
            var message = string.Format(
                CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "REMOVE_NON_EXISTENT_PROJECT_REMOVE_MESSAGE"),
                projectName);
            // Returns the nullable dialog result unchanged. OpenProjectFromRecentList removes the
            // entry only on an explicit true, so a dismissed dialog (null) or No keeps it.
            return this._messageService.ShowMessage(message, title, MessageType.Error, DialogButtons.YesNo, DefaultMessageActionButton.Secondary);
        }

        /// <summary>
        /// Opens the project.
        /// </summary>
        /// <param name="projectFileName">Name of the project file.</param>
        public async Task OpenProject(string projectFileName)
        {
            try
            {
                // A null or empty name, for example from a cancelled open dialog, does nothing
                // here. The finally block still runs, sets ProjectState to Open and ends progress.
                if (!string.IsNullOrEmpty(projectFileName))
                {
                    // Reopening the file that is already open is refused with the read-only
                    // message. The comparison ignores case, so "C:\P\A.ext" matches "c:\p\a.ext".
                    if (string.Equals(projectFileName, this.CurrentOpenProject, StringComparison.OrdinalIgnoreCase))
                    {
                        this._messageService.ShowMessage(
                            string.Format(
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_READONLY"),
                                Path.GetFileNameWithoutExtension(projectFileName)),
                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                            MessageType.Error,
                            DialogButtons.OK,
                            DefaultMessageActionButton.Primary);
                        return;
                    }
                    // Abandons the open when the helper reports that the file is already in use.
                    if (ProjectPathValidationHelper.IsProjectFileInUse(projectFileName, true))
                    {
                        return;
                    }
                    // CloseExistingProject returns true only when a project was open and its close
                    // was refused, for example by the save prompt. The new open is then abandoned
                    // and the current project stays loaded.
                    if (this.CloseExistingProject())
                    {
                        return;
                    }

                    // Every open attempt gets a fresh project GUID before the path is switched.
                    this._appEnvService.UpdateProjectGuid(Guid.NewGuid());
                    // Passes false so the toolbar is not refreshed yet. currentOpenProject is
                    // already set at this point, which lets a failed password check below undo it
                    // before any button is enabled.
                    this.UpdateProjectPath(projectFileName, false);
                    // The password is asked only when the package says so. A wrong or cancelled
                    // password closes the project service and clears currentOpenProject.
                    if (this._projectService.PackageService.AskPassword && !this.ValidatePassword(projectFileName))
                    {
                        this._projectService.Close();
                        this.currentOpenProject = null;
                        return;
                    }

                    this.RefreshToolBar();
                    this.UpdateProjectInfo();
                    // Initialize reads the file and sets ProjectType. Both the progress decision
                    // below and the switch in OpenProjectFile depend on that value.
                    this.projectInformation.Initialize(projectFileName);
                    if (this.CurrentOpenProject == null && this.projectInformation.ProjectType == ProjectType.Current)
                    {
                        this.ShowProgressBar(ToolBarOperations.Opening);
                    }

                    // Awaited, so the recent project list is updated only after loading has
                    // finished.
                    await this.SetCurrentProject(projectFileName);
                    this.ConfigureRecentProjects(projectFileName);
                }
            }
            catch (IOException)
            {
                // An IOException is treated as a read-only or locked file. Progress is ended, the
                // service closed, and the same read-only message as above is shown.
                this.EndProgressBar();
                this._projectService.Close();
                this._messageService.ShowMessage(
                    string.Format(LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_READONLY"), Path.GetFileNameWithoutExtension(projectFileName)),
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                    MessageType.Error,
                    DialogButtons.OK,
                    DefaultMessageActionButton.Primary);
            }
            catch (InvalidDataException)
            {
                // InvalidDataException marks a corrupt file. CorruptedMessage also clears
                // currentOpenProject and closes the service.
                this.EndProgressBar();
                this.CorruptedMessage(projectFileName);
            }
            finally
            {
                if (this._appEnvService != null)
                {
                    // Runs on every exit, including early returns and failures, so ProjectState is
                    // Open afterwards even when no project was loaded. This also ends the Convert
                    // state set in OpenProjectFile.
                    this._appEnvService.ProjectState = ProjectStates.Open;
                }

                // Progress may already have been ended in a catch block. The progress service
                // therefore has to accept repeated EndProgress calls.
                this.EndProgressBar();
            }
        }

        /// <summary>
        /// Opens the project from recent list.
        /// </summary>
        /// <param name="projectInfo">The project information.</param>
        public async void OpenProjectFromRecentList(object projectInfo)
        {
            // TryFocusMe runs first so the toolbar holds focus before any dialog opens. Arguments
            // that are not RecentProjectInfo are ignored.
            this.TryFocusMe();
            RecentProjectInfo recentProjectInfo = projectInfo as RecentProjectInfo;
            if (recentProjectInfo != null)
            {
                // A listed file that no longer exists is not opened; the user is offered its
                // removal from the list instead.
                if (File.Exists(recentProjectInfo.ProjectLocation))
                {
                    await this.OpenProject(recentProjectInfo.ProjectLocation);
                }
                else
                {
                    var result = this.NonExistingProjectDeleteConfirmation(recentProjectInfo.ProjectName);
                    // Only an explicit Yes removes the entry.
                    if (result.HasValue && result.Value)
                    {
                        this.RemoveFromRecentList(recentProjectInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Removes from recent list.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        public void RemoveFromRecentList(string projectPath)
        {
            RecentProjectInfo recentProjectInfo = null;
            // Looks for the first entry whose location equals projectPath using ==, which is
            // ordinal and case-sensitive. "C:\a.ext" does not match "c:\a.ext".
            foreach (var projectInfo in this.RecentProjectsList)
            {
                if (projectInfo.ProjectLocation == projectPath)
                {
                    recentProjectInfo = projectInfo;
                    break;
                }
            }

            // An unknown path leaves the list unchanged and raises no event.
            if (recentProjectInfo != null)
            {
                this.RemoveFromRecentList(recentProjectInfo);
            }
        }

        /// <summary>
        /// Saves the and set properties.
        /// </summary>
        public void SaveAndSetProperties()
        {
            // Registered as the explorer's SaveNewProject callback. SaveAs may move the project to
            // a new path, so the path is copied to the invoke context afterwards. The context is
            // created in OpenSystemProjectExplorer, the only place this callback is registered.
            this.SaveAs();
            this.systemProjectExplorerInvokeContext.CurrentOpenProject = this.currentOpenProject;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the token ends the RebuiltAllProjectEvent subscription from
                // CopyFilesTo when a copy is still waiting for a rebuild.
                if (this.rebuiltAllToken != null)
                {
                    this.rebuiltAllToken.Dispose();
                }

                // projectInformation is disposed only when its runtime type implements
                // IDisposable.
                var disposableInformation = this.projectInformation as IDisposable;
                if (disposableInformation != null)
                {
                    disposableInformation.Dispose();
                }
            }
        }

        /// <summary>
        /// Locks the package after publishing.
        /// </summary>
        private void AfterPublish()
        {
            // LOCK the package back
            this._projectService.PackageService.Lock();
            // Together with BeforePublish this brackets repository writes: the package is locked
            // again, and the application switches into system mode with SystemModeChangedEvent
            // published.
            this.ResetSystemModeProperties(true);
        }

        /// <summary>
        /// Asyncs the copy files to.
        /// </summary>
        /// <param name="destDir">The dest dir.</param>
        /// <param name="withRuntime">if set to <c>true</c> [with runtime].</param>
        [CoverageExclude]
        private async void AsyncCopyFilesTo(string destDir, bool withRuntime)
        {
            // BeginProgressEvent is also handled in this class: it sets isDuringOtherTask, which
            // disables cross reference until EndProgressEvent is published below.
            this.eventAggregator.GetEvent<BeginProgressEvent>().Publish(null);

            // The copy reports no percentage, so the progress is indeterminate with a single
            // localized message.
            ProgressStatusService progress = new ProgressStatusService
            {
                IsIndeterminate = true,
                Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_PROGRESS_COPYING")
            };

            // The file work runs on a pool thread. The catch-all inside the task means
            // EndProgressEvent and CopiedToStorageEvent are still published after any failure, and
            // files copied up to that point remain.
            await Task.Run(() =>
            {
                try
                {
                    this.reporter.Report(progress);

                    string hmiRootPath = this._appEnvService.GetRuntimeRootPath(PlatformTypes.HMI);
                    string elRootPath = this._appEnvService.GetRuntimeRootPath(PlatformTypes.Current);

                    // Everything is written under a POC folder. For example "E:\" becomes
                    // "E:\POC", and the runtime binaries go to "E:\POC\mnt\system\bin".
                    destDir = Path.Combine(destDir, "POC");

                    string powercodeDir = Path.Combine(destDir, "mnt", "system", "bin");

                    // With runtime, three sets of files are copied into bin: the current platform
                    // runtime, the HMI core scripts, and the CommonScripts folder from the
                    // application base directory. mnt\data is created, and three folders are then
                    // moved out of bin.
                    if (withRuntime)
                    {
                        FileAccessHelper.CopyDirectory(elRootPath, powercodeDir);
                        FileAccessHelper.CopyDirectory(Path.Combine(hmiRootPath, "Scripts", "core"), Path.Combine(powercodeDir, "core"));
                        FileAccessHelper.CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommonScripts"), Path.Combine(powercodeDir, "CommonScripts"));
                        Directory.CreateDirectory(Path.Combine(destDir, "mnt", "data"));
                        // Moves a folder. When the destination already exists, the source is
                        // merged into it with a copy and then deleted. Both paths lie under
                        // destDir, so Directory.Move stays on one volume.
                        Action<string, string> moveDir = (string source, string destination) =>
                        {
                            if (Directory.Exists(destination))
                            {
                                FileAccessHelper.CopyDirectory(source, destination);
                                Directory.Delete(source, true);
                            }
                            else
                            {
                                Directory.Move(source, destination);
                            }
                        };

                        // Example: bin\application becomes mnt\data\application, while kernel and
                        // splash move directly under mnt.
                        moveDir(Path.Combine(powercodeDir, "application"), Path.Combine(destDir, "mnt", "data", "application"));
                        moveDir(Path.Combine(powercodeDir, "kernel"), Path.Combine(destDir, "mnt", "kernel"));
                        moveDir(Path.Combine(powercodeDir, "splash"), Path.Combine(destDir, "mnt", "splash"));

                        // Writes the platform configuration from CreateProjectTargetString into
                        // the moved application folder. Its screen size is the one from the last
                        // ResolutionChangedEvent.
                        File.WriteAllText(Path.Combine(destDir, "mnt", "data", "application", "Project1.Target1.dat"), CreateProjectTargetString());
                    }

                    // The simulation output is located from the lastProjectFile setting, not from
                    // currentOpenProject.
                    string simDataPath = Path.GetDirectoryName(Settings.Default.lastProjectFile);
                    // Because the runtime's application folder was moved away above, this copy
                    // recreates bin\application with only the simulation output in both modes.
                    string targetDirectory = Path.Combine(powercodeDir, "application");
                    FileAccessHelper.CopyDirectory(Path.Combine(simDataPath, "Simulation", "application"), targetDirectory);
                    // Drivers are removed from the copied application folder when it is present.
                    if (Directory.Exists(Path.Combine(targetDirectory, "Drivers")))
                    {
                        // The Drivers subfolder is removed recursively from the copied simulation
                        // output.
                        Directory.Delete(Path.Combine(targetDirectory, "Drivers"), true);
                    }
                    // Overwrites any DownloadFromUSB.sh already in the destination root.
                    File.Copy(Path.Combine(hmiRootPath, "Scripts", "DownloadFromUSB.sh"), Path.Combine(destDir, "DownloadFromUSB.sh"), true);
                }
                catch
                {
                    // Suppressing the exception and ending the progress.
                }
            });
            // These run after the await, back on the calling context, whether or not the copy
            // succeeded.
            this.eventAggregator.GetEvent<EndProgressEvent>().Publish(null);
            this.eventAggregator.GetEvent<CopiedToStorageEvent>().Publish(null);

            // When the copy was triggered by a rebuild, the one-shot subscription is removed and
            // disposed. A later rebuild then does not start another copy to the old destination.
            if (this.rebuiltAllToken != null)
            {
                this.eventAggregator.GetEvent<RebuiltAllProjectEvent>().Unsubscribe(this.rebuiltAllToken);

                // Disposing the event aggregator event token after un subscribing.
                this.rebuiltAllToken.Dispose();
                this.rebuiltAllToken = null;
            }
        }

        /// <summary>
        /// Befores the publish.
        /// </summary>
        private void BeforePublish()
        {
            // UNLOCK the package before saving
            this._projectService.PackageService.UNLock();
        }

        /// <summary>
        /// Binds the language.
        /// </summary>
        private void BindLanguage()
        {
            // The reporter is passed as the payload so subscribers can report binding progress
            // back through UpdateProgressEvent.
            this.eventAggregator.GetEvent<BindingLanguageEvent>().Publish(this.reporter);
        }

        /// <summary>
        /// Builds the validate.
        /// </summary>
        /// <param name="outputPath">The build path.</param>
        private void BuildValidate(string outputPath)
        {
            // The output path has already been resolved by GetOutputPath, so an empty path from
            // the event becomes the current simulation path.
            this.projectInformation.BuildValidate(outputPath);
        }

        /// <summary>
        /// Determines whether this instance [can cross reference] the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can cross reference] the specified object; otherwise, <c>false</c>.
        /// </returns>
        private bool CanCrossReference(object obj)
        {
            // Enabled only with an open project and no running progress. Note that
            // ClosingProjectEvent sets currentOpenProject to an empty string, which this test
            // treats as closed, while the other commands test only for null.
            return !string.IsNullOrEmpty(this.CurrentOpenProject) && !this.isDuringOtherTask;
        }

        /// <summary>
        /// Changes the limit.
        /// </summary>
        private void ChangeLimit()
        {
            // The limit dialog is only offered in the Open state. It is refused, for example,
            // while OpenProjectFile has the state set to Convert.
            if (this._projectService.ApplicationEnvService.ProjectState != ProjectStates.Open)
            {
                return;
            }

            this.TryFocusMe();
            // A new view model and view are built on every call, so the dialog always starts from
            // the project service's current values.
            ChangeLimitDialogViewModel viewModel = new ChangeLimitDialogViewModel(this._projectService);

            ChangeLimit dialog = new ChangeLimit
            {
                DataContext = viewModel
            };

            string dialogHeader = LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.ProjectLocalizationAssembly + "MNU_SAVE_LABEL");

            this.dialogService.ShowDialogWindow(dialog, viewModel, dialogHeader);
        }

        /// <summary>
        /// Checks the module validity before load.
        /// </summary>
        /// <returns>data validations results.</returns>
        private bool CheckModuleValidityBeforeLoad()
        {
            string errorString = string.Empty;
            // Errors are joined with commas and the trailing comma trimmed. ["A", "B"] gives
            // "A,B," and then "A,B". An empty list leaves an empty string.
            List<string> errors = this._projectDataValidaion.GetDataValidationErrors();
            errorString = errors.Aggregate(errorString, (current, error) => current + error + ",");

            errorString = errorString.TrimEnd(',');
            // On any error: progress is ended, the error is shown, currentOpenProject is cleared
            // and the toolbar is reset. The false result makes SetCurrentProject stop before it
            // publishes the project-created events.
            if (errors.Any())
            {
                this.EndProgressBar();
                this._messageService.ShowMessage(
                        string.Format(
                                CultureInfo.InvariantCulture,
                                LocExtension.GetLocalizedValue<string>(
                                        Constants.Localization.FeedbackZoneLocalizationAssembly + "DRIVER_LOAD_ERROR"),
                                errorString),
                        LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                MessageType.Error, DialogButtons.OK, DefaultMessageActionButton.Primary);

                this.currentOpenProject = null;
                this.RefreshToolbarButtonsWhileClosingProject();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks for existing project.
        /// </summary>
        /// <returns>existing project state.</returns>
        private bool CloseExistingProject()
        {
            // Returns true to mean that a project is still open. Nothing open returns false at
            // once; otherwise a close is attempted and the result depends on whether
            // currentOpenProject was cleared.
            if (this.currentOpenProject != null)
            {
                this.CloseProjectFile();
                if (this.currentOpenProject != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes the project file.
        /// </summary>
        private void CloseProjectFile()
        {
            this.TryFocusMe();
            // CanClose starts false, so the project closes only when a subscriber, such as
            // OnRequestClosingProject here, explicitly allows it.
            IsCanCloseEventArgs isCanCloseEventargs = new IsCanCloseEventArgs
            {
                CanClose = false,
                IsShellClose = false
            };

            // Prism events published with the default thread option run their subscribers
            // synchronously. CanClose therefore holds the subscribers' verdict on the next line.
            this.eventAggregator.GetEvent<RequestClosingProjectEvent>().Publish(isCanCloseEventargs);

            if (isCanCloseEventargs.CanClose)
            {
                // Event order is significant. Prepare and Closing are published before the service
                // is closed; this class's Closing handler sets currentOpenProject to an empty
                // string. Closed follows only after the close and path reset.
                this.eventAggregator.GetEvent<PrepareClosingProjectEvent>().Publish(null);
                this.eventAggregator.GetEvent<ClosingProjectEvent>().Publish(null);
   
                /*Clear error messages related to warnings*/
                this._featureService.ErrorMessages?.Clear();

                this._projectService.Close();
                this._appEnvService.ResetAppPath();
                this.eventAggregator.GetEvent<ClosedProjectEvent>().Publish(null);
                // Cleared to null after the events. The commands test for null, so they become
                // disabled on the RefreshToolBar call inside the next method.
                this.currentOpenProject = null;
                this.RefreshToolbarButtonsWhileClosingProject();

                // Calling explicit Garabage Collector.
                GC.Collect();
            }
        }

        /// <summary>
        /// Configures the recent projects.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        private void ConfigureRecentProjects(string projectPath)
        {
            // After the manager records the path, the observable list is reloaded and
            // RecentAccessedProjectEvent is raised with the path string as sender.
            this.recentProjectManager?.ConfigureRecentProjectList(projectPath);
            this.LoadRecentProjectList();
            this.RecentAccessedProjectEvent?.Invoke(projectPath, System.EventArgs.Empty);
        }

        /// <summary>
        /// Copies the files to.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="withRuntime">if set to <c>true</c> [with runtime].</param>
        /// <param name="rebuild">if set to <c>true</c> [rebuild].</param>
        private void CopyFilesTo(string path, bool withRuntime, bool rebuild)
        {
            if (rebuild)
            {
                // RebuildAllProject publishes RebuildingAllProjectEvent. This class handles it by
                // rebuilding and saving, and then begins progress.
                this.RebuildAllProject();
                // Subscribed after the rebuild is started, so the copy runs only if
                // RebuiltAllProjectEvent is published later. The strong reference (true) keeps the
                // lambda alive until AsyncCopyFilesTo unsubscribes it.
                this.rebuiltAllToken = this.eventAggregator.GetEvent<RebuiltAllProjectEvent>().Subscribe(
                    x =>
                    {
                        this.eventAggregator.GetEvent<CopyingToStorageEvent>().Publish(null);
                        this.AsyncCopyFilesTo(path, withRuntime);
                    },
                    true);
            }
            else
            {
                // Without a rebuild the copy starts at once from the existing simulation output.
                this.AsyncCopyFilesTo(path, withRuntime);
            }
        }

        /// <summary>
        /// Copies the project to a storage location selected by the user.
        /// </summary>
        /// <param name="withRuntime">The kind of copy to perform.</param>
        private void CopyToStorage(object withRuntime)
        {
            // Parameter mapping: "ProjectOnlyWithoutSave" means no rebuild and no runtime;
            // "ProjectAndRuntime" means rebuild plus runtime. "ProjectOnly" and any other text
            // mean rebuild without runtime.
            bool includeRuntime = false;
            bool rebuild = true;
            switch (withRuntime.ToString())
            {
                case "ProjectOnlyWithoutSave":
                    rebuild = false;
                    break;
                case "ProjectAndRuntime":
                    includeRuntime = true;
                    break;
                case "ProjectOnly":
                    break;
            }

            // The folder dialog starts in the last destination stored in ProjectCopy.config, or in
            // the Documents folder.
            string destinationDir = this.dialogService.SelectFolderDialog(this.GetProjectCopyDefaultDirectory(), "New Project Location");
            // Directory.Exists returns false for null, empty or missing paths, so cancelling the
            // folder dialog ends the command here.
            if (!Directory.Exists(destinationDir))
            {
                return;
            }

            // The destination is stored before copying so the next copy proposes it.
            // ProjectCopy.config is a relative path, resolved against the current working
            // directory. A failed save is ignored because MakeProjectCopyConfig then returns null.
            this.MakeProjectCopyConfig(CopyToStorageConfigPath, destinationDir);
            this.CopyFilesTo(destinationDir, includeRuntime, rebuild);
        }

        /// <summary>
        /// Corrupteds the message.
        /// </summary>
        /// <param name="projectFileName">Name of the project file.</param>
        private void CorruptedMessage(string projectFileName)
        {
            // Shows the full path in the corrupt-project message as an alert, then clears
            // currentOpenProject and closes the project service.
            this._messageService.ShowMessage(
                            string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_CORRUPT"), projectFileName),
                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                MessageType.Alert,
                DialogButtons.OK,
                DefaultMessageActionButton.Primary);
            this.currentOpenProject = null;
            this._projectService.Close();
        }

        /// <summary>
        /// Creates the project.
        /// </summary>
        private async void CreateProject()
        {
            // An open project is closed first. If that close is refused, no new project is
            // created.
            this.TryFocusMe();
            if (this.CloseExistingProject())
            {
                return;
            }

            // Progress is started before the cache location is resolved.
            this.ShowProgressBar(ToolBarOperations.Create);
            this._appEnvService.UpdateProjectGuid(Guid.NewGuid());
            // No cache location means no new project; the method returns here.
            string projectCacheFile = this._appEnvService.GetProjectCacheLocation();
            if (projectCacheFile == null)
            {
                return;
            }

            if (!Directory.Exists(projectCacheFile))
            {
                Directory.CreateDirectory(projectCacheFile);
            }

            // The new project is a file named "_-~temp" plus the project extension in the cache
            // folder. The "_-~temp" prefix is how SaveProject, GetNewProjectName,
            // UpdateProjectInfo and SetCurrentProject recognize a project that has never been
            // saved.
            var projectCurrentPathForOpenProject = projectCacheFile + "\\" + "_-~temp"
                                                   + this._appEnvService.GetProjectExtension();
            // Passing true refreshes the toolbar immediately, so commands that need an open
            // project are enabled for the new one.
            this.UpdateProjectPath(projectCurrentPathForOpenProject, true);
            // For a temporary project, UpdateProjectInfo clears the title and resets
            // lastProjectFile to the default project folder, which becomes the first Save dialog's
            // directory.
            this.UpdateProjectInfo();
            // OpenProjectFile takes its temporary-file branch and skips the version checks.
            await this.SetCurrentProject(projectCurrentPathForOpenProject);
            this.EndProgressBar();
            if (this._appEnvService != null)
            {
                this._appEnvService.ProjectState = ProjectStates.Open;
            }
        }

        /// <summary>
        /// Creates the project target string.
        /// </summary>
        /// <returns>target string.</returns>
        private string CreateProjectTargetString()
        {
            // A fixed XML template. Only the MainScreen width and height vary; they come from
            // resolutionX and resolutionY, both zero until a ResolutionChangedEvent arrives.
            StringBuilder template = new StringBuilder();

            template.Append("<PlatformConf>\n");
            template.Append("    <Brand Name=\"PelteTro\" />\n");
            template.Append("    <Application Name=\"BLUE\" />\n");
            template.Append("    <Project Name=\"S-5000X\" />\n");
            template.Append("    <Target Name=\"SP5700T\" Type=\"PC\" Reference=\"Harmony\" Entry_Point=\"entrypoint.lua\" Vendor_Name=\"Peltetro\" Vendor_Url=\"www.peltetro.example\" Product_Name=\"SP5000\" Model_Name=\"SP5700TPD+SP5B10\" />\n");
            template.Append("    <SplashScreen Image=\"SplashScreen.png\" BgColor=\"ffffffff\" />\n");
            template.Append("    <Screens>\n");
            // Formats with the invariant culture so the numbers never get culture-specific digit
            // grouping.
            template.Append(string.Format(CultureInfo.InvariantCulture, "        <MainScreen Width=\"{0}\" Height=\"{1}\" />\n", this.resolutionX, this.resolutionY));
            template.Append("    </Screens>\n");
            template.Append("</PlatformConf>\n");

            return template.ToString();
        }

        /// <summary>
        /// Crosses the reference.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CrossReference(object obj)
        {
            // The request always asks for cross references of a Frame item on panel 0.
            var notification = new CrossReferenceNotification
            {
                Title = "Cross Reference",
                PanelId = 0,
                Type = ScreenDesignItemType.Frame.ToString()
            };

            CrossReferenceNotification alert = notification;

            // CrosssReference is called when the interaction completes, and it publishes whatever
            // notification came back.
            this.CrossReferenceViewRequest.Raise(alert, this.CrosssReference);
        }

        /// <summary>
        /// Crossses the reference.
        /// </summary>
        /// <param name="returned">The returned.</param>
        [CoverageExclude]
        private void CrosssReference(CrossReferenceNotification returned)
        {
            // Forwards the notification returned by the view to CrossReferenceEvent subscribers.
            this.eventAggregator.GetEvent<CrossReferenceEvent>().Publish(returned);
        }

        /// <summary>
        /// Ends the progress bar.
        /// </summary>
        private void EndProgressBar()
        {
            // Tolerates a missing progress service, so the many error paths that call this do not
            // need their own null checks.
            if (this.progressService != null)
            {
                this.progressService.EndProgress();
            }
        }

        /// <summary>
        /// Exports the language.
        /// </summary>
        [CoverageExclude]
        private async void ExportLanguage()
        {
            // Cancelling the save dialog ends the export before any progress is shown.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = "LanguageDefinition.txt";
            sfd.Filter = "Text File(.txt)|*.txt";
            if (sfd.ShowDialog() == false)
            {
                return;
            }

            // Falls back to the first region when none is selected (ID 0 or less). With a null or
            // empty region list the non-positive ID is passed to Export as it is.
            int regionId = this.extService.MultiLanguageManager.SelectedRegionID;
            if (regionId <= 0)
            {
                var item = this.extService.MultiLanguageManager.GetRegionInfoList()?.FirstOrDefault();
                if (item != null)
                {
                    regionId = item.RegionID;
                }
            }

            // BeginProgressEvent also sets isDuringOtherTask here, disabling cross reference
            // during the export.
            this.eventAggregator.GetEvent<BeginProgressEvent>().Publish(null);

            // The range is 0 to 1, and Value is moved to 1 inside the task. The bar therefore
            // shows complete while the export itself runs.
            ProgressStatusService progressStatusService =
                new ProgressStatusService
                    {
                        Minimum = 0,
                        Value = 0,
                        Maximum = 1,
                        IsIndeterminate = false
                    };

            try
            {
                // The export runs on a pool thread. Any exception is swallowed below, and
                // EndProgressEvent is still published.
                await Task.Run(() =>
                {
                    /* progress init */
                    progressStatusService.Value++;
                    progressStatusService.Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_PROGRESS_EXPORT");
                    this.reporter.Report(progressStatusService);
                    this.extService.MultiLanguageManager.Export(regionId, sfd.FileName);
                    // Switches the shared status object to indeterminate with an empty message
                    // before the final report.
                    progressStatusService.IsIndeterminate = true;
                    progressStatusService.Message = string.Empty;
                    this.reporter.Report(progressStatusService);
                });
            }
            catch (Exception)
            {
                // Suppressing the exception and ending the progress.
            }

            // Publishes the end with the status object after success or failure alike. The handler
            // in this class also clears isDuringOtherTask.
            this.eventAggregator.GetEvent<EndProgressEvent>().Publish(progressStatusService);
        }

        /// <summary>
        /// Gets filter.
        /// </summary>
        /// <returns>returns dialog filter</returns>
        private string GetFilter()
        {
            // The dialog filter comes from app settings and is null when the AppDialogFilter key
            // is missing.
            return ConfigurationManager.AppSettings["AppDialogFilter"];
        }

        /// <summary>
        /// Gets the new project name.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="projectLocation">The project location.</param>
        private void GetNewProjectName(ref string projectName, ref string projectLocation)
        {
            // By default the current name and path are proposed unchanged; only a temporary
            // project gets a generated name.
            projectName = this._appEnvService.CurrentProjectFileName;
            projectLocation = this._appEnvService.CurrentProjectPath;

            // For a never-saved project, the first free name "ProjectN" in the last project folder
            // is proposed. If Project1.ext exists and Project2.ext does not, the loop checks i =
            // 1, then i = 2, and ends with "Project2.ext".
            if (this._appEnvService.CurrentProjectFileName.StartsWith("_-~temp", StringComparison.OrdinalIgnoreCase))
            {
                string projName = "Project";
                bool encounterSameName = true;
                int i = 1;

                // The location becomes the folder stored in lastProjectFile, which
                // UpdateProjectInfo has reset to the default project folder for temporary
                // projects.
                projectLocation = Settings.Default.lastProjectFile;
                while (encounterSameName)
                {
                    if (!File.Exists(projectLocation + "\\" + projName + i + this._appEnvService.GetProjectExtension()))
                    {
                        projectName = projName + i + this._appEnvService.GetProjectExtension();
                        encounterSameName = false;
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Gets the build path.
        /// </summary>
        /// <param name="outputPath">output path where simulation should be built.</param>
        /// <returns>the build path.</returns>
        private string GetOutputPath(string outputPath)
        {
            // An empty path from the simulate or validate event falls back to the application's
            // current simulation path.
            string path = outputPath;
            if (string.IsNullOrEmpty(path))
            {
                path = this._projectService.ApplicationEnvService.CurrentSimulationPath;
            }

            return path;
        }

        /// <summary>
        /// Gets the project copy config.
        /// </summary>
        /// <param name="configPath">The configuration path.</param>
        /// <returns>XDocument.</returns>
        private XDocument GetProjectCopyConfig(string configPath)
        {
            // Returns null when the file is missing or cannot be parsed, so callers use their
            // default folder.
            XDocument configAccess;
            if (File.Exists(configPath))
            {
                try
                {
                    configAccess = XDocument.Load(configPath);
                }
                catch
                {
                    configAccess = null;
                }
            }
            else
            {
                return null;
            }

            return configAccess;
        }

        /// <summary>
        /// Gets the project copy default directory.
        /// </summary>
        /// <returns>The default Directory</returns>
        private string GetProjectCopyDefaultDirectory()
        {
            // Starts from the user's Documents folder and uses the stored path only when
            // configuration/projectcopy@path is present and that directory still exists.
            string defaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            XDocument doc = this.GetProjectCopyConfig(CopyToStorageConfigPath);
            if (doc != null)
            {
                try
                {
                    if (doc.Root != null)
                    {
                        string configPath = doc.Root.Element("projectcopy")?.Attribute("path")?.Value;
                        if (!string.IsNullOrEmpty(configPath))
                        {
                            if (Directory.Exists(configPath))
                            {
                                defaultDirectory = configPath;
                            }
                        }
                    }
                }
                catch
                {
                    return defaultDirectory;
                }
            }

            return defaultDirectory;
        }

        /// <summary>
        /// Imports the language.
        /// </summary>
        [CoverageExclude]
        private async void ImportLanguage()
        {
            // Cancelling the open dialog ends the import before any validation or progress.
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "Text File(.txt)|*.txt";
            if (ofd.ShowDialog() == false)
            {
                return;
            }

            // Only files that GetCode reports as UTF-8 are imported; other encodings get an error
            // message and the import stops.
            if (ofd.FileName.GetCode() != Encoding.UTF8)
            {
                const string message = "UTF_ENCODING_ERROR_MESSAGE";

                this._messageService.ShowMessage(
                                LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + message),
                                LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE"),
                    MessageType.Error,
                    DialogButtons.OK,
                    DefaultMessageActionButton.Primary);
                return;
            }

            this.eventAggregator.GetEvent<BeginProgressEvent>().Publish(null);
            // The same 0-to-1 progress scheme as ExportLanguage.
            ProgressStatusService progressStatusService =
                new ProgressStatusService
                    {
                        Minimum = 0,
                        Value = 0,
                        Maximum = 1,
                        IsIndeterminate = false
                    };
            // Stays false when Import throws, because the exception is swallowed below.
            bool success = false;
            try
            {
                await Task.Run(() =>
                {
                    /* progress init */
                    progressStatusService.Value++;
                    progressStatusService.Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_PROGRESS_IMPORT");
                    this.reporter.Report(progressStatusService);
                    success = this.extService.MultiLanguageManager.Import(ofd.FileName);
                    progressStatusService.IsIndeterminate = true;
                    progressStatusService.Message = string.Empty;
                    this.reporter.Report(progressStatusService);
                });
            }
            catch (Exception)
            {
                // Suppressing the exception and ending the progress.
            }

            // The end of progress is published after success or failure alike.
            this.eventAggregator.GetEvent<EndProgressEvent>().Publish(progressStatusService);
            // Only a successful import republishes the region list and the selected region, so
            // views reload the imported texts.
            if (success)
            {
                this.eventAggregator.GetEvent<RegionInfoChangedEvent>().Publish(this.extService.MultiLanguageManager.GetRegionInfoList());
                this.eventAggregator.GetEvent<TextTableChangedEvent>().Publish(this.extService.MultiLanguageManager.SelectedRegionID);
            }
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            // Most commands are enabled only while currentOpenProject is non-null, and their state
            // updates only when RefreshToolBar raises CanExecuteChanged. CrossReferenceCommand is
            // not in that list; it is refreshed by the event subscriptions instead.
            this.OpenProjectCommand = new DelegateCommand(this.OpenProject, () => true);
            this.OpenProjectFromRecentListCommand = new DelegateCommand<object>(this.OpenProjectFromRecentList);
            this.CreateProjectCommand = new DelegateCommand(this.CreateProject, () => true);
            // Wrapped in a lambda because SaveProject returns a bool that the command does not
            // use.
            this.SaveProjectCommand = new DelegateCommand(() => { this.SaveProject(); }, () => this.currentOpenProject != null);
            this.RebuildAllProjectCommand = new DelegateCommand(this.RebuildAllProject, () => this.currentOpenProject != null);
            // Copying to storage also needs a selected screen. ScreenSelectedEvent stores the
            // screen and refreshes this command.
            this.CopyToStorageCommand = new DelegateCommand<object>(this.CopyToStorage, (e) => this.currentOpenProject != null && this.selectedScreen != null);
            this.OpenLanguageCommand = new DelegateCommand(this.OpenLanguage, () => this.currentOpenProject != null);
            this.ReloadLanguageCommand = new DelegateCommand(this.ReloadLanguage, () => this.currentOpenProject != null);
            this.BindLanguageCommand = new DelegateCommand(this.BindLanguage, () => this.currentOpenProject != null);
            this.ExportLanguageCommand = new DelegateCommand(this.ExportLanguage, () => this.currentOpenProject != null);
            this.ImportLanguageCommand = new DelegateCommand(this.ImportLanguage, () => this.currentOpenProject != null);
            this.CloseProjectCommand = new DelegateCommand(this.CloseProjectFile, () => this.currentOpenProject != null);
            // Uses CanCrossReference, which also checks that no progress is running.
            this.CrossReferenceCommand = new DelegateCommand<object>(this.CrossReference, this.CanCrossReference);
            this.CrossReferenceViewRequest = new InteractionRequest<CrossReferenceNotification>();
            this.SaveAsProjectCommand = new DelegateCommand(
                this.SaveAs,
                () => this.currentOpenProject != null);

            this.ApplicationLimitChangedCommand = new DelegateCommand(
                this.ChangeLimit,
                () => this.currentOpenProject != null);
            // The explorer and repository commands are always enabled. OpenSystemProjectExplorer
            // does its own CanParticipateInSystem check.
            this.OpenSystemProjectExplorerCommand = new DelegateCommand(this.OpenSystemProjectExplorer, () => true);
            this.SaveToRepositoryCommand = new DelegateCommand(this.SaveToRepository, () => true);
        }

        /// <summary>
        /// Determines whether [is multiple exists removable drive].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is multiple exists removable drive]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMultipleExistsRemovableDrive()
        {
            // True only when more than one removable drive is present.
            return DriveInfo.GetDrives().Count(x => x.DriveType == DriveType.Removable) > 1;
        }

        /// <summary>
        /// Launches the save dialog.
        /// </summary>
        /// <returns>save dialog option.</returns>
        [CoverageExclude]
        private bool LaunchSaveDialog(bool isSaveAsDialog = false)
        {
            // A Windows Forms dialog is used here. Its FileOk event with CancelEventArgs lets
            // OnSaveFileDialogFileOk keep the dialog open when a path is rejected.
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();

            try
            {
                string projectName = string.Empty;
                string projectLocation = string.Empty;

                // Fills in the proposed name and folder; GetNewProjectName generates a free
                // "ProjectN" name for a temporary project.
                this.GetNewProjectName(ref projectName, ref projectLocation);
                // Stores the original folder and name for OnSaveFileDialogFileOk, which validates
                // the chosen path against them.
                this.saveProjectPathData = new Tuple<string, string>(projectLocation, projectName);
                if (isSaveAsDialog)
                {
                    // The ?? fallback gives the title plain "Save As" text when the localized
                    // value is null.
                    saveDialog.Title = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MNU_SAVEAS_LABEL") ?? "Save As";
                }
                else
                {
                    saveDialog.Title = LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MNU_SAVE_LABEL") ?? "Save";
                }

                saveDialog.InitialDirectory = projectLocation;
                // The dialog shows the name without extension; the filter from app settings
                // supplies the extension.
                saveDialog.FileName = Path.GetFileNameWithoutExtension(projectName);
                saveDialog.Filter = this.GetFilter();
                saveDialog.CheckPathExists = true;
                // The handler is attached for each call and detached in finally, so repeated saves
                // never stack handlers.
                saveDialog.FileOk += this.OnSaveFileDialogFileOk;
                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen folder and name are split and passed to SetSaveAsProject together
                    // with the original location, which decides between a plain save and a save
                    // as.
                    return this.SetSaveAsProject(Path.GetDirectoryName(saveDialog.FileName), Path.GetFileNameWithoutExtension(saveDialog.FileName), projectLocation, projectName, isSaveAsDialog);
                }

                // Cancelling returns false. SaveProject then reports failure, and
                // OnRequestClosingProject refuses to close.
                return false;
            }
            finally
            {
                saveDialog.FileOk -= this.OnSaveFileDialogFileOk;
            }
        }

        /// <summary>
        /// Loads the recent project list.
        /// </summary>
        private void LoadRecentProjectList()
        {
            // Does nothing when the manager is missing or returns null. Otherwise the existing
            // collection is cleared and refilled in the manager's order.
            List<RecentProjectInfo> recentProjects = this.recentProjectManager?.GetRecentProjectList();
            if (recentProjects != null)
            {
                if (this.RecentProjectsList == null)
                {
                    this.RecentProjectsList = new ObservableCollection<RecentProjectInfo>();
                }
                else
                {
                    this.RecentProjectsList.Clear();
                }

                recentProjects.ForEach((x) => { this.RecentProjectsList.Add(x); });
            }
        }

        /// <summary>
        /// Makes the project copy configuration.
        /// </summary>
        /// <param name="configPath">The configuration path.</param>
        /// <param name="destinationDir">The destination dir.</param>
        /// <returns>XDocument.</returns>
        private XDocument MakeProjectCopyConfig(string configPath, string destinationDir)
        {
            // Writes configuration/projectcopy with the destination in a path attribute, the same
            // structure GetProjectCopyDefaultDirectory reads back. Each copy overwrites the
            // previous file.
            XDocument configDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("configuration", new XElement("projectcopy", new XAttribute("path", destinationDir))));
            try
            {
                configDoc.Save(configPath);
                return configDoc;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Handles the request for closing the project.
        /// </summary>
        /// <param name="e">The close request arguments.</param>
        private void OnRequestClosingProject(IsCanCloseEventArgs e)
        {
            // Tracks whether the repository prompt was already shown during the dirty-project
            // branch, so it is not shown twice.
            bool isSystemProjectUpdated = false;
            // CanSearchCancel starts true; a subscriber sets it false when a running cross
            // reference search must not be interrupted.
            var isSearchCancelEventArgs = new IsSearchCancelEventArgs { CanSearchCancel = true };
            this.eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(isSearchCancelEventArgs);

            // Returns without touching e.CanClose. CloseProjectFile starts it false, so a blocking
            // search refuses the close.
            if (!isSearchCancelEventArgs.CanSearchCancel)
            {
                return;
            }

            // A running progress operation always refuses the close.
            if (this.progressService != null && this.progressService.IsRunning)
            {
                e.CanClose = false;
                return;
            }

            // Prompts to save only when the project is dirty and one is actually open.
            if (this._projectService.CheckIsDirty() && this.currentOpenProject != null)
            {
                var title = LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL");
                var message = LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.MainLocalizationAssembly + "MSG_SAVE_CONFIRMATION");
                var result = this._messageService.ShowMessage(
                    message,
                    title,
                    MessageType.Error,
                    DialogButtons.YesNo,
                    DefaultMessageActionButton.Secondary);

                // A dismissed dialog (null) cancels the close.
                if (!result.HasValue)
                {
                    e.CanClose = false;
                    return;
                }

                // Yes followed by a failed or cancelled save cancels the close; No continues
                // without saving.
                if (result.Value && !this.SaveProject())
                {
                    e.CanClose = false;
                    return;
                }

                // In system mode, repository changes are offered after the save prompt, only when
                // IsProjectUpdated records no error message. Setting isSystemProjectUpdated keeps
                // the later prompt below from repeating.
                if (this.IsSaveToRepoEnabled && !this.hmiToolConnector.IsProjectUpdated(out this.systemErrMessage)
                    && string.IsNullOrEmpty(this.systemErrMessage))
                {
                    this.UpdateSystemProject();
                    isSystemProjectUpdated = true;
                }
            }

            // For an application shutdown, PrepareClosingProjectEvent and ShellClosedEvent are
            // published here, because CloseProjectFile is not the caller.
            if (e.IsShellClose)
            {
                this.eventAggregator.GetEvent<PrepareClosingProjectEvent>().Publish(null);
                this.eventAggregator.GetEvent<ShellClosedEvent>().Publish(null);
            }

            // The close is allowed from here on; the repository steps below cannot cancel it.
            e.CanClose = true;
            // A project that was not dirty but is in system mode still gets the repository prompt
            // here, unless it was shown above or an error message was recorded.
            if (string.IsNullOrEmpty(this.systemErrMessage) && !isSystemProjectUpdated && this.IsSaveToRepoEnabled
                && !this.hmiToolConnector.IsProjectUpdated(out this.systemErrMessage))
            {
                this.UpdateSystemProject();
            }

            // In system mode, lastProjectFile is reset to the default project folder.
            if (this.IsSaveToRepoEnabled)
            {
                this.SetProjectDefaultPath();
            }
        }

        /// <summary>
        /// Handler for save dialog
        /// </summary>
        /// <param name="sender">Save dialog</param>
        /// <param name="e">Canel event arguments</param>
        private void OnSaveFileDialogFileOk(object sender, CancelEventArgs e)
        {
            // Without stored path data there is nothing to compare, so the chosen path is
            // accepted.
            if (this.saveProjectPathData == null)
            {
                return;
            }

            if (!(sender is System.Windows.Forms.SaveFileDialog saveDialog))
            {
                return;
            }

            // Compares the chosen folder and file name with the original ones. Setting e.Cancel to
            // true keeps the dialog open so another name can be chosen.
            var isValidSavePath = ProjectPathValidationHelper.ValidateSavePath(Path.GetDirectoryName(saveDialog.FileName), Path.GetFileName(saveDialog.FileName), this.saveProjectPathData.Item1, this.saveProjectPathData.Item2);
            e.Cancel = !isValidSavePath;
        }

        /// <summary>
        /// Opens the language.
        /// </summary>
        private void OpenLanguage()
        {
            // Only FileNotFound and OpenFailed produce a message; any other status returns
            // silently.
            FileOpenStatus status = this.extService.MultiLanguageManager.OpenFile();

            if (status == FileOpenStatus.FileNotFound)
            {
                this._messageService.ShowMessage(
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MESSAGE_FILE_NOT_FOUND"),
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "TITLE_OPEN_FAIL"),
                    MessageType.Alert,
                    DialogButtons.OK,
                    DefaultMessageActionButton.Primary);
            }
            else if (status == FileOpenStatus.OpenFailed)
            {
                this._messageService.ShowMessage(
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MESSAGE_OPEN_FAIL"),
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "TITLE_OPEN_FAIL"),
                    MessageType.Alert,
                    DialogButtons.OK,
                    DefaultMessageActionButton.Primary);
            }
        }

        /// <summary>
        /// Opens the project.
        /// </summary>
        private async void OpenProject()
        {
            this.TryFocusMe();
            // The dialog starts in the last project folder, or in Documents when the setting is
            // empty.
            string projectLocation = Settings.Default.lastProjectFile;
            if (projectLocation == string.Empty)
            {
                projectLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // The chosen file goes to the public OpenProject. A cancelled dialog yields no name,
            // which that method ignores.
            string projectName = this.dialogService.OpenFileDialog(projectLocation, this.GetFilter());
            await this.OpenProject(projectName);
        }

        /// <summary>
        /// Opens the project file.
        /// </summary>
        /// <param name="projectFilePath">The project file name.</param>
        /// <returns>returns project open state.</returns>
        private async Task<bool> OpenProjectFile(string projectFilePath)
        {
            // A temporary project from CreateProject skips the version checks and is loaded
            // directly. This test is an exact, case-sensitive match on the name without extension.
            if (Path.GetFileNameWithoutExtension(projectFilePath) == "_-~temp")
            {
                // temp file does not contain profile information of HMI.
                return this.projectInformation.Load();
            }

            var loadSuccess = false;
            // DoConvert is reset so only the Old branch's answer can turn conversion on. Its
            // finally block resets it again.
            this._compatibilityService.DoConvert = false;

            try
            {
                // ProjectType was set by projectInformation.Initialize in OpenProject. The
                // Corrupted, Future and MinorVersion branches only show a message and leave
                // loadSuccess false, so the project is closed at the end.
                switch (this.projectInformation.ProjectType)
                {
                    case ProjectType.Corrupted:
                        this._messageService.ShowMessage(
                            string.Format(LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_CORRUPT"), projectFilePath),
                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"), 
                            MessageType.Error,
                            DialogButtons.OK,
                            DefaultMessageActionButton.Primary);
                        break;
                    case ProjectType.Future:
                        this._messageService.ShowMessage(
                            string.Format(LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_VERSION_NOT_SUPPORTED"), Path.GetFileName(projectFilePath)),
                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"), 
                            MessageType.Error,
                            DialogButtons.OK,
                            DefaultMessageActionButton.Primary);
                        break;
                    case ProjectType.MinorVersion:
                        this._messageService.ShowMessage(
                            string.Format(LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "PROJECT_CANNOT_BE_OPENED_AS_DIFFERENT_VERSION_OF_THE_APPLICATION_CREATED_IT_"), Path.GetFileName(projectFilePath)),
                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"), 
                            MessageType.Error,
                            DialogButtons.OK,
                            DefaultMessageActionButton.Primary);
                        break;
                    case ProjectType.Current:
                        // A Current project is loaded directly under the Opening progress, which
                        // is ended before any feature message is shown.
                        this.ShowProgressBar(ToolBarOperations.Opening);
                        loadSuccess = this.projectInformation.Load();
                        this.EndProgressBar();
                        // Messages the hidden-feature service holds after loading are joined one
                        // per line into a single message.
                        if (this._featureService.ErrorMessages != null && this._featureService.ErrorMessages.Any())
                        {
                            string featuresNotAvailable = string.Empty;
                            foreach (var error in this._featureService.ErrorMessages)
                            {
                                featuresNotAvailable += error.Value + "\n";
                            }

                            var response = this._messageService.ShowMessage(featuresNotAvailable,
                                LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "TITLE_FEATURES"), MessageType.Information, null);
                            // An explicit false answer closes the project and fails the open; null
                            // or true keeps it.
                            if (response.HasValue && !(bool)response)
                            {
                                this._projectService.Close();
                                loadSuccess = false;
                            }
                        }

                        break;
                    case ProjectType.Old:
                        {
                            // The stored version and the BuildVersion app setting are formatted
                            // into the prompt. The nullable answer goes straight into DoConvert.
                            this._compatibilityService.DoConvert = this._messageService.ShowMessage(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    LocExtension.GetLocalizedValue<string>(
                                        Constants.Localization.ProjectLocalizationAssembly + "MSG_CONVERT_PROMPT"),
                                    this.projectInformation.ProjectModel.VersionModified,
                                    ConfigurationManager.AppSettings["BuildVersion"]),
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.ProjectLocalizationAssembly + "TITLE_OPEN_PROJECT"),
                                MessageType.Error,
                                DialogButtons.YesNo,
                                DefaultMessageActionButton.Secondary);

                            // While converting, CloseDownloadEvent terminates the utility process
                            // through projectInformation. The subscription is removed in the
                            // finally block below.
                            var cancelConversionEventToken = this.eventAggregator.GetEvent<CloseDownloadEvent>().Subscribe(
                               x =>
                            {
                                this.projectInformation.TerminateBRASANOUtilityProcess();
                            });

                            try
                            {
                                // Only an explicit Yes converts. No or a dismissed dialog leaves
                                // loadSuccess false, and the project is closed below.
                                if (this._compatibilityService.DoConvert == true)
                                {
                                    if (this._appEnvService != null)
                                    {
                                        // The Convert state makes ChangeLimit refuse to open.
                                        // OpenProject's finally block sets the state back to Open.
                                        this._appEnvService.ProjectState = ProjectStates.Convert;
                                    }

                                    // Creates Backup file in project directory.
                                    if (!this._compatibilityService.BackupProjectFile(projectFilePath, string.Empty))
                                    {
                                        this._messageService.ShowMessage(
                                            LocExtension.GetLocalizedValue<string>(
                                                Constants.Localization.ProjectLocalizationAssembly
                                                + "MSG_COMPATIBILITY_OPEN_PROJECT_PATH_TOO_LONG_FOR_LOG_FILE_AND_BACKUP"),
                                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                                            MessageType.Alert,
                                            DialogButtons.OK,
                                            DefaultMessageActionButton.Primary);

                                        // A failed backup aborts the conversion. break leaves the
                                        // switch after the finally block below has run, and
                                        // loadSuccess stays false.
                                        break;
                                    }

                                    // Projects flagged Is24Version go through Convert2_4To3_0
                                    // first. Its progress runs on _progressBarService and is fed
                                    // by ProgressChangedCallback, which is attached to the report
                                    // service for the conversion only.
                                    if (this.projectInformation.Is24Version)
                                    {
                                        // BRASANO updation code snippets.
                                        this._progressBarService.StartProgress(
                                            LocExtension.GetLocalizedValue<string>(
                                                Constants.Localization.ProjectLocalizationAssembly + "MSG_CONVERTING_PROJECT"),
                                            string.Empty,
                                            false);

                                        this._progressReportService.ReportInvokeHandler += this.ProgressChangedCallback;

                                        // Handling upgradation from 2.4 to 3.0.
                                        if (await this.projectInformation.Convert2_4To3_0(projectFilePath))
                                        {
                                            // After a successful conversion the conversion
                                            // progress is replaced by the Opening progress and the
                                            // converted file is loaded. A failed conversion leaves
                                            // loadSuccess false.
                                            this.EndProgressBar();
                                            this.ShowProgressBar(ToolBarOperations.Opening);
                                            loadSuccess = this.projectInformation.Load();
                                        }
                                    }
                                    else
                                    {
                                        loadSuccess = this.projectInformation.Load();
                                    }

                                    // Check if the open project failed due to different reasons
                                    if (!loadSuccess)
                                    {
                                        // Any failed conversion or load ends progress and shows
                                        // the generic loading error before the cleanup at the end
                                        // of the method.
                                        this.EndProgressBar();

                                        this._messageService.ShowMessage(
                                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_LOADING_PROJECT"),
                                            LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                                            MessageType.Alert,
                                            DialogButtons.OK,
                                            DefaultMessageActionButton.Primary);
                                    }
                                }
                            }
                            catch
                            {
                                // Any exception during conversion or loading fails the open; the
                                // finally block still cleans up.
                                loadSuccess = false;
                            }
                            finally
                            {
                                // Cleanup always runs: progress is ended, the cancel subscription
                                // and the progress callback are removed, and DoConvert is reset.
                                this.EndProgressBar();
                                this.eventAggregator.GetEvent<CloseDownloadEvent>().Unsubscribe(cancelConversionEventToken);
                                this._progressReportService.ReportInvokeHandler -= this.ProgressChangedCallback;
                                this._compatibilityService.DoConvert = false;
                            }
                        }

                        break;
                }
            }
            catch (IOException)
            {
                // An IOException anywhere in the switch is shown as the read-only message after
                // the service is closed.
                loadSuccess = false;
                this.EndProgressBar();
                this._projectService.Close();
                this._messageService.ShowMessage(
                    string.Format(LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_READONLY"), Path.GetFileNameWithoutExtension(projectFilePath)),
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                    MessageType.Error,
                    DialogButtons.OK,
                    DefaultMessageActionButton.Primary);
            }

            if (!loadSuccess)
            {
                // On any failure currentOpenProject is cleared, the service closed and the toolbar
                // reset. The reset also clears the title and leaves system mode.
                this.currentOpenProject = null;
                this._projectService.Close();
                this.RefreshToolbarButtonsWhileClosingProject();
                return loadSuccess;
            }

            return loadSuccess;
        }

        /// <summary>
        /// Opens the system project explorer.
        /// </summary>
        private void OpenSystemProjectExplorer()
        {
            // The explorer is only available when the CanParticipateInSystem setting is true, and
            // only when a main window exists to own it.
            if (this.canParticipateInSystem)
            {
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    // The invoke context, connector and facade are created on the first call and
                    // reused afterwards.
                    if (this.systemProjectExplorerInvokeContext == null)
                    {
                        this.systemProjectExplorerInvokeContext = new SystemProjectExplorerInvokeContext();
                    }

                    if (this.t2tSystemFacade == null)
                    {
                        this.hmiToolConnector = new HMIToolConnector(this.systemProjectExplorerInvokeContext, this._appEnvService);
                        this.t2tSystemFacade = new SystemFacade();

                        MessageDialogService messageDialog =
                            new MessageDialogService();
                        // The facade's settings file is T2TSystemEnvironmentSettings.xml in the
                        // folder of the running executable.
                        this.t2tSystemFacade.Initialize(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "T2TSystemEnvironmentSettings.xml"), this.hmiToolConnector, messageDialog, true);
                    }

                    // These context values are refreshed on every call, so the explorer always
                    // sees the current project path and event aggregator. SaveAsCallBack lets the
                    // explorer drive SetSaveAsProject.
                    this.systemProjectExplorerInvokeContext.EventAggregator = this.eventAggregator;
                    this.systemProjectExplorerInvokeContext.CurrentOpenProject = this.currentOpenProject;
                    this.systemProjectExplorerInvokeContext.SystemFacade = this.t2tSystemFacade;
                    this.systemProjectExplorerInvokeContext.SaveAsCallBack = this.SetSaveAsProject;

                    IDomainLayer languageFactory = this.container.Resolve<IDomainLayer>();
                    // Sets the UI culture of the current thread to the domain layer's language
                    // before the explorer is created, so its resources load in that language.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageFactory.GetCurrentLanguage());
                    var userControl = this.t2tSystemFacade.Views.GetUserControl<SE.Swf.SystemExplorerUI.ISystemExplorerUI>().Value;
                    if (userControl != null)
                    {
                        // The participant project reference is read from the system mode
                        // properties through ptn.
                        userControl.SetDialogParameter(new DialogParameters() { CurrentParticipantProjectReference = this.ptn.ParticipantProjectReference });
                        userControl.Initialize(mainWindow, false, isSystemMode: true);
                        // Show returns the operations the user chose; a null result ends the call
                        // with nothing performed.
                        var toolOperations = userControl.Show();
                        if (toolOperations != null)
                        {
                            // The context gets callbacks to save a new project, report a locked
                            // project, and unlock and lock the package around publishing.
                            var saveCallback = new Action(this.SaveAndSetProperties);
                            var canOpen = new Action(this.ShowDialogForLockedProject);
                            var beforePublish = new Action(this.BeforePublish);
                            var afterPublish = new Action(this.AfterPublish);

                            this.systemProjectExplorerInvokeContext.SaveNewProject = saveCallback;
                            this.systemProjectExplorerInvokeContext.CanOpenLockedProject = canOpen;
                            this.systemProjectExplorerInvokeContext.BeforePublish = beforePublish;

                            this.systemProjectExplorerInvokeContext.AfterPublish = afterPublish;

                            // PerformAction returns whether a publish was done.
                            bool isPublishDone = this.hmiToolConnector.PerformAction(toolOperations);

                            if (isPublishDone)
                            {
                                // After a publish the most recent list entry is removed.
                                // RemoveFromRecentList ignores the null that FirstOrDefault gives
                                // for an empty list.
                                var mostRecentProject = this.RecentProjectsList.FirstOrDefault();
                                this.RemoveFromRecentList(mostRecentProject);
                            }

                            // System mode follows the publish result; no publish leaves system
                            // mode.
                            this.ResetSystemModeProperties(isPublishDone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the request on progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="progressInformation">The progress information.</param>
        private void ProgressChangedCallback(object sender, ProgressInformation progressInformation)
        {
            // Forwards the conversion status message and percentage to the progress bar service.
            this._progressBarService.ChangeStatusMessage(progressInformation.Message);
            this._progressBarService.ChangeProgress(progressInformation.Percentage);
        }

        /// <summary>
        /// Publishes the save event.
        /// </summary>
        private void PublishSaveEvent()
        {
            // SavingProjectEvent is handled in this class by SaveProjectFile and runs
            // synchronously. SavedProjectEvent then tells other subscribers that the save has
            // finished.
            this.eventAggregator.GetEvent<SavingProjectEvent>().Publish(null);
            this.eventAggregator.GetEvent<SavedProjectEvent>().Publish(null);
        }

        /// <summary>
        /// Rebuilds all project.
        /// </summary>
        private void RebuildAllProject()
        {
            // The Rebuilding handler in this class rebuilds through the project service and then
            // saves. BeginProgressEvent is published afterwards.
            this.eventAggregator.GetEvent<RebuildingAllProjectEvent>().Publish(this.reporter);
            this.eventAggregator.GetEvent<BeginProgressEvent>().Publish(null);
        }

        /// <summary>
        /// Sends the request on refresh tool bar.
        /// </summary>
        private void RefreshToolBar()
        {
            // Re-evaluates every command gated on currentOpenProject. The null-conditional calls
            // allow use before InitializeCommands has created them.
            this.SaveProjectCommand?.RaiseCanExecuteChanged();
            this.RebuildAllProjectCommand?.RaiseCanExecuteChanged();
            this.CopyToStorageCommand?.RaiseCanExecuteChanged();
            this.OpenLanguageCommand?.RaiseCanExecuteChanged();
            this.ReloadLanguageCommand?.RaiseCanExecuteChanged();
            this.BindLanguageCommand?.RaiseCanExecuteChanged();
            this.ImportLanguageCommand?.RaiseCanExecuteChanged();
            this.ExportLanguageCommand?.RaiseCanExecuteChanged();
            this.CloseProjectCommand?.RaiseCanExecuteChanged();
            this.SaveAsProjectCommand?.RaiseCanExecuteChanged();
            this.ApplicationLimitChangedCommand?.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Refreshes the toolbar buttons.
        /// </summary>
        private void RefreshToolbarButtonsWhileClosingProject()
        {
            // This local ptn is the title service and shadows the ptn property, which resolves the
            // system mode properties.
            var ptn = this.ioc.Resolve<IProjectTitleName>();
            // An empty string clears the window's project title.
            this.SetProjectTitle(string.Empty, ptn);
            this.RefreshToolBar();
            this.selectedObjectViewModel.UpdateUndoStack = null;

            ISystemModeProperties MyPtn = this.ioc.Resolve<ISystemModeProperties>();
            // Unlocking is offered only in system mode with no recorded repository error, when the
            // connector exists and reports the system project unlocked.
            if (this.hmiToolConnector != null && MyPtn.IsSystemMode && string.IsNullOrEmpty(systemErrMessage) &&
                this.hmiToolConnector.IsSystemProjectUnlocked())
            {
                this.UnlockSystemProjectOnClosing();
            }

            // Closing always leaves system mode and clears the participant project reference.
            this.ResetSystemModeProperties(false);
            MyPtn.ParticipantProjectReference = null;
        }

        /// <summary>
        /// Reloads the language.
        /// </summary>
        private void ReloadLanguage()
        {
            // Delegates to the multi-language manager, which rereads its language data.
            this.extService.MultiLanguageManager.Reload();
        }

        /// <summary>
        /// Removes from recent list.
        /// </summary>
        /// <param name="recentProjectInfo">The recent project information.</param>
        private void RemoveFromRecentList(RecentProjectInfo recentProjectInfo)
        {
            // A null entry, for example from FirstOrDefault on an empty list, is ignored.
            if (recentProjectInfo == null)
            {
                return;
            }

            // The entry is removed from the observable list and from the manager, and the
            // manager's list is saved. RecentAccessedProjectEvent carries the removed path as
            // sender.
            if (this.RecentProjectsList.Contains(recentProjectInfo))
            {
                this.RecentProjectsList.Remove(recentProjectInfo);
            }

            this.recentProjectManager?.RemoveRecentProject(recentProjectInfo);
            this.recentProjectManager?.SaveRecentProjectList();
            this.RecentAccessedProjectEvent?.Invoke(recentProjectInfo.ProjectLocation, System.EventArgs.Empty);
        }

        /// <summary>
        /// Resets the system mode properties.
        /// </summary>
        /// <param name="isSystemMode">if set to <c>true</c> [is system mode].</param>
        private void ResetSystemModeProperties(bool isSystemMode)
        {
            // The container is reloaded before the flag is written, and ptn resolves from it.
            // SystemModeChangedEvent then carries the new value.
            this.container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.ptn.IsSystemMode = isSystemMode;
            this.eventAggregator?.GetEvent<SystemModeChangedEvent>()?.Publish(isSystemMode);
        }

        /// <summary>
        /// Saves the project as.
        /// </summary>
        private void SaveAs()
        {
            this.TryFocusMe();
            var isSearchCancelEventArgs = new IsSearchCancelEventArgs { CanSearchCancel = true };
            // A cross reference search that cannot be cancelled blocks the save as.
            this.eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(isSearchCancelEventArgs);

            if (!isSearchCancelEventArgs.CanSearchCancel)
            {
                return;
            }

            // The password warning is published before the dialog opens. ShowPasswordWarning in
            // this class may show it, depending on CanShowOnSave.
            this.eventAggregator.GetEvent<PasswordWarningDialogViewEvent>()
                .Publish(PasswordWarning.Save);

            // Opens the dialog in Save As mode; the result is not passed on.
            this.LaunchSaveDialog(true);
        }

        /// <summary>
        /// Saves the project.
        /// </summary>
        private bool SaveProject()
        {
            this.TryFocusMe();
            var isSearchCancelEventArgs = new IsSearchCancelEventArgs { CanSearchCancel = true };
            // As in SaveAs, a blocking search ends the save and returns false.
            this.eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(isSearchCancelEventArgs);

            if (!isSearchCancelEventArgs.CanSearchCancel)
            {
                return false;
            }

            // Check if the project file has been saved by the system. If not show save dialog box.
            if (this._appEnvService.CurrentProjectFileName.StartsWith("_-~temp", StringComparison.OrdinalIgnoreCase))
            {
                // A never-saved temporary project gets the password warning and then the Save
                // dialog, which chooses its real name and location.
                this.eventAggregator.GetEvent<PasswordWarningDialogViewEvent>()
                .Publish(PasswordWarning.Save);

                // Returns the dialog result, so a cancelled dialog reports the save as failed.
                return this.LaunchSaveDialog();
            }

            // Read only file will be opened only in case of CreateProject. Change is done to allow saving the temporary project.
            if (ProjectPathValidationHelper.IsProjectFileReadOnly(this._appEnvService.CurrentProjectFullFilePath, true))
            {
                // A read-only project file ends the save; the helper is called with its report
                // flag set to true.
                return false;
            }

            // The disk space check covers both the cache path and the project folder.
            if (!ProjectPathValidationHelper.IsDiskSpaceAvailableToSave(this._appEnvService.CurrentProjectCachePath, this._appEnvService.CurrentProjectPath, true))
            {
                return false;
            }

            // The project folder must be writable for the current file name.
            if (!ProjectPathValidationHelper.IsDirectoryWritable(this._appEnvService.CurrentProjectPath, this._appEnvService.CurrentProjectFileName))
            {
                return false;
            }

            // The password warning is published only after every check has passed.
            this.eventAggregator.GetEvent<PasswordWarningDialogViewEvent>()
                .Publish(PasswordWarning.Save);

            try
            {
                // The save runs synchronously inside PublishSaveEvent, and the finally block ends
                // the progress even when a subscriber throws.
                this.ShowProgressBar(ToolBarOperations.Saving);
                this.PublishSaveEvent();
            }
            finally
            {
                this.EndProgressBar();
            }

            return true;
        }

        /// <summary>
        /// Saves the project file.
        /// </summary>
        /// <param name="outputPath">The output path.</param>
        private void SaveProjectFile(string outputPath)
        {
            // Saves to currentOpenProject. isSaveAs is true only while SetSaveAsProject is writing
            // a copy under a new name.
            this.projectInformation.Save(this.currentOpenProject, this.isSaveAs);
        }

        /// <summary>
        /// Saves to repository.
        /// </summary>
        private void SaveToRepository()
        {
            // A new connector is built from the current invoke context for each repository save,
            // replacing any earlier one.
            this.hmiToolConnector = new HMIToolConnector(this.systemProjectExplorerInvokeContext, this._appEnvService);
            // The package is unlocked before the repository write, and AfterPublish locks it again
            // afterwards, whatever the outcome.
            this.BeforePublish();
            // A non-empty result is an error message, shown as repository-not-available.
            if (!string.IsNullOrEmpty(this.hmiToolConnector.SaveToRepository(this.CurrentOpenProject)))
            {
                this.ShowDialogForRepoNotAvailable();
            }

            this.AfterPublish();
        }

        /// <summary>
        /// Sets the current project.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        /// <returns>Task.</returns>
        private async Task SetCurrentProject(string projectPath)
        {
            // The cache path is read before loading and is the payload of ProjectCreatingEvent.
            string cachePath = this._appEnvService.CurrentProjectCachePath;

            // A failed load has already closed the project and reset the toolbar in
            // OpenProjectFile, so this method just stops.
            if (!await this.OpenProjectFile(projectPath))
            {
                return;
            }

            // Failed data validation also stops before the creation events, so no view builds
            // itself for a rejected project.
            if (!this.CheckModuleValidityBeforeLoad())
            {
                return;
            }

            // Creation is announced in three steps: initiated, creating (with the cache path) and
            // created (with the environment service).
            this.eventAggregator.GetEvent<ProjectCreateInitiatedEvent>().Publish(null);
            this.eventAggregator.GetEvent<ProjectCreatingEvent>().Publish(cachePath);
            this.eventAggregator.GetEvent<ProjectCreatedEvent>().Publish(this._appEnvService);

            IProjectTitleName projectTitleName = this.ioc.Resolve<IProjectTitleName>();
            // A temporary project shows no title; a saved one shows its file name.
            if (!this._appEnvService.CurrentProjectFileName.StartsWith("_-~temp"))
            {
                this.SetProjectTitle(this._appEnvService.CurrentProjectFileName, projectTitleName);
            }
            else
            {
                this.SetProjectTitle(string.Empty, projectTitleName);
            }

            // Only a project of the current type is marked clean after loading.
            if (this.projectInformation.ProjectType == ProjectType.Current)
            {
                this._projectService.ResetIsDirty();
            }
        }

        /// <summary>
        /// Sets the project default path.
        /// </summary>
        private void SetProjectDefaultPath()
        {
            // The configured suffix is appended directly to the Documents path, so it must start
            // with a separator, as in Documents + "\Projects". A missing key appends nothing and
            // uses Documents itself.
            var projectLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                    ConfigurationManager.AppSettings["ProjectLocation"];

            // The folder is created if missing, then stored in lastProjectFile and saved.
            if (!Directory.Exists(projectLocation))
            {
                Directory.CreateDirectory(projectLocation);
            }

            Settings.Default.lastProjectFile = projectLocation;
            Settings.Default.Save();
        }

        /// <summary>
        /// Sets the project title.
        /// </summary>
        /// <param name="currentProjectFileName">Name of the current project file.</param>
        /// <param name="ptn">The PTN.</param>
        private void SetProjectTitle(string currentProjectFileName, IProjectTitleName ptn)
        {
            // A null title service is ignored, so the title silently stays unchanged.
            if (ptn != null)
            {
                ptn.SetProjectTitle(currentProjectFileName);
            }
        }

        /// <summary>
        /// Sets the saving project configuration.
        /// </summary>
        /// <param name="newProjectPath">The new project path.</param>
        /// <param name="newProjectName">Name of the new project.</param>
        /// <param name="projectLocation">The project location.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="isSaveAsDialog">Indicates whether the save dialog is SaveAs.</param>
        /// <returns>True if saving is successful or else false.</returns>
        private bool SetSaveAsProject(string newProjectPath, string newProjectName, string projectLocation, string projectName, bool isSaveAsDialog = false)
        {
            // The project model is renamed before anything is written.
            this.projectInformation.ProjectModel.Name = newProjectName;
            // Builds the target path, for example "D:\Work" and "Plant" give "D:\Work\Plant" plus
            // the project extension.
            var projectFileAndPath = newProjectPath + "\\" + newProjectName + this._appEnvService.GetProjectExtension();
            string originalPathWithFileName = Path.GetFullPath(projectLocation + "\\" + projectName);
            string destinationPathWithFileName = Path.GetFullPath(projectFileAndPath);
            bool isSameExistingProject = true;
            // Both full paths are compared ignoring case. A different target leaves system mode,
            // since the copy is no longer the system project.
            if (string.Compare(
                originalPathWithFileName.ToUpper(CultureInfo.InvariantCulture),
                destinationPathWithFileName.ToUpper(CultureInfo.InvariantCulture),
                StringComparison.OrdinalIgnoreCase) != 0)
            {
                isSameExistingProject = false;
                this.ResetSystemModeProperties(false);
            }

            // This logic doesnt need cache size to be checked if user is overwriting an existing file.
            if (!ProjectPathValidationHelper.IsDiskSpaceAvailableToSave(this._appEnvService.CurrentProjectCachePath, newProjectPath, true))
            {
                // Not enough disk space ends the save as with false.
                return false;
            }

            try
            {
                this.ShowProgressBar(ToolBarOperations.Saving);
                // Saving onto the same file that already exists is a plain save.
                if (isSameExistingProject && File.Exists(projectFileAndPath))
                {
                    this.PublishSaveEvent();
                }
                else
                {
                    // Otherwise the save events run while currentOpenProject is still the old
                    // path, with isSaveAs set. Only then are the path and title switched and the
                    // flag reset; the project service's SaveAs runs last.
                    this.isSaveAs = isSaveAsDialog;

                    this.PublishSaveEvent();
                    this.UpdateProjectPath(projectFileAndPath);
                    this.UpdateProjectInfo();
                    this.isSaveAs = false;
                    this._projectService.SaveAs();
                }

                // Both cases add the destination path to the recent list; the finally block ends
                // the progress.
                this.ConfigureRecentProjects(destinationPathWithFileName);
            }
            finally
            {
                this.EndProgressBar();
            }

            return true;
        }

        /// <summary>
        /// Shows the dialog for locked project.
        /// </summary>
        private void ShowDialogForLockedProject()
        {
            // Used as the explorer's CanOpenLockedProject callback to report that the project is
            // locked.
            this._messageService.ShowMessage(
                LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR_PROJECT_LOCKED"),
                LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "MSG_ERROR"),
                MessageType.SharedProject,
                DialogButtons.OK,
                DefaultMessageActionButton.Primary);
        }

        /// <summary>
        /// Shows the dialog for repo not available.
        /// </summary>
        private void ShowDialogForRepoNotAvailable()
        {
            // Shown whenever the connector returns an error text from a repository save or unlock.
            var title = LocExtension.GetLocalizedValue<string>(
                Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL");
            var message = LocExtension.GetLocalizedValue<string>(
                Constants.Localization.ProjectLocalizationAssembly + "MSG_INFO_SVNREPO_NOTAVAILABLE");
            this._messageService.ShowMessage(
                message,
                title,
                MessageType.SharedProject,
                DialogButtons.OK,
                DefaultMessageActionButton.Primary);
        }

        /// <summary>
        /// Shows the progress bar.
        /// </summary>
        /// <param name="operation">The operation.</param>
        private void ShowProgressBar(ToolBarOperations operation)
        {
            // Each operation gets its localized progress message; any other ToolBarOperations
            // value starts no progress.
            switch (operation)
            {
                case ToolBarOperations.Opening:
                    this.progressService.StartProgress(this.localizationFactory.GetLocalizedValue<string>(
                        Constants.Localization.ProjectLocalizationAssembly + "MSG_OPENING_PROJECT"), true);
                    break;
                case ToolBarOperations.Saving:
                    this.progressService.StartProgress(this.localizationFactory.GetLocalizedValue<string>(
                        Constants.Localization.ProjectLocalizationAssembly + "MSG_SAVING_PROJECT"), true);
                    break;
                case ToolBarOperations.Create:
                    this.progressService.StartProgress(this.localizationFactory.GetLocalizedValue<string>(
                        Constants.Localization.ProjectLocalizationAssembly + "MNU_CREATE_LABEL"), true);
                    break;
            }
        }

        /// <summary>
        /// Showwarnings the message.
        /// </summary>
        private void showWarningMessage(DomainLayer.Interface.EventHandlers.ApplicationLimitWarning info)
        {
            // A warning that arrives while the box from an earlier warning is still open is
            // dropped.
            if (!this.isShowing)
            {
         
                // The flag is set before the modal box opens, so a warning delivered while it is
                // open, such as during nested message processing, is skipped.
                this.isShowing = true;
                // The value 101 is published on CopyPasteProgressValueUpdated, and any running
                // progress is ended before the modal message appears.
                this.eventAggregator?.GetEvent<CopyPasteProgressValueUpdated>()?.Publish(Convert.ToInt32(101, CultureInfo.InvariantCulture));
                this._progressBarService?.EndProgress();
                this._messageService.ShowMessage(info.Message,
                        LocExtension.GetLocalizedValue<string>(Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT"),
                        MessageType.Error,
                        DialogButtons.OK,
                        DefaultMessageActionButton.Primary);
                this.isShowing = false;
            }
        }

        /// <summary>
        /// Simulates the project.
        /// </summary>
        /// <param name="outputPath">The build path.</param>
        /// <param name="isIncremental">Indicates whether the operation requires incremental or complete build.</param>
        private void SimulateProject(string outputPath, bool isIncremental)
        {
            // The output path arrives already resolved by GetOutputPath.
            this.projectInformation.Generate(outputPath, isIncremental);
        }

        /// <summary>
        /// Subscribes the events.
        /// </summary>
        private void SubscribeEvents()
        {
            // SavingProjectEvent, also published by PublishSaveEvent here, is what actually writes
            // the project through SaveProjectFile.
            this.eventAggregator.GetEvent<SavingProjectEvent>().Subscribe(
                e => this.SaveProjectFile(e == null ? string.Empty : e.ToString()));

            // Simulation and build validation events are routed through GetOutputPath, so an empty
            // path uses the current simulation path.
            this.eventAggregator.GetEvent<SimulateProjectEvent>().Subscribe(
                e => this.SimulateProject(this.GetOutputPath(e.Path), e.Incremental));

            this.eventAggregator.GetEvent<BuildValidationEvent>().Subscribe(
                e => this.BuildValidate(this.GetOutputPath(e)));

            // Begin and end of progress toggle isDuringOtherTask, which CanCrossReference reads,
            // and refresh the command each time.
            this.eventAggregator.GetEvent<BeginProgressEvent>().Subscribe(e =>
                {
                    this.isDuringOtherTask = true;
                    this.CrossReferenceCommand.RaiseCanExecuteChanged();
                });
            this.eventAggregator.GetEvent<EndProgressEvent>().Subscribe(e =>
                {
                    this.isDuringOtherTask = false;
                    this.CrossReferenceCommand.RaiseCanExecuteChanged();
                });

            this.eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(x =>
                {
                    this.CrossReferenceCommand.RaiseCanExecuteChanged();
                });
            // The true argument keeps a strong reference to this async handler, which opens the
            // project given at application start.
            this.eventAggregator.GetEvent<ProjectOpenedOnApplicationStart>().Subscribe(
                async x =>
                    {
                        await this.OpenProject(x);
                        this.CrossReferenceCommand.RaiseCanExecuteChanged();
                    }, true);
            // ScreenSelectedEvent has two subscriptions here: this one refreshes cross reference,
            // and the later one stores the screen for CopyToStorageCommand.
            this.eventAggregator.GetEvent<ScreenSelectedEvent>().Subscribe(
                e => { this.CrossReferenceCommand.RaiseCanExecuteChanged(); });
            this.eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(
                e =>
                    {
                        // Set to an empty string during closing; CloseProjectFile later sets it to
                        // null.
                        this.currentOpenProject = string.Empty;
                        this.CrossReferenceCommand.RaiseCanExecuteChanged();
                    });
            this.eventAggregator.GetEvent<RebuildingAllProjectEvent>().Subscribe(
                e =>
                    {
                        // A rebuild-all always saves the project right after rebuilding it.
                        this._projectService.RebuildProject();
                        this.SaveProjectFile(e == null ? string.Empty : e.ToString());
                    });
            // Shell closing is forwarded with the same arguments, so OnRequestClosingProject
            // decides through e.CanClose whether the application may close.
            this.eventAggregator.GetEvent<ShellClosingEvent>().Subscribe(
                args => { this.eventAggregator.GetEvent<RequestClosingProjectEvent>().Publish(args); });
            this.eventAggregator.GetEvent<RequestClosingProjectEvent>().Subscribe(e => { this.OnRequestClosingProject(e); });
            this.eventAggregator.GetEvent<ScreenSelectedEvent>().Subscribe(e => { this.selectedScreen = e; this.CopyToStorageCommand?.RaiseCanExecuteChanged(); });
            this.eventAggregator.GetEvent<SelectedThemeChangedEvent>().Subscribe(e => { this.selectedTheme = e; });
            this.eventAggregator.GetEvent<SelectedColorSetChangedEvent>().Subscribe(e => { this.selectedColorSetId = e; });
            // The last reported resolution is kept for the target file written by
            // AsyncCopyFilesTo.
            this.eventAggregator.GetEvent<ResolutionChangedEvent>().Subscribe(e => { this.resolutionX = e.ResolutionX; this.resolutionY = e.ResolutionY; });
        }

        /// <summary>
        /// Unlocks the system project.
        /// </summary>
        private void UnlockSystemProject()
        {
            // Does nothing until the explorer has created the invoke context.
            if (this.systemProjectExplorerInvokeContext != null && this._appEnvService != null)
            {
                // A missing connector yields null, so no message is shown. A non-empty result is
                // an error and shows the repository-not-available message.
                if (!string.IsNullOrEmpty(this.hmiToolConnector?.UnlockSystemProject(this.systemProjectExplorerInvokeContext)))
                {
                    this.ShowDialogForRepoNotAvailable();
                }
            }
        }

        /// <summary>
        /// Updates the project information.
        /// </summary>
        private void UpdateProjectInfo()
        {
            // A saved project shows its file name as title.
            IProjectTitleName projectTitleName = this.ioc.Resolve<IProjectTitleName>();
            if (!this._appEnvService.CurrentProjectFileName.StartsWith("_-~temp", StringComparison.OrdinalIgnoreCase))
            {
                this.SetProjectTitle(this._appEnvService.CurrentProjectFileName, projectTitleName);
            }
            else
            {
                this.SetProjectTitle(string.Empty, projectTitleName);
                // A temporary project gets no title, and lastProjectFile is reset to the default
                // project folder.
                this.SetProjectDefaultPath();
            }
        }

        /// <summary>
        /// Subscribes the viewmodel open project path information.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        /// <param name="refreshToolBar">Flag which indicates whether the toolbar should be refreshed.</param>
        private void UpdateProjectPath(string projectPath, bool refreshToolBar = true)
        {
            // The path is set before anything else reads it. lastProjectFile keeps only the
            // folder, for example "C:\Proj\A.ext" gives "C:\Proj".
            this.currentOpenProject = projectPath;
            Settings.Default.lastProjectFile = Path.GetDirectoryName(this.currentOpenProject);
            Settings.Default.Save();
            // OpenProject passes false so the toolbar is refreshed only after its password check.
            if (refreshToolBar)
            {
                this.RefreshToolBar();
            }

            // The environment service is updated last, with the new full path.
            this._appEnvService.UpdateCurrentProject(this.currentOpenProject);
        }

        /// <summary>
        /// Updates the system project.
        /// </summary>
        private void UpdateSystemProject()
        {
            // Asks whether system project changes should be saved to the repository. Only an
            // explicit Yes runs SaveToRepository, which unlocks, saves and locks the package.
            var title = LocExtension.GetLocalizedValue<string>(
                                        Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL");
            var message = LocExtension.GetLocalizedValue<string>(
                Constants.Localization.ProjectLocalizationAssembly + "MSG_SAVE_CONFIRMATION_SYSTEMPROJECT");
            var result = this._messageService.ShowMessage(
                    message,
                    title,
                    MessageType.Error,
                    DialogButtons.YesNo,
                    DefaultMessageActionButton.Secondary);
            if (result.HasValue && (bool)result)
            {
                this.SaveToRepository();
            }
        }

        /// <summary>
        /// Unlock System Project  when a non participate project is closed.
        /// </summary>
        private void UnlockSystemProjectOnClosing()
        {
            // Asks whether the system project should be unlocked when it is closed. Only an
            // explicit Yes runs UnlockSystemProject.
            var title = LocExtension.GetLocalizedValue<string>(
                                        Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL");
            var message = LocExtension.GetLocalizedValue<string>(
                Constants.Localization.ProjectLocalizationAssembly + "MSG_UNLOCK_CONFIRMATION_SYSTEMPROJECT");
            var result = this._messageService.ShowMessage(
                    message,
                    title,
                    MessageType.Error,
                    DialogButtons.YesNo,
                    DefaultMessageActionButton.Secondary);
            if (result.HasValue && (bool)result)
            {
                this.UnlockSystemProject();
            }
        }
    }
}
