/*
 * Coordinates the lifecycle of an open project. The constructor fills the shared
 * DomainServiceLocator with services, factories and database connectors, then builds the target,
 * driver, variable-type and resource services that later calls fan out to. Load unpacks the
 * project package, notifies those child services in a fixed order and returns the dictionary read
 * from the project data file; InitializeData then pushes that dictionary into the project model,
 * settings, presentation managers and target. Save and BuildValidate write the same keys back to
 * the cache path, Generate writes runtime output files while publishing progress events, and Close
 * and Dispose release the children. The project counts as dirty when any flag on this service or
 * its children is set.
 */
namespace Bellero.DomainLayer.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Text;
    using System.Xml;

    using Bellero.DomainLayer;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Binding;
    using Bellero.DomainLayer.Interface.Services.Converter;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
    using Bellero.DomainLayer.Interface.Services.Language;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.DomainLayer.Interface.Services.Resource;
    using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Project;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.Utilities;

    using Bellero.DomainLayer.Interface.Services.Alarm;using Bellero.DomainLayer.Interface.Services.Multilanguage;using Bellero.DomainLayer.Interface.Services.PropertyMarker;using Bellero.DomainLayer.Interfaces;using Bellero.DomainLayer.Interfaces.Converter;using Bellero.DomainLayer.Interfaces.DataLogging;using Bellero.DomainLayer.Interfaces.Device;using Bellero.DomainLayer.Interfaces.UserDefinedTypes;using Bellero.DomainLayer.Interfaces.Variable;using Bellero.DomainLayer.Interfaces.Variable.ImportExport;using Bellero.DomainLayer.Models;using Bellero.DomainLayer.Models.ScreenDesign.PropertyMarker;using Bellero.DomainLayer.Services.Alarm;using Bellero.DomainLayer.Services.Converter;using Bellero.DomainLayer.Services.DataLogging;using Bellero.DomainLayer.Services.Device;using Bellero.DomainLayer.Services.Language;using Bellero.DomainLayer.Services.Multilanguage;using Bellero.DomainLayer.Services.PackageService;using Bellero.DomainLayer.Services.ProjectSetting;using Bellero.DomainLayer.Services.Recipe;using Bellero.DomainLayer.Services.Resource;using Bellero.DomainLayer.Services.ScreenDesign;using Bellero.DomainLayer.Services.ScreenDesign.GraphicObject;using Bellero.DomainLayer.Services.ScreenDesign.Property;using Bellero.DomainLayer.Services.ScreenDesign.Theme;using Bellero.DomainLayer.Services.Target;using Bellero.DomainLayer.Services.UserDefinedType;using Bellero.DomainLayer.Services.UserDefinedTypes;using Bellero.DomainLayer.Services.UserManagement;using Bellero.DomainLayer.Services.UserManagement.ImportExport;using Bellero.DomainLayer.Services.Validation;using Bellero.DomainLayer.Services.Variable;using Bellero.DomainLayer.Services.Variable.ImportExport;using Bellero.Infrastructure.Helpers;using Bellero.SharedInterfaces.Interfaces;
    using Bellero.DomainLayer.Connectors.Converter;

    /// <summary>
    /// Relies on CoreServiceBase for IsDirty, EventPublisher, EventHandler, AppEnvironmentService
    /// and AddService. The child services it creates are held in fields and disposed by this class
    /// in Dispose.
    /// </summary>
    public class ProjectService : CoreServiceBase, IProjectService
    {
        /// <summary>
        /// Built once, when the type is first initialized, so the build and product versions are
        /// read from the application settings at that moment and not on each call. {0} and {1} stay
        /// as format placeholders that GenerateProjectInformation fills with the project GUID and
        /// the modified time. Version is fixed at 0.
        /// </summary>
        private static readonly StringBuilder ProjectInformationTemplate = new StringBuilder()
                                                               .AppendLine("<Project>")
                                                               .AppendLine("\t<Identification>{0}</Identification>")
                                                               .AppendLine("\t<BuildDate>{1}</BuildDate>")
                                                               .AppendLine("\t<Version>0</Version>")
                                                               .AppendLine($"\t<BTVersion>{BelleroVersion()}</BTVersion>")
                                                               .AppendLine($"\t<ProductVersion>{ProductVersion()}</ProductVersion>")
                                                               .AppendLine("</Project>");

        /// <summary>
        /// Resolved in the constructor after RegisterServices runs. RegisterServices registers
        /// IApplicationLimits only when the ApplicationMaxLimit.json resource text is non-empty.
        /// </summary>
        private IApplicationLimits _applicationLimit;

        /// <summary>
        /// Its DoConvert flag decides whether Load and InitializeData run a conversion.
        /// InitializeData clears the flag at its end.
        /// </summary>
        private Interface.Services.ICompatibilityService _compatibilityService;

        /// <summary>
        /// Created through AddService in InitializeTargetService, together with _targetService and
        /// _variableTypeService.
        /// </summary>
        private DriverService _driverService;

        /// <summary>
        /// Built in RegisterFactories and registered in the locator. It bundles the graphic-object,
        /// property and brush factories.
        /// </summary>
        private IFactoryAggregator _factoryAggregator;

        /// <summary>
        /// Created lazily by the GraphicalTargetService getter and disposed in Dispose.
        /// </summary>
        private IGraphicalTargetService _graphicalTargetService;

        /// <summary>
        /// Built in RegisterFactories before the target service exists, so its binding service is
        /// supplied later in InitializeTargetService.
        /// </summary>
        private IPropertyFactory _propFactory;

        /// <summary>
        /// Built last in InitializeTargetService, because its store factory resolves services that
        /// the earlier setup registers.
        /// </summary>
        private ResourceService _resourceService;

        private TargetService _targetService;

        private VariableTypeService _variableTypeService;

        private IProjectSettings _projectSettings;

        /// <summary>
        /// Set only after Load has notified every child service. Close uses it to decide whether
        /// the children get a closing notification.
        /// </summary>
        private bool _isProjectOpen;

        /// <summary>
        /// Created in RegisterFactories. It produces the settings object and applies loaded values
        /// to it in InitializeData.
        /// </summary>
        private ProjectSettingPropertyFactory projectSettingPropertyFactory;

        /// <summary>
        /// The order of the constructor matters. The script service is registered first because
        /// RegisterServices and RegisterFactories resolve it. _applicationLimit is resolved only
        /// after RegisterServices could register it. InitializeTargetService needs the factories
        /// that InitializeDependencies creates. InitializeApplicationLimit runs last.
        /// </summary>
        public ProjectService(IScriptAccessService scriptService, Interface.Services.ICompatibilityService compatibilityService)
        {
            // Both arguments are checked before anything is registered, so a null argument leaves
            // the locator untouched.
            if (scriptService == null || compatibilityService == null)
            {
                throw new ArgumentNullException();
            }

            _compatibilityService = compatibilityService;

            // Registered before InitializeDependencies because factories, connectors and the
            // multi-language manager resolve IScriptAccessService from the locator.
            DomainServiceLocator.Default.RegisterInstance(scriptService);
            DomainServiceLocator.Default.RegisterInstance<IHiddenFeatureService>(new HiddenFeatureService());

            InitializeDependencies();
            // Read back from the locator rather than from RegisterServices directly; the entry
            // exists only when the limit resource text was non-empty.
            _applicationLimit = DomainServiceLocator.Default.Resolve<IApplicationLimits>();
            InitializeTargetService();

            InitializeApplicationLimit();
        }

        /// <summary>
        /// Registers the per-area limit types (security, alarm, data logging, driver, language,
        /// recipe, variable, screen, target) only when Resolve returns an IApplicationLimits
        /// instance; otherwise it returns and none of them is registered.
        /// </summary>
        private void InitializeApplicationLimit()
        {
            DomainServiceLocator serviceLocator = DomainServiceLocator.Default;
            if (serviceLocator.Resolve<IApplicationLimits>() == null)
            {
                return;
            }

            serviceLocator.RegisterType<ApplicationLimitMessageService, ApplicationLimitMessageService>();
            serviceLocator.RegisterType<
                Interface.Services.UserManagement.ApplicationLimit.ISecurityApplicationLimit, Bellero.DomainLayer.Services.UserManagement.ApplicationLimit.SecurityApplicationLimit>();
            serviceLocator.RegisterType<
                IAlarmApplicationLimit, Bellero.DomainLayer.Services.Alarm.ApplicationLimit.AlarmApplicationLimit>();
            serviceLocator.RegisterType<
                IDataLoggingApplicationLimit, Bellero.DomainLayer.Services.DataLogging.ApplicationLimit.DataLoggingApplicationLimit>();
            serviceLocator.RegisterType<
                IDriverApplicationLimit, Bellero.DomainLayer.Services.Device.DriverApplicationLimit>();
            serviceLocator.RegisterType<
                ILanguageApplicationLimit, Bellero.DomainLayer.Services.Language.ApplicationLimit.LanguageApplicationLimit>();
            serviceLocator.RegisterType<
                Bellero.DomainLayer.Services.Recipe.ApplicationLimit.IRecipeApplicationLimit, Recipe.ApplicationLimit.RecipeApplicationLimit>();
            serviceLocator.RegisterType<
                IVariableApplicationLimit, Bellero.DomainLayer.Services.Variable.VariableApplicationLimit>();
            serviceLocator.RegisterType<
                IScreenApplicationLimit, Bellero.DomainLayer.Services.ScreenDesign.ScreenApplicationLimit>();
            serviceLocator.RegisterType<
                ITargetApplicationLimit, Bellero.DomainLayer.Services.Target.TargetApplicationLimit>();
        }

        /// <summary>
        /// Throws InvalidOperationException when the base AppEnvironmentService is null. Members
        /// that go through this property, such as Generate, CleanPackageService, GetProjectData and
        /// InitPackageService, therefore fail at once, while Load, Close and the save path test
        /// AppEnvironmentService directly.
        /// </summary>
        public IApplicationEnvService ApplicationEnvService
        {
            get
            {
                return this.AppEnvironmentService ?? throw new InvalidOperationException("ApplicationEnvService");
            }
        }

        public IDriverService DriverService => this._driverService;

        public IFactoryAggregator FactoryAggregator => this._factoryAggregator;

        /// <summary>
        /// Created on first access around the current TargetService and reused afterwards until
        /// Dispose clears it.
        /// </summary>
        public IGraphicalTargetService GraphicalTargetService
        {
            get
            {
                if (this._graphicalTargetService == null)
                {
                    this._graphicalTargetService = new GraphicalTargetService(this.TargetService);
                }

                return this._graphicalTargetService;
            }
        }

        /// <summary>
        /// Assigned in RegisterServices, which passes this service into the package service's
        /// constructor.
        /// </summary>
        public IPackageService PackageService { get; private set; }

        public IProjectModel ProjectModel { get; private set; }

        /// <summary>
        /// Created lazily and wired to mark the project dirty. Close unsubscribes, disposes and
        /// nulls it, so the next access after Close builds a fresh settings object.
        /// </summary>
        public IProjectSettings ProjectSettings
        {
            get { return this._projectSettings ?? (this._projectSettings = this.CreateProjectSettings()); }
        }

        public ITargetService TargetService => this._targetService;

        public IVariableTypeService VariableTypeService => this._variableTypeService;

        /// <summary>
        /// Tells the base class which kind of service this is.
        /// </summary>
        internal override ServiceType ServiceType => ServiceType.ProjectService;

        /// <summary>
        /// Drops null items and function-block, client-socket and screen-detail items. ToList takes
        /// a new snapshot on each access. Generate uses it to decide whether errors block output.
        /// </summary>
        private IEnumerable<IFeedbackItem> FeedbackItemsExceptScreen => this._targetService.FeedbackItems.Where(item => item != null && (item.ItemType != FeedbackItemType.FunctionBlockEntry && item.ItemType != FeedbackItemType.ClientSocketEntry && item.ItemType != FeedbackItemType.ScreenDetails)).ToList();

        /// <summary>
        /// Clears the flags on the target, driver and variable-type services and on this service.
        /// The screen, converter and other flags that CheckIsDirty reads through TargetService are
        /// cleared only as far as TargetService.ResetIsDirty clears them.
        /// </summary>
        public void ResetIsDirty()
        {
            this.TargetService.ResetIsDirty();
            this._driverService.IsDirty = false;
            this._variableTypeService.IsDirty = false;
            this.IsDirty = false;
        }

        /// <summary>
        /// Subscribes the dirty handler when the settings object is first created; Close removes
        /// the subscription.
        /// </summary>
        private IProjectSettings CreateProjectSettings()
        {
            IProjectSettings projSetting = this.projectSettingPropertyFactory.GetProjectSettings();
            projSetting.PropertyChanged += this.ProjectSettings_PropertyChanged;
            return projSetting;
        }

        /// <summary>
        /// Any property change on the project settings marks the project dirty, whatever the
        /// property.
        /// </summary>
        private void ProjectSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.IsDirty = true;
        }

        /// <summary>
        /// Saves the project and screens, then validates screens, the target and the driver. The
        /// dirty state is captured first because SaveToCurrentProjectCachePath clears IsDirty;
        /// restoring it at the end keeps a validation build from making an unsaved project look
        /// saved.
        /// </summary>
        public void BuildValidate(string outputPath)
        {
            var tempIsDirty = this.CheckIsDirty();
            this.SaveToCurrentProjectCachePath();
            // Screens are written to outputPath before BuildValidate runs, so screen validation
            // sees the saved output.
            this.TargetService.ScreenService.Save(outputPath);
            this.TargetService?.ScreenService?.BuildValidate();
            ((IServiceBase)this.TargetService)?.Validate();
            ((IServiceBase)this._driverService)?.Validate();
            this.IsDirty = tempIsDirty;
        }

        /// <summary>
        /// Returns true if any listed flag is set: this service, the target service, its screen,
        /// converter, data-logging, language, alarm, recipe, variable and user-management services,
        /// the variable-type service and the driver service. The variable, driver and
        /// user-management flags are read through the IServiceBase cast.
        /// </summary>
        public bool CheckIsDirty()
        {
            if (this.TargetService.ScreenService.IsDirty
                || this.TargetService.ConverterService.IsDirty
                || this.TargetService.DataLoggingService.IsDirty
                || this.TargetService.LanguageService.IsDirty
                || this.TargetService.AlarmService.IsDirty
                || this.TargetService.RecipeService.IsDirty
                || (this.TargetService).IsDirty
                || this.VariableTypeService.IsDirty
                || ((IServiceBase)
                    this.TargetService.VariableService).IsDirty
                || ((IServiceBase)
                    this._driverService).IsDirty
                || ((IServiceBase)
                    this.TargetService.UserManagementService).IsDirty
                || this.IsDirty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Children are notified only when a project is open, in the same order Load uses:
        /// resource, driver, variable type, target. Package cleanup, settings release and the flag
        /// resets run even when no project is open.
        /// </summary>
        public void Close()
        {
            if (this._isProjectOpen)
            {
                // Clears the user-defined limits before the children close.
                this._applicationLimit.UpdateLimit(null);
                this._resourceService.OnClosingProject();
                this._driverService.OnClosingProject();
                this._variableTypeService.OnClosingProject();
                this._targetService.OnClosingProject();
                if (this.AppEnvironmentService != null)
                {
                    this.AppEnvironmentService.ProjectState = ProjectStates.Closed;
                }
            }

            // Goes through ApplicationEnvService, so Close throws InvalidOperationException when
            // the environment service is missing.
            this.CleanPackageService();

            if (this._projectSettings != null)
            {
                this._projectSettings.PropertyChanged -= this.ProjectSettings_PropertyChanged;
                this._projectSettings.Dispose();
                this._projectSettings = null;
            }

            this._isProjectOpen = false;
            this.IsDirty = false;
        }

        /// <summary>
        /// Writes the runtime output under outputPath and publishes progress at 10, 20, 40, 60, a
        /// scaled 60 to 80 during target generation, 80 and 100.
        /// </summary>
        public void Generate(string outputPath, bool isIncremental)
        {
            // A null or empty path is rejected before any directory work.
            if (string.IsNullOrEmpty(outputPath))
            {
                throw new ArgumentNullException("Invalid outputpath");
            }

            // The progress title defaults to simulation and switches to download preparation only
            // when outputPath equals the current transfer path exactly (ordinal, case-sensitive).
            string progressBarTitle = "MSG_SIMULATING";
            if (!string.IsNullOrEmpty(outputPath))
            {
                string currentTransferPath =
                    this.ApplicationEnvService.CurrentTransferPath;
                if (!string.IsNullOrEmpty(currentTransferPath)
                    && outputPath.Equals(currentTransferPath))
                {
                    progressBarTitle = "PREPARE_DOWNLOAD";
                }
            }

            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(10, "MSG_GENERATE_PROJECTINFO", progressBarTitle)));
            // For an output path ending in "Simulation" (any case), the old data folder is removed
            // with its contents so stale files from an earlier run do not remain.
            if (outputPath.EndsWith("Simulation", StringComparison.OrdinalIgnoreCase))
            {
                // On Simulation Mode delete old data contents
                var dataPath = Path.Combine(outputPath, "data");
                if (Directory.Exists(dataPath))
                {
                    Directory.Delete(dataPath, true);
                }
            }

            // The SharedBT folder is made to exist under the output, transfer and simulation paths
            // alike. Path.Combine throws if the transfer or simulation path is null.
            var sharedBTOutputPath = Path.Combine(outputPath, "data\\SharedBT");
            if (!Directory.Exists(sharedBTOutputPath))
            {
                Directory.CreateDirectory(sharedBTOutputPath);
            }

            var transferPath = this.ApplicationEnvService.CurrentTransferPath;
            var sharedBTTransferPath = Path.Combine(transferPath, "data\\SharedBT");
            if (!Directory.Exists(sharedBTTransferPath))
            {
                Directory.CreateDirectory(sharedBTTransferPath);
            }

            var simulationPath = this.ApplicationEnvService.CurrentSimulationPath;
            var sharedBTSimulationPath = Path.Combine(simulationPath, "data\\SharedBT");
            if (!Directory.Exists(sharedBTSimulationPath))
            {
                Directory.CreateDirectory(sharedBTSimulationPath);
            }

            // From here on outputPath names the application subfolder, so the resource, target and
            // driver generators all write inside it.
            outputPath = Path.Combine(outputPath, "application");
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }

            // Errors in the feedback, screen items excluded, skip the project target and project
            // information files. Resource, target and driver generation still run and receive
            // hasError.
            bool hasError = this.CheckForErrors(this.FeedbackItemsExceptScreen);
            if (!hasError)
            {
                this.GenerateProjectTarget(outputPath);
            }

            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(20, "MSG_GENERATE_PROJECTINFO", progressBarTitle)));
            if (!hasError)
            {
                this.GenerateProjectInformation(outputPath);
            }

            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(40, "MSG_GENERATE_RESOURCES", progressBarTitle)));
            // Runs even when hasError is true; the service gets the flag along with the
            // incremental setting.
            this._resourceService.Generate(outputPath, isIncremental, hasError);

            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(60, "MSG_GENERATE_TARGETS", progressBarTitle)));
            (this.TargetService).Generate(
                                       outputPath, 
                                       isIncremental, 
                                       hasError,
                                       (progress, msg, msgarg) =>
                                       {
                                           // Clamps the reported progress to 1..100 before
                                           // scaling.
                                           if (progress < 1)
                                           {
                                               progress = 1;
                                           }
                                           else if (100 < progress)
                                           {
                                               progress = 100;
                                           }

                                           // Maps the target's own progress to the 60..80 band;
                                           // the integer cast truncates. Example: 50 gives 0.2 ×
                                           // 50 = 10, published as 70; 100 gives 80; 1 gives 0.2,
                                           // truncated to 0, published as 60.
                                           int newProgress = (int)(((20 / (double)100) * progress));
                                           EventPublisher?.Publish<SimulateProgressUpdateEvent>(
                                               new SimulateProgressUpdateEvent(
                                                   new ProgressBarInfo(newProgress + 60, msg, progressBarTitle, msgarg)));
                                       });

            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(80, "MSG_GENERATE_DRIVERINFO", progressBarTitle)));
            // Receives the application subfolder path, not the original outputPath.
            this.DriverService.Generate(outputPath, isIncremental, hasError);

            // Reuses the driver message key for the final 100% step.
            this.EventPublisher?.Publish(new SimulateProgressUpdateEvent(new ProgressBarInfo(100, "MSG_GENERATE_DRIVERINFO", progressBarTitle)));
        }

        /// <summary>
        /// Applies a dictionary from Load. A null dictionary is ignored. Otherwise the model comes
        /// first, then settings, presentation managers and target, then the optional post-load
        /// conversion; the conversion flag is cleared unless an earlier step throws.
        /// </summary>
        public void InitializeData(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return;
            }
            this.ProjectModel.InitializeData(data);
            this.projectSettingPropertyFactory.SetValue(data, this.ProjectSettings);

            // Applied only when the entry is an IList<object>. The same list goes to the
            // multi-language, theme and color-set managers. Saving writes the entries as color
            // set, theme, multi-language.
            if (data.ContainsKey("Presentation") && data["Presentation"] is IList<object> presentationStyleData)
            {
                this.TargetService.MultiLanguageManager.InitializeData(presentationStyleData);
                this.TargetService.ThemeManager.InitializeData(presentationStyleData);
                this.TargetService.ColorSetManager.InitializeData(presentationStyleData);
            }

            if (data.ContainsKey("Target"))
            {
                // The entry is cast with as, so a value that is not an IList<object> reaches the
                // target service as null.
                this._targetService.InitializeData(data["Target"] as IList<object>);
            }

            // The conversion uses the model's VersionModified after InitializeData has filled the
            // model.
            if (this._compatibilityService.DoConvert == true)
            {
                this._compatibilityService.ProjectVersion = this.ProjectModel.VersionModified;
                this._compatibilityService.ConvertAfterload();
            }

            // Cleared whether or not a conversion ran, so a later InitializeData call does not
            // convert again.
            this._compatibilityService.DoConvert = false;
        }

        /// <summary>
        /// Any exception in the load sequence is caught: the project state becomes OpenFailed, null
        /// is returned, and _isProjectOpen is not set by this call.
        /// </summary>
        public IDictionary<string, object> Load(string path)
        {
            try
            {
                // Creates the cache folder and unpacks or creates the project package before
                // anything reads the project data file.
                this.InitPackageService();
                if (this._compatibilityService.DoConvert == true)
                {
                    // This pre-load conversion reads VersionModified from the ProjectModel as it
                    // stands before InitializeData runs.
                    this._compatibilityService.ProjectVersion = this.ProjectModel.VersionModified;
                    this._compatibilityService.Convert();
                }

                if (this.AppEnvironmentService != null)
                {
                    this.AppEnvironmentService.ProjectState = ProjectStates.Loading;
                }

                // User-defined limits come first. The children then follow in the fixed order
                // resource, driver, variable type, target, the same order used by Close and
                // SaveToCurrentProjectCachePath.
                this._applicationLimit.LoadUserDefinedSettings(path);
                this._resourceService.OnProjectCreating(path);
                this._driverService.OnProjectCreating(path);
                this._variableTypeService.OnProjectCreating(path);
                this._targetService.OnProjectCreating(path);
                this._isProjectOpen = true;

                this.IsDirty = false;

                // Returns the dictionary that SaveToCurrentProjectCachePath writes, with the
                // Presentation, Target and ProjectSettings keys that InitializeData reads.
                return this.GetProjectData();
            }
            catch (Exception)
            {
                if (this.AppEnvironmentService != null)
                {
                    this.AppEnvironmentService.ProjectState = ProjectStates.OpenFailed;
                }

                return null;
            }
        }

        /// <summary>
        /// Notifies the resource, variable-type and target services, in that order; the driver
        /// service gets no rebuild call here.
        /// </summary>
        public void RebuildProject()
        {
            this._resourceService.OnRebuildingAllProject();
            this._variableTypeService.OnRebuildingAllProject();
            this._targetService.OnRebuildingAllProject();
        }

        /// <summary>
        /// Writes the project data and the limit file to the cache path and clears IsDirty. When
        /// isSaveAs is true the package is not packed here; SaveAs packs it.
        /// </summary>
        public void Save(string path, bool isSaveAs = false)
        {
            this.SaveToCurrentProjectCachePath();
            this.SaveCurrentLimit();
            if (isSaveAs == false)
            {
                this.PackageService.Pack();
            }

            this.IsDirty = false;
        }

        /// <summary>
        /// Packs only; it writes no project data to the cache path.
        /// </summary>
        public void SaveAs()
        {
            this.PackageService.Pack();
        }

        /// <summary>
        /// Disposes each child and sets the field to null, so a second call skips them.
        /// ProjectModel is released without being disposed, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ProjectModel = null;

                if (this._targetService != null)
                {
                    this._targetService.Dispose();
                    this._targetService = null;
                }

                if (this._driverService != null)
                {
                    this._driverService.Dispose();
                    this._driverService = null;
                }

                if (this._variableTypeService != null)
                {
                    this._variableTypeService.Dispose();
                    this._variableTypeService = null;
                }

                if (this._resourceService != null)
                {
                    this._resourceService.Dispose();
                    this._resourceService = null;
                }

                if (this.PackageService != null)
                {
                    this.PackageService.Dispose();
                    this.PackageService = null;
                }

                if (this._graphicalTargetService != null)
                {
                    this._graphicalTargetService.Dispose();
                    this._graphicalTargetService = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns FullScreen when the target has no WindowSettings collection. A BootingMode of 0
        /// gives WindowMode and any other value gives FullScreen. The stored value must be a boxed
        /// int for the cast to succeed.
        /// </summary>
        private static string BootMode(ITarget target)
        {
            var screenProp =
                target.Properties["WindowSettings"] as
                    IPropertyCollectionValue;
            if (screenProp == null)
            {
                return "FullScreen";
            }

            int mode = (int)screenProp["BootingMode"];
            if (mode == 0)
            {
                return "WindowMode";
            }

            return "FullScreen";
        }

        /// <summary>
        /// Reads the BuildVersion app setting, which is null when the key is absent.
        /// </summary>
        private static string BelleroVersion()
        {
            return ConfigurationManager.AppSettings["BuildVersion"];
        }

        /// <summary>
        /// Any value that is not a bool, null included, gives "False". Otherwise the result is
        /// "True" or "False", spelled as bool.ToString spells them.
        /// </summary>
        private static string Connect(ITarget target)
        {
            object propVal = target.Properties["Transfer;Connect"];
            if (!(propVal is bool))
            {
                return "False"; // default value
            }

            bool enable = (bool)propVal;
            if (!enable)
            {
                return "False";
            }

            return "True";
        }

        /// <summary>
        /// Returns Center when the WindowSettings collection is missing or the boot mode is full
        /// screen. In window mode 0..3 map to Center, LeftTop, PreviousPosition and Custom, and any
        /// other number falls back to Center. Example: window mode with value 3 gives Custom, which
        /// is the only case where PosX and PosY return coordinates.
        /// </summary>
        private static string DisplayPosition(ITarget target)
        {
            var screenProp = target.Properties["WindowSettings"] as IPropertyCollectionValue;
            if (screenProp == null || BootMode(target) == "FullScreen")
            {
                return "Center";
            }

            switch ((int)screenProp["DisplayPosition"])
            {
                case 0:
                    return "Center";
                case 1:
                    return "LeftTop";
                case 2:
                    return "PreviousPosition";
                case 3:
                    return "Custom";
            }

            return "Center";
        }

        /// <summary>
        /// Full screen, or a missing WindowSettings collection, uses the device's vertical
        /// resolution formatted with the invariant culture. Window mode returns the stored
        /// WindowHeight through its own ToString.
        /// </summary>
        private static string Height(ITarget target)
        {
            var screenProp =
                target.Properties["WindowSettings"] as
                    IPropertyCollectionValue;
            if (screenProp == null || BootMode(target) == "FullScreen")
            {
                return target.TargetDeviceInfo.Resolution.ResolutionY.ToString(CultureInfo.InvariantCulture); // default value
            }

            return screenProp["WindowHeight"].ToString();
        }

        /// <summary>
        /// Returns an empty string unless the position is Custom. Example: window mode with
        /// DisplayPosition 1 gives LeftTop, so XPos is written empty.
        /// </summary>
        private static string PosX(ITarget target)
        {
            var screenProp =
                target.Properties["WindowSettings"] as
                    IPropertyCollectionValue;
            if (screenProp == null)
            {
                return string.Empty;
            }

            if (DisplayPosition(target) != "Custom")
            {
                return string.Empty;
            }

            return screenProp["Xposition"].ToString();
        }

        /// <summary>
        /// Same rules as PosX, reading Yposition.
        /// </summary>
        private static string PosY(ITarget target)
        {
            var screenProp =
                target.Properties["WindowSettings"] as
                    IPropertyCollectionValue;
            if (screenProp == null)
            {
                return string.Empty;
            }

            if (DisplayPosition(target) != "Custom")
            {
                return string.Empty;
            }

            return screenProp["Yposition"].ToString();
        }

        private static string ProductVersion()
        {
            var belleRoVer = ConfigurationManager.AppSettings["BuildVersion"];
            if (string.IsNullOrEmpty(belleRoVer))
            {
                return string.Empty;
            }

            var ver = string.Join(".", belleRoVer.Split('.').Take(3));
            return ver;
        }

        /// <summary>
        /// Same rules as Height, using the horizontal resolution and WindowWidth.
        /// </summary>
        private static string Width(ITarget target)
        {
            var screenProp =
                target.Properties["WindowSettings"] as
                    IPropertyCollectionValue;
            if (screenProp == null || BootMode(target) == "FullScreen")
            {
                return target.TargetDeviceInfo.Resolution.ResolutionX.ToString(CultureInfo.InvariantCulture); // default value
            }

            return screenProp["WindowWidth"].ToString();
        }

        /// <summary>
        /// Only items whose identifier level is Error count; null items and items without an
        /// identifier are passed over.
        /// </summary>
        private bool CheckForErrors(IEnumerable<IFeedbackItem> feedbackitems)
        {
            return feedbackitems.Any(x => x?.Identifier?.Level == ErrorLevels.Error);
        }

        /// <summary>
        /// Closes the unpack side of the package service, then empties the top-level project cache.
        /// Deletion errors are written to the console so that Close still completes.
        /// </summary>
        private void CleanPackageService()
        {
            ((IUnpackService)this.PackageService)?.Close();

            var topLevelProjectCachePath = this.ApplicationEnvService.GetTopLevelProjectCachePath();
            if (!string.IsNullOrEmpty(topLevelProjectCachePath)
                && Directory.Exists(topLevelProjectCachePath))
            {
                try
                {
                    this.DeleteTempfiles(new DirectoryInfo(topLevelProjectCachePath), false);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Depth-first: subfolders are handled before the folder itself, and the top call passes
        /// false so the root folder is kept. A folder named Resource keeps its files, and folders
        /// named Resource or ProjectFiles are not removed. Names are compared case-sensitively.
        /// Example: for cache/Resource/img/a.png, img loses a.png and is removed, while Resource
        /// keeps its own files and stays; ProjectFiles loses its files but stays.
        /// </summary>
        private void DeleteTempfiles(DirectoryInfo baseDir, bool deleteTopLevelFolder)
        {
            foreach (DirectoryInfo subDirInfo in baseDir.GetDirectories())
            {
                DeleteTempfiles(subDirInfo, true);
            }

            if (baseDir.Name != "Resource")
            {
                FileInfo[] fileInfos = baseDir.GetFiles();
                foreach (FileInfo file in fileInfos)
                {
                    file.Delete();
                }
            }

            if (baseDir.Name != "Resource" && baseDir.Name != "ProjectFiles" && deleteTopLevelFolder)
            {
                baseDir.Delete(true);
            }
        }

        private void GenerateProjectInformation(string outputDirectory)
        {
            // The GUID and modified time fill the two template placeholders. A null
            // ModifiedDateTime leaves BuildDate empty, because string.Format writes null arguments
            // as empty text.
            string projectinfo =
                string.Format(
                              CultureInfo.InvariantCulture, 
                              ProjectInformationTemplate.ToString(), 
                              this.ProjectModel.Guid.ToString(), 
                              this.ProjectModel.ModifiedDateTime?.Local);
            var path = Path.Combine(outputDirectory, "project.xml");
            // Overwrites any existing project.xml in the application folder.
            File.WriteAllText(path, projectinfo);
        }

        /// <summary>
        /// Collects target, connection, window and language values through the builder's chained
        /// setters, then writes the simulation file and, with false, the platform file into the
        /// same folder.
        /// </summary>
        private void GenerateProjectTarget(string outputDirectory)
        {
            ITarget target = this.TargetService.Target;
            var info = target.TargetDeviceInfo;
            var generator = new ProjectTargetGenerator();
            generator
                .SetProjectName(this.ProjectModel.Name)
                .SetTargetInfo(target.Name, info.SeriesName, info.Model)
                .SetConnect(Connect(target))
                .SetScreenInfo(
                    BootMode(target), PosX(target), PosY(target), Width(target), Height(target), DisplayPosition(target))
                .SetLanguage(ResourceHelper.GetApplicationLanguage())
                .Generate(outputDirectory)
                .Generate(outputDirectory, false);
        }

        /// <summary>
        /// A missing project data file yields a dictionary holding only VersionCreated, built from
        /// the BuildVersion setting; if that setting is missing or not a valid version, the Version
        /// constructor throws, which Load turns into OpenFailed. An empty file yields null, which
        /// InitializeData ignores, and JSON that is not a dictionary also yields null through the
        /// as cast.
        /// </summary>
        private IDictionary<string, object> GetProjectData()
        {
            if (!File.Exists(this.ApplicationEnvService.ProjectDataFile))
            {
                // if project.data was lost, just return a dummy 
                return new Dictionary<string, object>
                {
                    ["VersionCreated"] = new Version(ConfigurationManager.AppSettings["BuildVersion"]).ToString()
                };
            }

            string fileContents;
            using (var streamReader = File.OpenText(this.ApplicationEnvService.ProjectDataFile))
            {
                fileContents = streamReader.ReadToEnd();
            }

            if (string.IsNullOrEmpty(fileContents))
            {
                return null;
            }

            return JsonHelper.Deserialize(fileContents) as IDictionary<string, object>;
        }

        /// <summary>
        /// The order matters. Services come first because BrushFactory resolves the color-set
        /// manager. Factories follow because the connector dependencies use _propFactory and the
        /// registered property and user-management factories. The connectors resolve those
        /// factories, and code generators come last.
        /// </summary>
        private void InitializeDependencies()
        {
            DomainServiceLocator serviceLocator = DomainServiceLocator.Default;
            this.RegisterServices(serviceLocator);
            this.RegisterFactories(serviceLocator);
            this.RegisterDbConnectorDependencies(serviceLocator);
            this.RegisterDbConnectors(serviceLocator);
            this.RegisterCodeGens(serviceLocator);
        }

        /// <summary>
        /// Creates the target service and fills in what RegisterFactories could not. The
        /// graphic-object factory and the property factory were built while _targetService was
        /// still null, so they get the target and binding services here. ProjectModel reads its
        /// brand through ApplicationEnvService, which throws when the environment service is
        /// absent.
        /// </summary>
        private void InitializeTargetService()
        {
            DomainServiceLocator serviceLocator = DomainServiceLocator.Default;

            this._targetService = this.AddService(ServiceType.TargetService) as TargetService;
            // Only the concrete GraphicObjectModelFactory can take the target service; other
            // implementations are left as they are.
            if (this._factoryAggregator.GraphicObjectModelFactory as GraphicObjectModelFactory != null)
            {
                ((GraphicObjectModelFactory)
                    this._factoryAggregator.GraphicObjectModelFactory).SetTargetService(
                                                                             this._targetService);
            }

            this.ProjectModel = new ProjectModel(
                DomainServiceLocator.Default.Resolve<IScriptAccessService>(), 
                DomainServiceLocator.Default.Resolve<IEventPublisher>(), 
                this.ApplicationEnvService.Brand);
            this._driverService = this.AddService(ServiceType.DriverService) as DriverService;
            this._variableTypeService = this.AddService(ServiceType.VariableTypeService) as VariableTypeService;
            DomainServiceLocator.Default.RegisterType<IDriverServiceModelHandler, DriverServiceModelHandler>();
            serviceLocator.RegisterInstance<IVariableImport>(
                new VariableImport(new DataProviderFactory()));
            // The target's sub-services are initialized before the binding service is read from
            // it.
            this._targetService?.InitializeServices();

            var bindingService = this._targetService?.BindingService;
            if (this._factoryAggregator.PropertyFactory as PropertyFactory != null)
            {
                ((PropertyFactory)this._factoryAggregator.PropertyFactory).SetBindingService(bindingService);
            }

            // Built after the target's services are initialized, then registered so that other
            // services can resolve IResourceService.
            this._resourceService = new ResourceService(
                new ResourceStoreFactory(
                    this.EventHandler, 
                    this.AppEnvironmentService, 
                    serviceLocator.Resolve<IServiceFileHelper>(),
                    serviceLocator.Resolve<ILanguageService>()));
            serviceLocator.RegisterInstance<IResourceService>(this._resourceService);
        }

        /// <summary>
        /// Ensures the cache folder exists. When the project path or file name is blank it stops
        /// there; otherwise it unpacks an existing package or creates a new one, opening it
        /// read-only when the project file is read-only.
        /// </summary>
        private void InitPackageService()
        {
            // Make a temp folder for *.btp files
            string projCache = this.ApplicationEnvService.CurrentProjectCachePath;
            if (!string.IsNullOrEmpty(projCache) && !Directory.Exists(projCache))
            {
                Directory.CreateDirectory(projCache);
            }

            if (string.IsNullOrWhiteSpace(this.ApplicationEnvService.CurrentProjectPath) ||
                string.IsNullOrWhiteSpace(this.ApplicationEnvService.CurrentProjectFileName))
            {
                return;
            }

            // Unpack or create *.btp
            ((IUnpackService)
                this.PackageService).UnpackOrCreateProjectFile(
                                         ProjectPathValidationHelper.IsProjectFileReadOnly(
                                             this.ApplicationEnvService.CurrentProjectFullFilePath, false));
        }

        /// <summary>
        /// Registered as a type, so the locator constructs the data-logging generator on request.
        /// </summary>
        private void RegisterCodeGens(DomainServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<IDataLoggingCodeGenerator, DataLoggingCodeGenerator>();
        }

        /// <summary>
        /// Order matters: each factory instance resolves the property factory registered just
        /// before it, and the user-management factory resolves the property factory that
        /// RegisterFactories registered. Entries added with RegisterInstance are single shared
        /// objects; the RegisterType entries are built by the locator.
        /// </summary>
        private void RegisterDbConnectorDependencies(IDomainServiceLocator serviceLocator)
        {
            serviceLocator.RegisterInstance<IVariablePropertyFactory>(
                new VariablePropertyFactory(this._propFactory));
            serviceLocator.RegisterInstance<IConverterPropertyFactory>(
                new ConverterDataPropertyFactory(this._propFactory));
            serviceLocator.RegisterInstance<IVariableFactory>(
                new VariableFactory(
                    serviceLocator.Resolve<IVariablePropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>(),
                    serviceLocator.Resolve<IPropertyFactory>()));
            serviceLocator.RegisterInstance<IRecipePropertyFactory>(
                new RecipePropertyFactory(this._propFactory));
            serviceLocator.RegisterInstance<IRecipeFactory>(
                new RecipeFactory(
                    serviceLocator.Resolve<IRecipePropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>(),
                    serviceLocator.Resolve<IPropertyFactory>()));
            serviceLocator.RegisterInstance<IAlarmPropertyFactory>(new AlarmPropertyFactory(this._propFactory));
            serviceLocator.RegisterInstance<IAlarmFactory>(new AlarmFactory());
            serviceLocator.RegisterType<ILoggingPropertyFactory, LoggingPropertyFactory>();
            serviceLocator.RegisterInstance<ILoggingFactory>(
                new LoggingFactory(
                    serviceLocator.Resolve<ILoggingPropertyFactory>(),
                    serviceLocator.Resolve<IPropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>()));
            serviceLocator.RegisterType<ITargetPropertyFactory, Target.TargetPropertyFactory>();
            serviceLocator.RegisterType<ITargetFactory, TargetFactory>();
            serviceLocator.RegisterType<IDevicePropertyFactory, DevicePropertyFactory>();
            serviceLocator.RegisterType<IDeviceFactory, DeviceFactory>();
            serviceLocator.RegisterInstance<IConverterDataFactory>(
                new ConverterDataFactory(
                    serviceLocator.Resolve<IConverterPropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>()));
            serviceLocator.RegisterInstance<IVariableTypePropertyFactory>(
                new VariableTypePropertyFactory());
            serviceLocator.RegisterInstance<IVariableTypeFactory>(
                new VariableTypeFactory(
                    serviceLocator.Resolve<IVariableTypePropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>(),
                    serviceLocator.Resolve<IPropertyFactory>()));
            serviceLocator.RegisterInstance<IUserManagementFactory>(new UserManagementFactory(
                    serviceLocator.Resolve<IUserManagementPropertyFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>()));
        }

        /// <summary>
        /// One SQLite connector instance is shared by the variable-type, variable, user-management
        /// and recipe connectors. The factories they resolve must already be registered by
        /// RegisterDbConnectorDependencies.
        /// </summary>
        private void RegisterDbConnectors(IDomainServiceLocator serviceLocator)
        {
            serviceLocator.RegisterInstance<IDbConnector>(
                new SQLiteConnector());
            serviceLocator.RegisterInstance<IVariableTypeDbConnector>(
                new VariableTypeDbConnector(
                    serviceLocator.Resolve<IDbConnector>(),
                    serviceLocator.Resolve<IVariableTypeFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>()));
            serviceLocator.RegisterInstance<IVariableDbConnector>(
                new VariableDbConnector(
                    serviceLocator.Resolve<IDbConnector>(),
                    serviceLocator.Resolve<IVariableFactory>(),
                    serviceLocator.Resolve<IVariableTypeFactory>(),
                    serviceLocator.Resolve<IScriptAccessService>(),
                    serviceLocator.Resolve<IEventPublisher>()));
            serviceLocator.RegisterInstance<IAlarmDbConnector>(
                new AlarmDbConnector());
            serviceLocator.RegisterInstance<ILanguageTableDataAccessor>(
                new LanguageDbConnector());
            serviceLocator.RegisterType<IDriverDbConnector, DriverDbConnector>();
            serviceLocator.RegisterInstance<IConverterDataConnector>(
                new ConverterDataConnector(
                    serviceLocator.Resolve<IConverterDataFactory>(),
                    serviceLocator.Resolve<IEventPublisher>()));
            serviceLocator.RegisterInstance<IUserManagementDbConnector>(
                new UserManagementDbConnector(
                    serviceLocator.Resolve<IDbConnector>(),
                    serviceLocator.Resolve<IUserManagementFactory>()));
            serviceLocator.RegisterInstance<IRecipeDbConnector>(
                new RecipeDbConnector(
                    serviceLocator.Resolve<IDbConnector>(),
                    serviceLocator.Resolve<IRecipeFactory>()));
            serviceLocator.RegisterType<ILoggingDataConnector, LoggingDataConnector>();
            serviceLocator.RegisterInstance<IRuntimeImportExport>(
                new RuntimeImportExport(
                    new RuntimeFileContentFactory(),
                    new RuntimeCodecService(),
                    serviceLocator.Resolve<IUserManagementDbConnector>(),
                    serviceLocator.Resolve<IUserManagementFactory>()));
        }

        /// <summary>
        /// Runs before the target service exists, so bindingService is null here and the
        /// graphic-object factory gets a null target service; InitializeTargetService supplies both
        /// later. The brush factory depends on the color-set manager that RegisterServices
        /// registers.
        /// </summary>
        private void RegisterFactories(IDomainServiceLocator serviceLocator)
        {
            var scriptService = serviceLocator.Resolve<IScriptAccessService>();
            var bindingService = this._targetService?.BindingService;
            var conditionalPropInfoFactory = new ConditionalPropertyInfoFactory();
            this._propFactory = new PropertyFactory(scriptService, bindingService, conditionalPropInfoFactory);

            serviceLocator.RegisterInstance<IUserManagementPropertyFactory>(
                                                                                new UserManagementPropertyFactory(
                                                                                    this._propFactory));

            // Registered after the user-management property factory has been given the same
            // instance, so all consumers share one property factory.
            serviceLocator.RegisterInstance<IPropertyFactory>(this._propFactory);
            var fcFactory = new GraphicObjectModelFactory(this._targetService, this._propFactory, this.EventHandler);
            var brushFactory = new BrushFactory(serviceLocator.Resolve<IColorSetManager>());
            this._factoryAggregator = new FactoryAggregator(fcFactory, this._propFactory, brushFactory);
            serviceLocator.RegisterInstance(this._factoryAggregator);
            this.projectSettingPropertyFactory = new ProjectSettingPropertyFactory(this._propFactory);
        }

        /// <summary>
        /// Registers the brand provider, the environment service, the optional limits and token
        /// collection, the package service, the event publisher and the presentation and validation
        /// managers. Later registration steps resolve several of these.
        /// </summary>
        private void RegisterServices(IDomainServiceLocator serviceLocator)
        {
            var provider = new BrandProvider(ConfigurationManager.AppSettings);
            DomainServiceLocator.Default.RegisterInstance<IBrandProvider>(provider);
            var env = new ApplicationEnvService(AppDomain.CurrentDomain.BaseDirectory, new BrandProvider(ConfigurationManager.AppSettings));
            serviceLocator.RegisterInstance<IApplicationEnvService>(env);

            // Limits are registered only when the resource text is non-empty; otherwise the limit
            // registrations in InitializeApplicationLimit are skipped.
            var limit = serviceLocator.Resolve<IServiceFileHelper>()
                .GetResourceTextFile("ApplicationMaxLimit.json");
            if (!string.IsNullOrEmpty(limit))
            {
                serviceLocator.RegisterInstance<IApplicationLimits>(limit.ToJson<ApplicationLimits>());
            }

            // The token file is read as decrypted content from Configs under the application data
            // path, and the collection is registered only when that content is non-empty.
            var blockTokens = serviceLocator.Resolve<IServiceFileHelper>().ReadDecryptedFileContent(
                Path.Combine(env.ApplicationBelleroDataPath, "Configs", "BlockToken.dat"));
            if (!string.IsNullOrEmpty(blockTokens))
            {
                serviceLocator.RegisterInstance<ISupportedTokenCollection>(new SupportedTokenCollection(blockTokens));
            }

            // The package service receives this project service along with a crypto service and a
            // compatibility package service built on the environment service.
            this.PackageService = new PackageService.PackageService(new PackageService.CryptoService(), this, new CompatibilityPackageService(env, new CodecServiceFactory(new BuildModeService())));
            serviceLocator.RegisterInstance(this.PackageService);
            // The base event publisher is registered here so that factories and connectors can
            // resolve IEventPublisher.
            serviceLocator.RegisterInstance(this.EventPublisher);
            serviceLocator.RegisterInstance<IDesignTimeMetadata>(new DesignTimeMetadata());
            serviceLocator.RegisterInstance<IColorSetManager>(new ColorSetManager());
            serviceLocator.RegisterInstance<ICompoundAccessService>(new CompoundAccessService());
            serviceLocator.RegisterInstance<IThemeManager>(
                new ThemeManager(new ThemeAccessService(), this.EventPublisher));
            IScriptAccessService scriptAccessService = DomainServiceLocator
                .Default.Resolve<IScriptAccessService>();
            serviceLocator.RegisterInstance<IMultiLanguageManager>(
                new MultiLanguageManager(
                    scriptAccessService, 
                    env, 
                    serviceLocator.Resolve<IEventPublisher>()));

            PropertyMarkerContainer propertyMarkerContainer = new PropertyMarkerContainer();
            serviceLocator.RegisterInstance<IPropertyMarkerContainer>(propertyMarkerContainer);

            serviceLocator.RegisterInstance<IPropertyValidationManager>(PropertyValidationManager.GetInstance(scriptAccessService));
            serviceLocator.RegisterInstance<IOnDemandValidation>(new OnDemandValidation(PropertyValidationManager.GetInstance(scriptAccessService)));
        }

        /// <summary>
        /// Writes the user-defined limits to ApplicationLimitSettings.dat in the cache path,
        /// replacing any earlier file. When there are no user limits the file is deleted instead;
        /// File.Delete does nothing if the file is missing.
        /// </summary>
        private void SaveCurrentLimit()
        {
            var limitFile = Path.Combine(this.AppEnvironmentService.CurrentProjectCachePath, "ApplicationLimitSettings.dat");
            if (this._applicationLimit?.UserDefinedLimits != null)
            {
                using (FileStream fs = File.Create(limitFile))
                {
                    var fSecurity = File.GetAccessControl(limitFile);
                    File.SetAccessControl(limitFile, fSecurity);
                    this._applicationLimit.UserDefinedLimits.Serialize(fs);
                }
            }
            else
            {
                File.Delete(limitFile);
            }
        }

        /// <summary>
        /// Every child service is notified first. The data file is written only when a cache path
        /// is set, but IsDirty is cleared either way.
        /// </summary>
        private void SaveToCurrentProjectCachePath()
        {
            this._resourceService.OnSavingProject();
            this._driverService.OnSavingProject();
            this._variableTypeService.OnSavingProject();
            this._targetService.OnSavingProject();

            if (this.AppEnvironmentService.CurrentProjectCachePath != null)
            {
                IDictionary<string, object> data = this.ProjectModel.Save();
                // Set through the indexer, so it replaces any AppVersion value from the model.
                data[@"AppVersion"] = ProductVersion();

                // Project 설정값들 저장
                data.Add(
                         "Presentation", 
                         new List<IDictionary<string, object>>
                             {
                                 this.TargetService.ColorSetManager.GetSaveDictionary(), 
                                 this.TargetService.ThemeManager.GetSaveDictionary(), 
                                 this.TargetService.MultiLanguageManager.GetSaveDictionary()
                             });

                // Stored as a one-element list, the shape InitializeData passes on to the target
                // service.
                data.Add(
                         "Target", new List<IDictionary<string, object>> { this.TargetService.GetSaveDictionary() });
                data.Add("ProjectSettings", this.ProjectSettings.GetSaveDictionary());
                File.WriteAllText(this.AppEnvironmentService.ProjectDataFile, data.Serialize(false));
            }

            this.IsDirty = false;
        }

        /// <summary>
        /// Collects values through chainable setters that return the same instance; Generate also
        /// returns it, so GenerateProjectTarget can write both the simulation and the platform
        /// files from one set of values.
        /// </summary>
        private sealed class ProjectTargetGenerator
        {
            private string _appName;

            private string _bootMode;

            private string _brandName;

            private string _height;

            private string _isEnableConnect;

            private string _locale;

            private string _model;

            private string _position;

            private string _projectName;

            private string _series;

            private string _targetName;

            private string _uri;

            private string _width;

            private string _x;

            private string _y;

            /// <summary>
            /// Vendor name, application name and vendor URL come from the app settings when the
            /// generator is built, not when it writes.
            /// </summary>
            public ProjectTargetGenerator()
            {
                this._brandName = ConfigurationManager.AppSettings["VendorName"];
                this._appName = ConfigurationManager.AppSettings["AppName"];
                this._uri = ConfigurationManager.AppSettings["VendorURL"];
            }

            /// <summary>
            /// Builds one XML document whose root is SimulationConf or PlatformConf and saves it
            /// under a fixed file name in outputDir, replacing an existing file. The project
            /// language attribute is written only in simulation mode.
            /// </summary>
            public ProjectTargetGenerator Generate(string outputDir, bool isSimulate = true)
            {
                var doc = new XmlDocument();
                XmlElement root = doc.CreateElement(isSimulate ? "SimulationConf" : "PlatformConf");

                var brand = doc.CreateElement("Brand");
                brand.SetAttribute("Name", this._brandName);
                root.AppendChild(brand);

                XmlElement application = doc.CreateElement("Application");
                application.SetAttribute("Name", this._appName);
                // The short name depends only on whether the vendor name starts with a particular
                // prefix, compared case-insensitively.
                application.SetAttribute(
                    "ShortName", 
                    this._brandName.StartsWith("Zallanex", StringComparison.OrdinalIgnoreCase) ? 
                    "Operator Terminal Expert" : 
                    "BLUE");
                root.AppendChild(application);

                XmlElement project = doc.CreateElement("Project");
                project.SetAttribute("Name", this._projectName);
                if (isSimulate)
                {
                    project.SetAttribute("Language_Name", this._locale);
                }

                root.AppendChild(project);

                XmlElement target = doc.CreateElement("Target");
                target.SetAttribute("Name", this._targetName);
                target.SetAttribute("Product_Name", this._series);
                target.SetAttribute("Model_Name", this._model);
                target.SetAttribute("Type", "PC");
                target.SetAttribute("Entry_Point", "entrypoint.lua");
                target.SetAttribute("Vendor_Name", this._brandName);
                target.SetAttribute("Vendor_Url", this._uri);
                root.AppendChild(target);

                XmlElement raoi = doc.CreateElement("RAOI");
                // Receives the "True"/"False" string from Connect; the CDSRT element below is
                // always written as disabled.
                raoi.SetAttribute("Enabled", this._isEnableConnect);
                root.AppendChild(raoi);

                XmlElement cdsrt = doc.CreateElement("CDSRT");
                cdsrt.SetAttribute("Enabled", "False");
                root.AppendChild(cdsrt);

                XmlElement splashNode = doc.CreateElement("SplashScreen");
                splashNode.SetAttribute("Image", "SplashScreen.png");
                splashNode.SetAttribute("BgColor", "ffffffff");
                root.AppendChild(splashNode);

                XmlElement mainscreenNode = doc.CreateElement("MainScreen");
                // Position and size values arrive as strings already chosen by the boot-mode
                // rules, so XPos and YPos are empty unless the position is Custom.
                mainscreenNode.SetAttribute("SelectedBootingMode", this._bootMode);
                mainscreenNode.SetAttribute("Width", this._width);
                mainscreenNode.SetAttribute("Height", this._height);
                mainscreenNode.SetAttribute("XPos", this._x);
                mainscreenNode.SetAttribute("YPos", this._y);
                mainscreenNode.SetAttribute("SelectedPosition", this._position);
                mainscreenNode.SetAttribute("Resolution", string.Empty);

                var screens = doc.CreateElement("Screens");
                screens.AppendChild(mainscreenNode);
                root.AppendChild(screens);
                doc.AppendChild(root);

                // The simulation file and the platform file get different fixed names, so both
                // calls can share a folder.
                var path = Path.Combine(outputDir, isSimulate ? "Project1.Target1.simxml" : "Project1.Target1.dat");
                doc.Save(path);

                return this;
            }

            public ProjectTargetGenerator SetConnect(string enable)
            {
                this._isEnableConnect = enable;
                return this;
            }

            public ProjectTargetGenerator SetLanguage(string locale)
            {
                this._locale = locale;
                return this;
            }

            public ProjectTargetGenerator SetProjectName(string name)
            {
                this._projectName = name;
                return this;
            }

            /// <summary>
            /// The order of the arguments matches the call in GenerateProjectTarget: mode, x, y,
            /// width, height, position.
            /// </summary>
            public ProjectTargetGenerator SetScreenInfo(
                string mode, string x, string y, string width, string height, string position)
            {
                this._bootMode = mode;
                this._x = x;
                this._y = y;
                this._width = width;
                this._height = height;
                this._position = position;
                return this;
            }

            /// <summary>
            /// Stores the target name together with the series and model from the device info.
            /// </summary>
            public ProjectTargetGenerator SetTargetInfo(string name, string series, string model)
            {
                this._targetName = name;
                this._series = series;
                this._model = model;
                return this;
            }
        }
    }
}
