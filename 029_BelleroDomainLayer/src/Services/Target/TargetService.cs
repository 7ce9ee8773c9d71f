/*
 * Holds a project's target device model, owns the child project services and passes project
 * creating, saving, closing, rebuilding, validation and generation on to them. The constructor
 * subscribes the event handlers at once, but InitializeServices must run before the lifecycle
 * methods, because it fills _projectHandlerServices and the child fields that
 * GenerateDataLocations dereferences. A target assigned through the Target setter pushes device
 * limits into the child services and routes its property changes to OnTargetPropertyChanged.
 * Rename and id change events swap feedback items in the shared Errors set for clones and
 * republish them. Saving writes Target.dat, Target.Binding.dat and Validations.dat; generation
 * writes level.conf and Project1.DataLocation.dat.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.AccessControl;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using Bellero.DomainLayer.Models.Device;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.Converter;
using Bellero.DomainLayer.Services.CrossReference;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.DomainLayer.Services.DbCalculation;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.DomainLayer.Services.Language;
using Bellero.DomainLayer.Services.Recipe;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.UserManagement;
using Bellero.DomainLayer.Services.Variable;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Target
{
    using System.Globalization;

    /// <summary>
    ///     Service that manages the project device target
    /// </summary>
    /// <seealso cref="CoreServiceBase" />
    /// <seealso cref="System.IDisposable" />
    [CoverageExclude]
    internal sealed class TargetService : CoreServiceBase, ITargetService
    {
        /// <summary>
        ///     Template of the security level configuration file
        /// </summary>
        private static readonly StringBuilder SecurityLevelConfigTemplate = new StringBuilder()
            .AppendLine("[General]")
            .AppendLine("level={0}");

        /// <summary>
        ///     synchronisation object
        /// </summary>
        private readonly object syncObj = new();

        /// <summary>
        ///     Alarm service
        /// </summary>
        private AlarmService _alarmService;

        /// <summary>
        ///     Binding service
        /// </summary>
        private BindingService _bindingService;

        /// <summary>
        ///     Converter service
        /// </summary>
        private ConverterService _converterService;

        /// <summary>
        ///     CrossReference service
        /// </summary>
        private CrossReferenceService _crossReferenceService;

        /// <summary>
        ///     Data Logging service
        /// </summary>
        private LoggingService _dataLoggingService;

        /// <summary>
        ///     Device service
        /// </summary>
        private IDeviceInfoInternal _deviceInfo;

        /// <summary>
        ///     The applications environment service
        /// </summary>
        private IApplicationEnvService appService;

        /// <summary>
        ///     The cached database size calculation.
        /// </summary>
        private IDbCalculation dbSizeCalculation;

        /// <summary>
        ///     The Id changed token
        /// </summary>
        private IEventSubscriptionToken idChangedToken;

        /// <summary>
        ///     list of all the project handler services
        /// </summary>
        private List<IProjectChangeHandlers> _projectHandlerServices = new();

        /// <summary>
        ///     Recipe service
        /// </summary>
        private RecipeService recipeService;

        /// <summary>
        ///     Language service
        /// </summary>
        private LanguageService _languageService;

        /// <summary>
        ///     The screen service
        /// </summary>
        private ScreenService _screenService;

        /// <summary>
        ///     The target model
        /// </summary>
        private ITarget _target;

        /// <summary>
        ///     The target model factory
        /// </summary>
        private ITargetFactory _targetFactory;

        /// <summary>
        ///     User management service
        /// </summary>
        private UserManagementService _userManagementService;

        /// <summary>
        ///     Variable Service
        /// </summary>
        private VariableService _variableService;

        /// <summary>
        ///     The token
        /// </summary>
        private IEventSubscriptionToken token;

        /// <summary>
        ///     The variable token
        /// </summary>
        private IEventSubscriptionToken variableToken;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TargetService" /> class.
        /// </summary>
        /// <param name="deviceInfo">Device service</param>
        /// <param name="targetFactory">The target model factory.</param>
        /// <exception cref="ArgumentNullException">
        ///     Parameter <paramref name="deviceInfo" /> is required
        /// </exception>
        public TargetService(IDeviceInfoInternal deviceInfo, ITargetFactory targetFactory)
        {
            // Both dependencies are required. The factory is checked first, and neither exception
            // carries a parameter name, so the message alone does not say which argument was null.
            if (targetFactory == null)
            {
                throw new ArgumentNullException();
            }

            if (deviceInfo == null)
            {
                throw new ArgumentNullException();
            }

            _targetFactory = targetFactory;
            _deviceInfo = deviceInfo;
            // Leaving _target null lets the Target getter build a default target lazily on first
            // read. That path does not call SetTargetLimits, unlike the setter.
            _target = null;
            // The event subscriptions are made here, at construction, before any project is open.
            // Most handlers guard themselves by checking AppService.ProjectState, so events raised
            // while no project is open are ignored or do little.
            InitializeEvents();
        }

        /// <summary>
        ///     Gets or sets the alarm service.
        /// </summary>
        /// <value>The alarm service.</value>
        public IAlarmService AlarmService
        {
            // Backed by a field that InitializeServices assigns from AddService with an "as" cast.
            // It stays null before that call, or when the registered service is not the concrete
            // AlarmService type.
            get { return _alarmService; }
        }

        /// <summary>
        ///     Gets or sets the binding service.
        /// </summary>
        /// <value>The binding service.</value>
        public IBindingService BindingService
        {
            // Null until InitializeServices runs. OnProjectCreating calls SynchronizeAll on it
            // through a null-conditional, so a missing binding service is simply skipped there.
            get { return _bindingService; }
        }

        /// <summary>
        /// Gets a color set manager.
        /// </summary>
        /// <value>The color set manager.</value>
        public IColorSetManager ColorSetManager { get; set; }

        /// <summary>
        /// Gets a compound accessor.
        /// </summary>
        /// <value>The compound accessor.</value>
        public ICompoundAccessService CompoundAccessor { get; set; }

        /// <summary>
        ///     Gets or sets the converter service.
        /// </summary>
        /// <value>The converter service.</value>
        public IConverterService ConverterService
        {
            // Null until InitializeServices assigns it. SetMaxConverters and
            // SetMaxRangeInRangeConverter use null-conditionals, so limits are not applied while
            // it is missing.
            get { return _converterService; }
        }

        /// <inheritdoc />
        public ICrossReferenceService CrossReferenceService
        {
            // Assigned in InitializeServices and added last to the project handler list, so it
            // receives lifecycle calls after every other child service.
            get { return _crossReferenceService; }
        }

        /// <summary>
        ///     Gets or sets the data logging service.
        /// </summary>
        /// <value>The data logging service.</value>
        public ILoggingService DataLoggingService
        {
            // GenerateDataLocations reads database location values from this service without a
            // null check, so generation needs InitializeServices to have run.
            get { return _dataLoggingService; }
        }

        /// <summary>
        ///     Gets the database size calculation.
        /// </summary>
        /// <value>
        ///     The database size calculation.
        /// </value>
        public IDbCalculation DbSizeCalculation
        {
            get
            {
                // Created on first access and cached in dbSizeCalculation until Dispose clears the
                // field. After that, the next read creates a fresh instance built on this service
                // and its EventPublisher.
                return dbSizeCalculation ??
                       (dbSizeCalculation = new DbCalculation.DbCalculation(this, EventPublisher));
            }
        }

        /// <inheritdoc />
        public IEnumerable<IFeedbackItem> FeedbackItems
        {
            get
            {
                // The copy is taken inside syncObj, the same lock the ModelErrorStateChangedEvent
                // handler holds while it changes Errors. Callers can therefore enumerate the
                // result while the set keeps changing.
                IEnumerable<IFeedbackItem> result = null;
                lock (syncObj)
                {
                    // ToList materialises the set while the lock is held. Returning Errors
                    // directly would let callers enumerate a live collection that another handler
                    // may be changing.
                    result = Errors.ToList();
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the ignored properties.
        /// </summary>
        /// <value>
        /// The ignored properties.
        /// </value>
        public IReadOnlyList<string> IgnoredProperties => _targetFactory.IgnoredProperties(Target);

        /// <summary>
        ///     Gets or sets the language service.
        /// </summary>
        /// <value>The language service.</value>
        public ILanguageService LanguageService
        {
            // Null until InitializeServices runs. SetMaxLanguage uses null-conditionals, so
            // language limits are silently skipped while it is missing.
            get { return _languageService; }
        }

        /// <summary>
        /// Gets a multi language manager.
        /// </summary>
        /// <value>The multi language manager.</value>
        public IMultiLanguageManager MultiLanguageManager { get; set; }

        /// <summary>
        /// Gets the property marker container.
        /// </summary>
        /// <value>The property marker container.</value>
        public IPropertyMarkerContainer PropertyMarkerContainer { get; set; }

        /// <summary>
        /// Gets a property validation manager.
        /// </summary>
        /// <value>The property validation manager.</value>
        public IPropertyValidationManager PropertyValidationManager => DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();

        /// <summary>
        ///     Gets or sets the recipe service.
        /// </summary>
        /// <value>The recipe service.</value>
        public IRecipeService RecipeService
        {
            // Backed by the recipeService field. HandleRecipeNameChange reads RecipeFamilies
            // through this property without a null check.
            get { return recipeService; }
        }

        /// <summary>
        ///     Gets the screen service.
        /// </summary>
        /// <value>The screen service.</value>
        public IScreenService ScreenService
        {
            // SetMaxScreenItems and SetMaximumImageResolution reach the screen service through
            // this property with null-conditionals. UpdateBlockFeedBackItem uses the field
            // directly.
            get { return _screenService; }
        }

        /// <summary>
        ///     Gets or sets the script accessor.
        /// </summary>
        /// <value>The script accessor.</value>
        public IScriptAccessService ScriptAccessor { get; set; }

        /// <summary>
        ///     Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public ITarget Target
        {
            get
            {
                // Lazy path: when no target has been assigned, the factory's default target is
                // created and hooked to the same two handlers the setter attaches. SetTargetLimits
                // is not called here, so child services keep their previous limits.
                if (_target == null)
                {
                    _target = _targetFactory.CreateDefaultTarget();
                    if (_target != null)
                    {
                        // Every target held here is subscribed to OnTargetPropertyChanged. That
                        // handler reacts to TargetId, device info, transfer type, security and
                        // certificate list changes.
                        _target.PropertyChanged += OnTargetPropertyChanged;
                        if (_target is IDataModel dataModel)
                        {
                            // Only targets that implement IDataModel can veto property changes.
                            // TargetPropertyChangedCancelEvent uses this to reject duplicate
                            // certificate or CRL files.
                            dataModel.PropertyChangedCancelEvent += TargetPropertyChangedCancelEvent;
                        }
                    }
                }

                return _target;
            }

            set
            {
                // The outgoing target is unhooked first, so a disposed model cannot raise events
                // into this service. Its current errors are then published as removed, and only
                // after that is it disposed.
                if (_target != null)
                {
                    _target.PropertyChanged -= OnTargetPropertyChanged;
                    if (_target is IDataModel dataModel)
                    {
                        dataModel.PropertyChangedCancelEvent -= TargetPropertyChangedCancelEvent;
                    }

                    // CreateOld wraps the old target's errors as outgoing items. The
                    // ModelErrorStateChangedEvent handler then removes them from Errors, so
                    // feedback from the replaced target does not linger. GetErrorsOrEmpty covers a
                    // target that does not implement IValidate.
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((_target as IValidate).GetErrorsOrEmpty()));
                    // Assigning a target disposes the previous one. A caller must therefore not
                    // keep using the old instance after setting a new one.
                    _target.Dispose();
                }

                // The "as" cast keeps only the concrete Target model. Any other ITarget
                // implementation is stored as null, and the next getter read then builds a default
                // target instead.
                _target = value as Bellero.DomainLayer.Models.Device.Target;
                if (_target != null)
                {
                    _target.PropertyChanged += OnTargetPropertyChanged;
                    // Device limits from the new target's TargetDeviceInfo are pushed into the
                    // variable, alarm, screen, language, logging, user, recipe, driver and
                    // converter services as soon as the target is set.
                    SetTargetLimits();
                    if (_target is IDataModel dataModel)
                    {
                        dataModel.PropertyChangedCancelEvent += TargetPropertyChangedCancelEvent;
                    }
                }
            }
        }

        /// <inheritdoc />
        public ITargetApplicationLimit TargetApplicationLimit => DomainServiceLocator.Default.Resolve<ITargetApplicationLimit>();

        /// <summary>
        /// Gets or sets a theme manager.
        /// </summary>
        /// <value>The theme manager.</value>
        public IThemeManager ThemeManager { get; set; }

        /// <summary>
        ///     Gets or sets the user management service.
        /// </summary>
        /// <value>The user management service.</value>
        public IUserManagementService UserManagementService
        {
            get { return _userManagementService; }
        }

        /// <summary>
        ///     Gets or sets the variable service.
        /// </summary>
        /// <value>The variable service.</value>
        public IVariableService VariableService
        {
            get { return _variableService; }
        }

        /// <inheritdoc />
        internal override ServiceType ServiceType => ServiceType.TargetService;

        /// <summary>
        ///     Gets the application's environment service.
        /// </summary>
        /// <value>
        ///     The applications environment service.
        /// </value>
        private IApplicationEnvService AppService => appService ??
                                                     (appService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());

        /// <summary>
        ///     Gets or sets the project file.
        /// </summary>
        /// <value>The project file.</value>
        private string ProjectFile { get; set; } = null;

        /// <summary>
        ///     Gets the feedback items by model.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="modelIdentifier">item identifier</param>
        /// <returns>list of all feedback item</returns>
        public IEnumerable<IFeedbackItem> GetFeedbackItemsByModel(FeedbackItemType itemType, string modelIdentifier)
        {
            // Delegates to the shared Errors set. The modelIdentifier must match the format the
            // feedback items were created with, for example the one built in
            // UpdateVariableFeedbackItem.
            return Errors.GetFeedbackItemsByModel(itemType, modelIdentifier);
        }

        /// <summary>
        ///     Gets the feedback items by type.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>list of all feedback item</returns>
        public IEnumerable<IFeedbackItem> GetFeedbackItemsByType(FeedbackItemType itemType)
        {
            // Used by every rename and id change handler to pick out Recipe, Screen, Block or
            // ScreenFolder items before filtering them further.
            return Errors.GetFeedbackItemsByType(itemType);
        }
      
        /// <summary>
        ///     Checks the content that has changed and requires an update to its ScreenContent.template.dat file
        /// </summary>
        private void CheckPropertyObjectContents()
        {
            // Called when the device info changes. Every content id the screen generator helper
            // reports as holding property objects is marked as modified, so its content template
            // is produced again on the next generation.
            var propertyContentIds = ScreenGeneratorHelper.Instance.GetPropertyObjectContents();
            if (!propertyContentIds.Any())
            {
                return;
            }

            // Each id is queued separately. An empty list returns early above, so nothing is
            // touched for projects without such contents.
            foreach (var contentId in propertyContentIds)
            {
                ScreenGeneratorHelper.Instance.AddModifiedContent(contentId);
            }
        }
   
        /// <summary>
        ///     Checks the screen that has changed and requires an update to its ScreenDef.template.dat file
        /// </summary>
        private void CheckPropertyObjectScreens()
        {
            // Same pattern as CheckPropertyObjectContents, but for screens: each reported screen
            // id is added to the helper's modified screen list.
            var propertyScreenIds = ScreenGeneratorHelper.Instance.GetPropertyObjectScreens();
            if (!propertyScreenIds.Any())
            {
                return;
            }

            foreach (var screenId in propertyScreenIds)
            {
                ScreenGeneratorHelper.Instance.AddModifiedScreen(screenId);
            }
        }

        /// <inheritdoc />
        public void Generate(
            string outputPath,
            bool isIncremental,
            bool isValidationError,
            Action<int, string, string> progressNotification = null)
        {
            // Each child's IsDirty and IsModified flags are recorded before generation and written
            // back afterwards, so generating output never leaves the project looking edited.
            // Children that do not implement ICodeGenerateService are skipped, but their flags are
            // still restored.
            foreach (var service in _projectHandlerServices)
            {
                var isDirtyRecord = service.IsDirty;
                var isModifiedRecord = service.IsModified;
                (service as ICodeGenerateService)?.Generate(outputPath, isIncremental, isValidationError, progressNotification);
                service.IsDirty = isDirtyRecord;
                service.IsModified = isModifiedRecord;
            }

            // When validation has failed, the child services still generate, but level.conf and
            // the data location file are not written.
            if (isValidationError)
            {
                return;
            }

            // Both files go straight into outputPath. GenerateDataLocations reads the alarm,
            // logging and recipe services, so they must be initialised first.
            GenerateSecurityLevelConfig(outputPath);
            GenerateDataLocations(outputPath);
        }

        /// <summary>
        ///     Gets the target binding's json string from binding expression string
        /// </summary>
        /// <param name="expression">The binding expression.</param>
        /// <returns>
        ///     The target binding's json string
        /// </returns>
        public Dictionary<string, object> GetBindingDictionary(string expression)
        {
            // The "@target." prefix is stripped without regard to case, and the rest is split on
            // dots. For example, "@TARGET.Preferences.Width" becomes ["Preferences", "Width"],
            // which has two segments and takes the multi-segment branch.
            expression = expression.RemoveIfStartsWith("@target.", StringComparison.OrdinalIgnoreCase);
            var properties = expression.Split('.');
            Dictionary<string, object> source = null;
            // Two or more segments are converted by the helper and marked with Expression 1. A
            // single segment such as "Width" gets an empty Name and Expression -1.
            if (properties.Count() > 1)
            {
                source = GraphicObjectBindingHelper.DictionaryFromStringList(properties.ToList());
                source["Expression"] = 1;
            }
            else
            {
                source = new Dictionary<string, object>();
                source["Name"] = string.Empty;
                source["Expression"] = -1;
            }

            // The multi-segment helper may not set Property, and the single-segment branch never
            // does, so an empty Property is supplied to give consumers a fixed key set.
            if (!source.ContainsKey("Property"))
            {
                source["Property"] = string.Empty;
            }

            // The final shape is a dictionary whose Source entry holds Type "Binding", BindingType
            // "Target", and the path dictionary built above as its own Source.
            var sourceValue = new Dictionary<string, object>()
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Target",
                ["Source"] = source,
            };
            return new Dictionary<string, object>
            {
                { "Source", sourceValue },
            };
        }

        /// <summary>
        ///     Gets the path of the given data location.
        /// </summary>
        /// <param name="dataLocation">The data location.</param>
        /// <returns>
        ///     The path of the data location
        /// </returns>
        public object GetDataLocation(DataLocation dataLocation)
        {
            // Only USB storage and SD card resolve to a folder taken from the target's
            // Preferences. Internal and any other value yield an empty string, which
            // CreateDataLocationValue writes as a single space.
            switch (dataLocation)
            {
                case DataLocation.USBStorage:
                    return Target.Properties["Preferences;DestinationFolderUSBStorage"];
                case DataLocation.SDCard:
                    return Target.Properties["Preferences;DestinationFolderSDCard"];
                case DataLocation.Internal:
                default:
                    return string.Empty;
            }
        }

        /// <inheritdoc />
        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            // The search runs in two stages: a target filter first, then a property filter chained
            // through NextItems, both evaluated by ExecuteFilter.
            var filterItems = new List<IFilterItem>();
            filterItems.Add(new TargetFilterItem(this)
            {
                NextItems = new List<IFilterItem> { new PropertyFilterItem() },
            });
            return ExecuteFilter(tokens, searchString, count, filterItems);
        }

        /// <summary>
        ///     Returns a <see cref="IDictionary{TKey,TValue}" /> of <see cref="string" /> and <see cref="object" />
        /// </summary>
        /// <returns>
        ///     A <see cref="IDictionary{TKey,TValue}" /> of <see cref="string" /> and <see cref="object" />
        /// </returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // Only the device resolution is saved here. Reading Target can create a default target
            // if none was loaded yet.
            return new Dictionary<string, object>
            {
                {
                    "Resolution", new Dictionary<string, object>
                    {
                        { "Width", this.Target.TargetDeviceInfo.Width },
                        { "Height", this.Target.TargetDeviceInfo.Height },
                    }
                },
            };
        }

        /// <summary>
        ///     Called when the data read from Runtime Adaptation file to get target property object
        /// </summary>
        /// <param name="data">Data read from Runtime Adaptation file</param>
        public void InitializeData(IList<object> data)
        {
            // only to read data from a dat file
        }

        /// <summary>
        ///     Do cleaning operations when closing the project
        /// </summary>
        public override void OnClosingProject()
        {
            // Errors are cleared before the children close, so feedback from the closing project
            // does not survive into the next one.
            this.Errors.Clear();
            _projectHandlerServices.ForEach(x =>
            {
                x.OnClosingProject();
            });
            // The target's handlers are detached, but the target is neither disposed nor nulled.
            // It is replaced when the next project is loaded through the Target setter.
            if (null != _target)
            {
                _target.PropertyChanged -= OnTargetPropertyChanged;
                if (_target is IDataModel dataModel)
                {
                    dataModel.PropertyChangedCancelEvent -= TargetPropertyChangedCancelEvent;
                }
            }

            // The dirty flag is reset and the first-validation flag is raised again, so the next
            // opened project starts in the same state as a freshly created one.
            IsDirty = false;
            AppService.IsFirstValidation = true;
            ScreenGeneratorHelper.Instance.ClearModifiedContents();
            ScreenGeneratorHelper.Instance.ClearModifiedScreens();
            base.OnClosingProject();
        }

        /// <summary>
        ///     Called when project is created
        /// </summary>
        /// <param name="path">Project path</param>
        public override void OnProjectCreating(string path)
        {
            // ProjectFile must be set before LoadTarget and LoadValidationData. Both build their
            // file paths from ProjectFile, not from the argument they receive.
            this.ProjectFile = path;
            if (AppService != null)
            {
                AppService.IsFirstValidation = true;
            }

            // The target is loaded before the children are notified. Its setter already pushes the
            // device limits into them, so they load their data with the right maxima in place.
            LoadTarget(path);
            _projectHandlerServices.ForEach(x =>
            {
                x.OnProjectCreating(path);
            });
            // Saved validation items are loaded only after the children have loaded their models.
            // AddErrorsToModel can then attach each item to a model that already exists.
            LoadValidationData();
            BindingService?.SynchronizeAll();
            // Persisted feedback is pushed back onto its models before ValidateTarget adds fresh
            // errors for the target's own properties.
            AddErrorsToModel();
            ValidateTarget();
            this.DbSizeCalculation?.GetSizeForSram();
            // Registers the start screen image as a resource, when the start screen property
            // points at an image.
            AddTagetResource();
            Target.Synchronize();
            // The modified screen and content lists are cleared last, so anything marked while
            // loading does not count as a change to regenerate.
            ScreenGeneratorHelper.Instance.ClearModifiedContents();
            ScreenGeneratorHelper.Instance.ClearModifiedScreens();
            base.OnProjectCreating(path);
        }

        /// <inheritdoc />
        public override void OnRebuildingAllProject()
        {
            // Every child rebuilds on its own thread pool task at the same time, and the call
            // blocks until all have finished. Task.WaitAll rethrows failures as an
            // AggregateException.
            Task.WaitAll(_projectHandlerServices.Select(service => Task.Run(() => service.OnRebuildingAllProject())).ToArray());
        }

        /// <summary>
        ///     Called when project is being saved
        /// </summary>
        public override void OnSavingProject()
        {
            // The dirty flag is cleared even when no target is loaded, and the method then returns
            // early.
            IsDirty = false;
            if (this._target == null)
            {
                // project is not loaded yet
                return;
            }

            // The order is: target files first, then the validation snapshot taken from
            // FeedbackItems, then all children saving in parallel.
            SaveTarget();
            SaveValidationData(ValidationDataSerializer.Serialize(FeedbackItems));
            Task.WaitAll(_projectHandlerServices.Select(service => Task.Run(() => service.OnSavingProject())).ToArray());
            base.OnSavingProject();
        }

        /// <inheritdoc />
        public void RaiseLimitReachedEvent(ApplicationLimitWarning warning)
        {
            EventPublisher.Publish(warning);
        }

        /// <summary>
        ///     Resets the IsDirty and IsModified status for the Target Service and other related project TREE services.
        /// </summary>
        public void ResetIsDirty()
        {
            // Clears both flags on every child and then on this service, unlike Generate, which
            // only preserves them.
            _projectHandlerServices.ForEach(x =>
            {
                x.IsDirty = false;
                x.IsModified = false;
            });
            IsDirty = false;
            IsModified = false;
        }

        /// <summary>
        /// Sets the target model for special target type.
        /// </summary>
        public void SetTargetModelForSpecialTargetType(bool isEthernetTransfer = false)
        {
            // Only runs when the Perferences property exists and is a property collection.
            // TargetHelper then sets the target model value from it.
            if (Target?.Properties
                    [TargetDefines.Perferences] is IPropertyCollectionCore preferenceProperty)
            {
                TargetHelper.SetTargetModelValue(preferenceProperty, Target);
            }
        }

        public void TargetChanged()
        {
            // Marks the IME data location with a warning when the location it names is not present
            // on the device. For example, choosing SDCard on a device whose SDCard value is 0 adds
            // ERROR_INVALID_STORAGE at Warning level.
            if (Target?.Properties != null)
            {
                if (Target?.Properties.GetProperty("IMEUsedProject", "DataLocation") is IProperty dataLocation)
                {
                    // The property's Value must be an IValueContainer whose Data converts to
                    // DataLocation; otherwise the casts throw.
                    var dataLocationValue = (DataLocation)((IValueContainer)dataLocation.Value).Data;

                    DataLocation dataLocationTemp;
                    bool sdCardSupported = false;
                    bool usbSupported = false;
                    bool isInvalid = false;
                    // A device counts as supporting a medium when it reports more than zero SD
                    // cards or USB ports. A null device info leaves both flags false.
                    if (Target?.TargetDeviceInfo?.SDCard > 0)
                    {
                        sdCardSupported = true;
                    }

                    if (Target?.TargetDeviceInfo?.UsbPortCount > 0)
                    {
                        usbSupported = true;
                    }

                    // The enum value is turned into text and parsed back into a DataLocation. Only
                    // SDCard and USBStorage can be flagged; Internal is never invalid.
                    if (Enum.TryParse(dataLocationValue.ToString(), out dataLocationTemp))
                    {
                        if ((dataLocationTemp == DataLocation.SDCard && !sdCardSupported) || (dataLocationTemp == DataLocation.USBStorage && !usbSupported))
                        {
                            isInvalid = true;
                        }
                    }

                    var dataLocationBinding = dataLocation as IBindableProperty;
                    if (isInvalid && dataLocationBinding != null)
                    {
                        // When the location is valid, the same error key is added at Skiped level
                        // instead. The ModelErrorStateChangedEvent handler leaves Skiped items out
                        // of Errors.
                        dataLocationBinding.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                    else
                    {
                        dataLocationBinding?.AddError(new ErrorIdentifier(ErrorLevels.Skiped, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// The argument is ignored; the check always runs against this service's own Target.
        /// </summary>
        public void TargetChanged(ITarget target)
        {
            TargetChanged();
        }

        /// <inheritdoc />
        public override void Validate()
        {
            // Each child is validated, but its IsRTFilesOutdated flag is put back afterwards, so
            // validation alone does not mark runtime files as outdated. Entries that are not
            // IServiceBase are skipped.
            foreach (var serviceIgnoringRTFileCheck in _projectHandlerServices)
            {
                IServiceBase service = serviceIgnoringRTFileCheck as IServiceBase;
                if (serviceIgnoringRTFileCheck == null || service == null) continue;
                var wasRTFilesOutdated = service.IsRTFilesOutdated;
                service.Validate();
                service.IsRTFilesOutdated = wasRTFilesOutdated;
            }

            // After the children, the target's own key properties, the simulation start screen and
            // all three database size estimates are refreshed.
            ValidateTarget();
       
            this.ValidateOnSimulation();
            this.DbSizeCalculation?.GetSizeForSDCard();
            this.DbSizeCalculation?.GetSizeForSram();
            this.DbSizeCalculation?.GetSizeForUSB();
        }

        /// <summary>
        ///     Gets the model in which the given error belongs to.
        /// </summary>
        /// <param name="feedbackItem">The error.</param>
        /// <returns>
        ///     the model in which the given error belongs to
        /// </returns>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            // Only SystemArchitectureFeedbackItem instances with Type "Target" map to the target
            // model; anything else yields null. CreateFeedbackItem creates exactly that kind of
            // item, so this service's own feedback finds its way back to the target.
            IValidate errorModel = null;
            if (feedbackItem is SystemArchitectureFeedbackItem systemArchitecture)
            {
                if (systemArchitecture.Type == "Target")
                {
                    errorModel = Target as IValidate;
                }
            }

            return errorModel;
        }

        /// <summary>
        ///     Initializes the instances of every service this object is going to keep track.
        /// </summary>
        internal void InitializeServices()
        {
            // The managers are resolved from the service locator on every call. Calling this again
            // replaces them with whatever the locator returns then.
            ColorSetManager = DomainServiceLocator.Default.Resolve<IColorSetManager>();
            CompoundAccessor = DomainServiceLocator.Default.Resolve<ICompoundAccessService>();
            MultiLanguageManager = DomainServiceLocator.Default.Resolve<IMultiLanguageManager>();
            ThemeManager = DomainServiceLocator.Default.Resolve<IThemeManager>();
            ScriptAccessor = DomainServiceLocator.Default.Resolve<IScriptAccessService>();
            PropertyMarkerContainer = DomainServiceLocator.Default.Resolve<IPropertyMarkerContainer>();

            // Each child is created through AddService and cast to its concrete type. Only
            // successful casts join _projectHandlerServices, and the list order set here is the
            // order in which OnProjectCreating, OnClosingProject, Generate, ResetIsDirty and
            // Validate reach the children.
            _bindingService = AddService(ServiceType.BindingService) as BindingService;
            if (_bindingService != null)
            {
                _projectHandlerServices.Add(_bindingService);
            }

            _variableService = AddService(ServiceType.VariableService) as VariableService;
            if (_variableService != null)
            {
                _projectHandlerServices.Add(_variableService);
            }

            _converterService = AddService(ServiceType.ConverterService) as ConverterService;
            if (_converterService != null)
            {
                _projectHandlerServices.Add(_converterService);
            }

            _dataLoggingService = AddService(ServiceType.DataLoggingService) as LoggingService;
            if (_dataLoggingService != null)
            {
                _projectHandlerServices.Add(_dataLoggingService);
            }

            _alarmService = AddService(ServiceType.AlarmService) as AlarmService;
            if (_alarmService != null)
            {
                _projectHandlerServices.Add(_alarmService);
            }

            _languageService = AddService(ServiceType.LanguageService) as LanguageService;
            if (_languageService != null)
            {
                _projectHandlerServices.Add(_languageService);
            }

            _screenService = AddService(ServiceType.ScreenService) as ScreenService;
            if (_screenService != null)
            {
                _projectHandlerServices.Add(_screenService);
            }

            recipeService = AddService(ServiceType.RecipeService) as RecipeService;
            if (recipeService != null)
            {
                _projectHandlerServices.Add(recipeService);
            }

            _userManagementService = AddService(ServiceType.UserManagementService) as UserManagementService;
            if (_userManagementService != null)
            {
                _projectHandlerServices.Add(_userManagementService);
            }

            _crossReferenceService = AddService(ServiceType.CrossReferenceService) as CrossReferenceService;
            if (_crossReferenceService != null)
            {
                _projectHandlerServices.Add(_crossReferenceService);
            }
        }

        /// <inheritdoc />
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName,
            params object[] parameter)
        {
            // Every item created by this service is tagged as a target system-architecture item
            // with zero numeric values and the given property name; the extra parameters are not
            // used.
            return new SystemArchitectureFeedbackItem(error, ServiceType.TargetService, "Target", 0, 0, propertyName);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged
        ///     resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The target is disposed and the three tokened subscriptions are removed. Every child
            // that implements IDisposable is disposed, and the service fields are then nulled.
            if (disposing)
            {
                _target?.Dispose();

                _target = null;
                EventHandler.Unsubscribe(token);
                EventHandler.Unsubscribe(variableToken);
                EventHandler.Unsubscribe(idChangedToken);
                if (_projectHandlerServices != null)
                {
                    // Children are cast to IDisposable one by one. The null-conditional call skips
                    // those that are not disposable.
                    foreach (var disposableService in _projectHandlerServices.Select(projectHandler => projectHandler as IDisposable))
                    {
                        disposableService?.Dispose();
                    }
                }

                _screenService = null;
                _bindingService = null;
                _variableService = null;
                _converterService = null;
                _dataLoggingService = null;
                _alarmService = null;
                _languageService = null;
                recipeService = null;
                _userManagementService = null;
                dbSizeCalculation = null;
            }

            base.Dispose(true);
        }

        /// <summary>
        ///     Add missing errors to model from feedback items
        /// </summary>
        private void AddErrorsToModel()
        {
            // Iterates a snapshot from FeedbackItems, so adding errors to models cannot disturb
            // the loop. For each item the owning service comes from GetService.
            foreach (var feedbackItem in FeedbackItems)
            {
                var service = GetService(feedbackItem.Service);
                // When the service can name a specific model, the item is attached there.
                // Otherwise it is attached to the service itself. Unknown service types give null,
                // and the item then stays only in Errors.
                var errorModel = service?.GetErrorModel(feedbackItem);
                if (errorModel != null)
                {
                    errorModel.AddError(feedbackItem.PropertyName, new List<IFeedbackItem> { feedbackItem });
                }
                else
                {
                    service?.AddError(feedbackItem.PropertyName, new List<IFeedbackItem> { feedbackItem });
                }
            }
        }

        /// <summary>
        ///     Adds the image used as start screen of the target to the resources.
        /// </summary>
        private void AddTagetResource()
        {
            // Reads the start screen property's save dictionary. Only a nested Value, then Source,
            // then Type equal to "Image" registers the Source dictionary as a resource; anything
            // else is ignored.
            var resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();
            var startScreenProperty = Target.Properties.GetProperty("StartScreenFilePath");
            if (startScreenProperty != null)
            {
                var value = startScreenProperty.Value.GetSaveDictionary()["Value"] as IDictionary<string, object>;
                if (value != null
                    && value.TryGetValue("Source", out IDictionary<string, object> source)
                    && source.TryGetValue("Type", out string type)
                    && type == "Image")
                {
                    resourceService.AddResource(source);
                }
            }
        }

        /// <summary>
        ///     Changes the target model.
        /// </summary>
        private void ChangeTargetId()
        {
            // The factory swaps the target model in place first. A TargetChangedEvent is then
            // published, the data location check is rerun, and the alarm, logging, recipe and
            // screen services are told if they implement ITargetChanged.
            _targetFactory.ChangeTarget(this._target);
            DomainServiceLocator.Default.Resolve<IEventPublisher>().Publish(new TargetChangedEvent(Target));
            this.TargetChanged();
            var service = AlarmService as ITargetChanged;
            service?.TargetChanged(Target);
            service = DataLoggingService as ITargetChanged;
            service?.TargetChanged(Target);
            service = this.RecipeService as ITargetChanged;
            service?.TargetChanged(Target);
            service = this.ScreenService as ITargetChanged;
            service?.TargetChanged(Target);
            // The user-defined application limits are reapplied last, so they are checked against
            // the new target.
            this.ApplicationLimits.UpdateLimit(this.ApplicationLimits.UserDefinedLimits);
        }

        /// <summary>
        /// Looks through the file list stored as children of the given property. A new path counts
        /// as a duplicate when an existing listed file has the same file name, the same full path,
        /// or identical bytes.
        /// </summary>
        private bool CheckDuplicateCertificates(string propertyFullName, string newFullFilePathValue)
        {
            var certificationFileProperty = _target.Properties[propertyFullName] as IPropertyValue;
            var fileName = Path.GetFileName(newFullFilePathValue);
            if (certificationFileProperty?.Children != null)
            {
                // For example, with "dir1/cert.der" listed and "dir2/cert.der" chosen, the names
                // match and true is returned without reading either file. Listed paths that no
                // longer exist on disk are skipped entirely.
                foreach (var certificationFilePath in certificationFileProperty.Children)
                {
                    var filePath = (certificationFilePath.Value as StringValue)?.Value;
                    var newFileName = Path.GetFileName(filePath);
                    if (File.Exists(filePath))
                    {
                        if (newFileName == fileName)
                        {
                            return true;
                        }

                        if (filePath == newFullFilePathValue)
                        {
                            return true;
                        }

                        if (CompareFileBytes(filePath, newFullFilePathValue))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool CheckTrustedAndIssuersDuplicateCertificates(string filePathPropertyName, string newFilePathValue)
        {
            // A missing new file is never a duplicate. This also keeps CompareFileBytes from
            // trying to read a path that does not exist.
            if (!File.Exists(newFilePathValue))
            {
                return false;
            }

            // Certificate paths are compared against the NoOfCertification lists and any other
            // name against the NoOfCrl lists. Both the trusted and the issuers list are checked,
            // so one file cannot be used in either list twice.
            string noOfPropertyName = filePathPropertyName == "CertificationFilePath"
                ? "NoOfCertification"
                : "NoOfCrl";
            return CheckDuplicateCertificates("OPCSettings;SecurityPolicy;TrustedCertificates;" + noOfPropertyName,
                       newFilePathValue)
                   || CheckDuplicateCertificates("OPCSettings;SecurityPolicy;IssuersCertificates;" + noOfPropertyName,
                       newFilePathValue);
        }

        private bool CompareFileBytes(string file1, string file2)
        {
            // Both files are read fully into memory before comparing. The length test then
            // short-circuits SequenceEqual for files of different size.
            byte[] file1Bytes = File.ReadAllBytes(file1);
            byte[] file2Bytes = File.ReadAllBytes(file2);
            return file1Bytes.Length == file2Bytes.Length && file1Bytes.SequenceEqual(file2Bytes);
        }

        private void CopyCertificateToProjectTemp(
            IEnumerable<IProperty> certificationFilePaths,
            string parentProperty)
        {
            // The target folder is the project cache path plus "Trusted" or "Issuers" plus
            // "Certificate", created on first use.
            var projectTempPath =
                Path.Combine(AppEnvironmentService.CurrentProjectCachePath, parentProperty,
                    "Certificate");
            if (!Directory.Exists(projectTempPath))
            {
                Directory.CreateDirectory(projectTempPath);
            }

            // Files in the folder whose names no longer match any listed certificate are deleted,
            // so the folder mirrors the current list by file name.
            if (Directory.GetFiles(projectTempPath).Length != 0)
            {
                var existedFiles = Directory.GetFiles(projectTempPath);
                for (var i = 0; i < existedFiles.Length; i++)
                {
                    var file = existedFiles[i];
                    if (!certificationFilePaths.Any(
                            x => Path.GetFileName((x.Value as StringValue)?.Value) == Path.GetFileName(file)))
                    {
                        File.Delete(file);
                    }
                }
            }

            foreach (var certificationFilePath in certificationFilePaths)
            {
                var filePath = (certificationFilePath.Value as StringValue)?.Value;
                // File.Exists returns false for null, so unset entries are skipped by the first
                // test.
                if (File.Exists(filePath) && filePath != null)
                {
                    // The destination is keyed by file name alone, and an existing file is never
                    // overwritten. When two listed files share a name, the first one copied stays.
                    var destFile = Path.Combine(projectTempPath, Path.GetFileName(filePath));

                    if (!File.Exists(destFile))
                    {
                        File.Copy(filePath, destFile);
                    }
                }
            }
        }

        private void CopyCertificateToProjectTempFolder(string fullPropertyName)
        {
            // Change notifications use dotted names, while the property indexer uses semicolons.
            // Only the exact trusted certificate path maps to "Trusted"; every other name maps to
            // "Issuers".
            fullPropertyName = fullPropertyName.Replace(".", ";");
            string parentProperty = fullPropertyName ==
                                    "OPCSettings;SecurityPolicy;TrustedCertificates;NoOfCertification"
                ? "Trusted"
                : "Issuers";
            if (this._target.Properties[fullPropertyName] is IPropertyValue certificationFileProperty)
            {
                CopyCertificateToProjectTemp(certificationFileProperty.Children, parentProperty);
            }
        }

        private void CopyCrlToProjectTemp(
            IEnumerable<IProperty> crlFilePaths,
            string parentProperty)
        {
            // Same mirroring as for certificates, in a "Crl" subfolder: stale names are deleted
            // first, then missing files are copied without overwriting.
            var projectTempPath =
                Path.Combine(AppEnvironmentService.CurrentProjectCachePath, parentProperty,
                    "Crl");
            if (!Directory.Exists(projectTempPath))
            {
                Directory.CreateDirectory(projectTempPath);
            }

            if (Directory.GetFiles(projectTempPath).Length != 0)
            {
                var existedFiles = Directory.GetFiles(projectTempPath);
                for (var i = 0; i < existedFiles.Length; i++)
                {
                    var file = existedFiles[i];
                    if (!crlFilePaths.Any(
                            x => Path.GetFileName((x.Value as StringValue)?.Value) == Path.GetFileName(file)))
                    {
                        File.Delete(file);
                    }
                }
            }

            foreach (var crlPath in crlFilePaths)
            {
                var filePath = (crlPath.Value as StringValue)?.Value;
                if (File.Exists(filePath) && filePath != null)
                {
                    var destFile = Path.Combine(projectTempPath, Path.GetFileName(filePath));
                    if (!File.Exists(destFile))
                    {
                        File.Copy(filePath, destFile);
                    }
                }
            }
        }

        private void CopyCrlToProjectTempFolder(string fullPropertyName)
        {
            // Converts the dotted name as the certificate variant does. Only the trusted CRL path
            // maps to "Trusted"; anything else maps to "Issuers".
            fullPropertyName = fullPropertyName.Replace(".", ";");
            string parentProperty =
                fullPropertyName == "OPCSettings;SecurityPolicy;TrustedCertificates;NoOfCrl" ? "Trusted" : "Issuers";
            if (this._target.Properties[fullPropertyName] is IPropertyValue crlFileProperty)
            {
                CopyCrlToProjectTemp(crlFileProperty.Children, parentProperty);
            }
        }

        /// <summary>
        ///     Creates the data location value.
        /// </summary>
        /// <param name="doc">Xml doc</param>
        /// <param name="name">Name of data location</param>
        /// <param name="datalocation">The data location</param>
        /// <param name="path">The path for the database</param>
        /// <param name="encryption">The encryption value</param>
        /// <returns>Newly created Xml element with the data location data</returns>
        private XmlElement CreateDataLocationValue(XmlDocument doc, string name,
            DataLocation datalocation, object path, bool encryption)
        {
            // Builds one DataLocation element holding four Property children, whose ID attributes
            // are Name, Device, Location and Encryption, in that order. Device is the enum name,
            // and Encryption is "True" or "False" from Convert.ToString.
            var elementDataLocation = doc.CreateElement("DataLocation");
            var elementNewName = doc.CreateElement("Property");
            var attrNewName = doc.CreateAttribute("ID");
            attrNewName.Value = "Name";
            elementNewName.Attributes.Append(attrNewName);
            var textNewName = doc.CreateTextNode(name);
            elementNewName.AppendChild(textNewName);
            elementDataLocation.AppendChild(elementNewName);
            var elementNew = doc.CreateElement("Property");
            var attrNew = doc.CreateAttribute("ID");
            attrNew.Value = "Device";
            elementNew.Attributes.Append(attrNew);
            var textNew = doc.CreateTextNode(Convert.ToString(datalocation, CultureInfo.InvariantCulture));
            elementNew.AppendChild(textNew);
            elementDataLocation.AppendChild(elementNew);
            var elementLocation = doc.CreateElement("Property");
            var attrLocation = doc.CreateAttribute("ID");
            attrLocation.Value = "Location";
            elementLocation.Attributes.Append(attrLocation);
            // A null or empty path is written as a single space, so the Location element always
            // has a text node.
            if (!string.IsNullOrEmpty(Convert.ToString(path, CultureInfo.InvariantCulture)))
            {
                var textLocation = doc.CreateTextNode(Convert.ToString(path, CultureInfo.InvariantCulture));
                elementLocation.AppendChild(textLocation);
            }
            else
            {
                var textLocation = doc.CreateTextNode(" ");
                elementLocation.AppendChild(textLocation);
            }

            elementDataLocation.AppendChild(elementLocation);

            var elementEncrypt = doc.CreateElement("Property");
            var attrEncrypt = doc.CreateAttribute("ID");
            attrEncrypt.Value = "Encryption";
            elementEncrypt.Attributes.Append(attrEncrypt);
            var textEncrypt = doc.CreateTextNode(Convert.ToString(encryption, CultureInfo.InvariantCulture));
            elementEncrypt.AppendChild(textEncrypt);
            elementDataLocation.AppendChild(elementEncrypt);

            return elementDataLocation;
        }

        /// <summary>
        ///     Generates the data locations.
        /// </summary>
        /// <param name="outputPath">The output path.</param>
        private void GenerateDataLocations(string outputPath)
        {
            // The document's root is a Target element. It holds one Property with ID
            // "DataLocations", which in turn holds six DataLocation entries built by
            // CreateDataLocationValue.
            XmlDocument doc = new XmlDocument();
            var rootTarget = doc.CreateElement("Target");
            var elementNew = doc.CreateElement("Property");
            var attrNew = doc.CreateAttribute("ID");
            attrNew.Value = "DataLocations";
            elementNew.Attributes.Append(attrNew);

            var dataLocations = doc.CreateElement("DataLocations");
            // The alarm, logging and recipe services are used without null checks, so
            // InitializeServices must have created all three before Generate runs.
            var alarm = _alarmService.GetDBDataLocationValues();
            var operationlog = _alarmService.GetOperationLogDataLocationValues();
            var datalogging = _dataLoggingService.GetDBDataLocationValues();
            var recipe = recipeService.GetDBDataLocationValues();

            // Each database contributes its location and its encryption flag. GetDataLocation
            // turns the location into the folder written as Location.
            alarm.TryGetValue("DataLocation", out DataLocation alarmLocation);
            var alarmPath = GetDataLocation(alarmLocation);
            alarm.TryGetValue("EncryptDatabase", out bool alarmEncrypt);

            operationlog.TryGetValue("DataLocation", out DataLocation operationlogLocation);
            var operationLogPath = GetDataLocation(operationlogLocation);
            operationlog.TryGetValue("EncryptDatabase", out bool operationlogEncrypt);

            datalogging.TryGetValue("DataLocation", out DataLocation dataLoggingLocation);
            var dataLoggingPath = GetDataLocation(dataLoggingLocation);
            datalogging.TryGetValue("EncryptDatabase", out bool dataLoggingEncrypt);

            recipe.TryGetValue("DataLocation", out DataLocation recipeLocation);
            var recipePath = GetDataLocation(recipeLocation);
            recipe.TryGetValue("EncryptDatabase", out bool recipeEncrypt);

            dataLocations.AppendChild(CreateDataLocationValue(doc, "AlarmDB", alarmLocation, alarmPath,
                alarmEncrypt));
            // The alarm definition database reuses the alarm database's location, path and
            // encryption settings, so both entries always agree.
            dataLocations.AppendChild(CreateDataLocationValue(doc, "AlarmDefinitionDB", alarmLocation, alarmPath,
                alarmEncrypt));
            dataLocations.AppendChild(CreateDataLocationValue(doc, "DataLoggingDB", dataLoggingLocation,
                dataLoggingPath,
                dataLoggingEncrypt));
            dataLocations.AppendChild(CreateDataLocationValue(doc, "OperationLogDB", operationlogLocation,
                operationLogPath,
                operationlogEncrypt));
            dataLocations.AppendChild(CreateDataLocationValue(doc, "RecipeDB", recipeLocation, recipePath,
                recipeEncrypt));
            // The IME entry defaults to Internal, which gives an empty path written as a space.
            // When the IMEUsedProject DataLocation property exists, its value is cast to
            // DataLocation. IME is never marked encrypted.
            DataLocation dataLocation = DataLocation.Internal;

            if (Target.Properties.GetProperty("IMEUsedProject", "DataLocation") != null)
            {
                dataLocation = (DataLocation)Target?.Properties["IMEUsedProject;DataLocation"];
            }

            object imePath = GetDataLocation(dataLocation);
            dataLocations.AppendChild(CreateDataLocationValue(doc, "IME", dataLocation, imePath,
                false));

            elementNew.AppendChild(dataLocations);
            rootTarget.AppendChild(elementNew);
            doc.AppendChild(rootTarget);

            // The output file name is fixed and overwritten on each generation.
            doc.Save(Path.Combine(outputPath, "Project1.DataLocation.dat"));
        }

        /// <summary>
        ///     Generates the security level configuration.
        /// </summary>
        /// <param name="outputPath">The output path.</param>
        private void GenerateSecurityLevelConfig(string outputPath)
        {
            // This fixed default is written unless both Transfer;SecuritySetting and
            // SecuritySettings;Enable are true.
            var securityLevel = -69;
            if ((bool)Target.Properties["Transfer;SecuritySetting"] &&
                (bool)Target.Properties["SecuritySettings;Enable"])
            {
                // For example, with both flags true and Transfer;SecurityLevel 3, level.conf
                // contains a "[General]" line followed by "level=3". The casts throw if the
                // properties hold other types.
                securityLevel = (int)Target.Properties["Transfer;SecurityLevel"];
            }

            // The template uses AppendLine, so the line breaks follow Environment.NewLine. The
            // invariant culture keeps the number's format stable across locales.
            File.WriteAllText(Path.Combine(outputPath, "level.conf"),
                string.Format(CultureInfo.InvariantCulture, SecurityLevelConfigTemplate.ToString(), securityLevel));
        }

        private IEnumerable<Property> GetPropertiesToValidate()
        {
            // A lazy iterator that yields, in order, the runtime series, the OPC enable and the
            // web server enable properties. Each is yielded only if it exists and is the concrete
            // Property type.
            if (Target.Properties.GetProperty(TargetDefines.TargetInfo, TargetDefines.RuntimeSeries) is Property runTimeSeries)
            {
                yield return runTimeSeries;
            }

            if (Target.Properties.GetProperty(TargetDefines.OPCSettings, TargetDefines.EnableOPCSetting) is Property enableOpc)
            {
                yield return enableOpc;
            }

            if (Target.Properties.GetProperty(TargetDefines.WebServer, TargetDefines.Enable) is Property enableWebServer)
            {
                yield return enableWebServer;
            }
        }

        /// <summary>
        ///     Gets the instance of given service type.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>
        ///     instance of the service
        /// </returns>
        private CoreServiceBase GetService(ServiceType serviceType)
        {
            // Maps a feedback item's service type to the service that can place it on a model.
            // Driver and variable type services come from the locator; any type not listed,
            // including screen and binding, gives null.
            switch (serviceType)
            {
                case ServiceType.VariableService:
                    return VariableService as CoreServiceBase;
                case ServiceType.AlarmService:
                    return AlarmService as CoreServiceBase;
                case ServiceType.UserManagementService:
                    return UserManagementService as CoreServiceBase;
                case ServiceType.DriverService:
                    return DomainServiceLocator.Default.Resolve<IDriverService>() as CoreServiceBase;
                case ServiceType.RecipeService:
                    return RecipeService as CoreServiceBase;
                case ServiceType.TargetService:
                    return this;
                case ServiceType.LanguageService:
                    return LanguageService as CoreServiceBase;
                case ServiceType.DataLoggingService:
                    return DataLoggingService as CoreServiceBase;
                case ServiceType.ConverterService:
                    return ConverterService as CoreServiceBase;
                case ServiceType.VariableTypeService:
                    return DomainServiceLocator.Default.Resolve<IVariableTypeService>() as CoreServiceBase;
                case ServiceType.CrossReferenceService:
                    return CrossReferenceService as CoreServiceBase;
            }

            return null;
        }

        /// <summary>
        ///     Subscribes to the id changed event to keep the screen and block feedback items up to date.
        /// </summary>
        private void HandleIdChanged()
        {
            // The returned token is kept so Dispose can unsubscribe. On each id change, the screen
            // generator's content ids are updated, and then screen and block feedback items are
            // moved from the old id to the new one.
            idChangedToken = EventHandler.Subscribe<IdChangedEvent>(e =>
            {
                ScreenGeneratorHelper.Instance.UpdateScreenContentIdChangeForPropertyObject(
                    e.EventArgs.OldId,
                    e.EventArgs.NewId,
                    e.EventArgs.Type);
                UpdateScreenFeedBackItem(e);
                UpdateBlockFeedBackItem(e);
            });
        }

        /// <summary>
        ///     Replaces the feedback items of the renamed model by their clones.
        /// </summary>
        /// <param name="validate">The renamed model.</param>
        private void HandleNameChange(IModelValidate validate)
        {
            // Each feedback item of the renamed model is replaced by its clone. One
            // ErrorStateChangedEvent then carries all removed and added items, and nothing is
            // published when no item matched.
            if (validate == null)
            {
                return;
            }

            bool updateMessage = false;
            // ToList copies the matches first, because the loop removes and adds items in the same
            // Errors set it queries.
            var feedbackItems = Errors.GetFeedbackItemsByModel(validate.FeedbackItemType, validate.FeedbackItemIdentifier).ToList();
            var oldErrors = new List<IFeedbackItem>(feedbackItems.Count);
            var newErrors = new List<IFeedbackItem>(feedbackItems.Count);
            foreach (var feedbackItem in feedbackItems)
            {
                oldErrors.Add(feedbackItem);
                var newFeedbackItem = feedbackItem.Clone();
                Errors.Remove(feedbackItem);
                Errors.Add(newFeedbackItem);
                newErrors.Add(newFeedbackItem);
                updateMessage = true;
            }

            if (updateMessage)
            {
                var args = new ErrorStateChangedEventArgs(oldErrors, newErrors);
                EventPublisher.Publish(new ErrorStateChangedEvent(args));
            }
        }

        /// <summary>
        ///     Updates the recipe feedback items after a recipe was renamed.
        /// </summary>
        /// <param name="recipe">The renamed recipe.</param>
        /// <param name="oldName">The old name of the recipe.</param>
        /// <param name="oldErrors">The replaced feedback items.</param>
        /// <param name="newErrors">The new feedback items.</param>
        /// <param name="updateMessage">Set when feedback items were replaced.</param>
        private void HandleRecipeNameChange(
            IRecipe recipe,
            string oldName,
            out IList<IFeedbackItem> oldErrors,
            out IList<IFeedbackItem> newErrors,
            ref bool updateMessage)
        {
            // Matches recipe items of the same family and group whose PropertyName equals the old
            // recipe name, and renames their clones to the new name.
            var recipeItems = GetFeedbackItemsByType(FeedbackItemType.Recipe)
                .Cast<RecipeFeedbackItem>()
                .Where(item => item.GroupID == recipe.GroupID && item.FamilyID == recipe.FamilyID && item.PropertyName == oldName)
                .ToList();
            oldErrors = new List<IFeedbackItem>(recipeItems.Count);
            newErrors = new List<IFeedbackItem>(recipeItems.Count);
            foreach (var selectedItem in recipeItems)
            {
                oldErrors.Add(selectedItem);
                var newItem = selectedItem.Clone() as RecipeFeedbackItem;
                Errors.Remove(selectedItem);
                // When the clone is not a RecipeFeedbackItem, the old item is still removed but
                // nothing replaces it, and it is left out of newErrors.
                if (newItem != null)
                {
                    newItem.PropertyName = recipe.Name;
                    Errors.Add(newItem);
                    newErrors.Add(newItem);
                    updateMessage = true;
                }

                // The ingredient named in each item is looked up by family, then group, then name,
                // and told about the rename, so its own errors follow the recipe's new name. A
                // missing step yields null and the call is skipped.
                var ingredient = RecipeService.RecipeFamilies.FirstOrDefault(f => f.ID == selectedItem.FamilyID)
                    ?.Groups.FirstOrDefault(g => g.ID == selectedItem.GroupID)
                    ?.Ingredients.FirstOrDefault(i => i.Name == selectedItem.IngredientName);
                ingredient?.UpdateErrorOnRecipeNameChange(recipe.Name, oldName);
            }
        }

        /// <summary>
        ///     Updates the screen feedback items after an object of the given screen was renamed.
        /// </summary>
        /// <param name="screen">The root screen.</param>
        /// <param name="e">The name changed event.</param>
        /// <param name="oldErrors">The replaced feedback items.</param>
        /// <param name="newErrors">The new feedback items.</param>
        /// <param name="updateMessage">Whether feedback items were already replaced.</param>
        /// <returns>Whether feedback items were replaced</returns>
        private bool HandleRootScreenFeedbackUpdateMessage(
            IScreen screen,
            PropertyObjectNameChanged e,
            out IList<IFeedbackItem> oldErrors,
            out IList<IFeedbackItem> newErrors,
            bool updateMessage)
        {
            // Only screen items with the root screen's id and the old model name are moved. Their
            // clones take the source's new name, or null when the source is gone.
            var screenFeedbackItems = GetFeedbackItemsByType(FeedbackItemType.Screen).Cast<ScreenFeedbackItem>();
            int screenId = screen.Id;
            var screenItems = screenFeedbackItems
                .Where(item => item.ScreenId == screenId && item.ModelName == e.EventArgs.OldName)
                .ToList();
            oldErrors = new List<IFeedbackItem>(screenItems.Count);
            newErrors = new List<IFeedbackItem>(screenItems.Count);
            foreach (var screenItem in screenItems)
            {
                oldErrors.Add(screenItem);
                var newItem = screenItem.Clone() as ScreenFeedbackItem;
                Errors.Remove(screenItem);
                if (newItem != null)
                {
                    newItem.ModelName = e.EventArgs.Source?.Name;
                    Errors.Add(newItem);
                    newErrors.Add(newItem);
                    updateMessage = true;
                }
            }

            // The incoming flag is returned raised as soon as one item was replaced. A caller's
            // earlier true is therefore never lowered.
            return updateMessage;
        }

        /// <summary>
        ///     Subscribes to the events that keep the feedback items up to date.
        /// </summary>
        private void InitializeEvents()
        {
            // This untokened subscription and the tokened one below both react to every
            // PropertyObjectNameChanged. This one moves the generic per-model items, and the
            // second handles folder, recipe and screen specific items.
            EventHandler.Subscribe<PropertyObjectNameChanged>(x =>
            {
                if (AppService.ProjectState != ProjectStates.Closed)
                {
                    HandleNameChange(x.EventArgs.Source as IModelValidate);
                }
            });
            EventHandler.Subscribe<VariableRenamedEvent>(x =>
            {
                UpdateVariableFeedbackItem(x.Id, x.Id, x.OldName, x.NewName);
            });
            // Keeps Errors in step with every model's error changes: outgoing items are removed
            // and incoming ones added, with Skiped-level items left out of both.
            EventHandler.Subscribe<ModelErrorStateChangedEvent>(e =>
            {
                lock (syncObj)
                {
                    Errors.ExceptWith(e.EventArgs.OldFeedbackItems.EmptyIfDefault()
                        ?.Where(err => err?.Identifier?.Level != ErrorLevels.Skiped));
                    Errors.UnionWith(e.EventArgs.NewFeedbackItems.EmptyIfDefault()
                        ?.Where(err => err?.Identifier?.Level != ErrorLevels.Skiped));
                    // Subscribers are notified only while the project is Opened, so errors
                    // collected during loading or closing update Errors silently.
                    if (AppService?.ProjectState == ProjectStates.Opened)
                    {
                        EventPublisher.Publish(new ErrorStateChangedEvent(e.EventArgs));
                    }
                }
            });
            // Tokened so Dispose can remove it. The update is chosen by the renamed source's type:
            // screen folder, recipe ingredient, recipe, or any other object treated as part of a
            // screen.
            token = EventHandler.Subscribe<PropertyObjectNameChanged>(e =>
            {
                if (AppService.ProjectState == ProjectStates.Closed)
                {
                    return;
                }

                bool updateMessage = false;
                bool updateIdentifier = false;
                var source = e.EventArgs?.Source;
                if (source == null)
                {
                    return;
                }

                IList<IFeedbackItem> oldErrors = new List<IFeedbackItem>();
                IList<IFeedbackItem> newErrors = new List<IFeedbackItem>();
                if (source is IScreenFolderModel)
                {
                    UpdateScreenFolderErrors(source, e.EventArgs.OldName, out oldErrors, out newErrors, ref updateMessage);
                }
                else if (source is IIngredient ingredient)
                {
                    UpdateRecipeIngredientErrors(ingredient, e.EventArgs.OldName, out oldErrors, out newErrors, ref updateMessage);
                    updateIdentifier = true;
                }
                else if (source is IRecipe recipe)
                {
                    HandleRecipeNameChange(recipe, e.EventArgs.OldName, out oldErrors, out newErrors, ref updateMessage);
                }
                else
                {
                    // The screen is taken from the last entry of the source's Ancestors, or is the
                    // source itself when it is a screen. Objects with neither have no screen items
                    // moved, but still refresh their identifier.
                    var screen = source.Ancestors()?.LastOrDefault() as IScreen ?? source as IScreen;
                    if (screen != null)
                    {
                        updateMessage = HandleRootScreenFeedbackUpdateMessage(screen, e, out oldErrors, out newErrors, updateMessage);
                    }

                    updateIdentifier = true;
                }

                if (updateMessage)
                {
                    var args = new ErrorStateChangedEventArgs(oldErrors, newErrors);
                    EventPublisher.Publish(new ErrorStateChangedEvent(args));
                }

                // Only ingredients and screen objects refresh their validation identifier name;
                // folders and recipes do not.
                if (updateIdentifier)
                {
                    (source as IValidationNameIdentifier)?.UpdateValidationIdentifierName();
                }
            });
            // An id change passes null names, which makes UpdateVariableFeedbackItem match by the
            // variable's full name and rewrite VariableID.
            variableToken = EventHandler.Subscribe<VariableIdChangedBindingEvent>(e =>
            {
                UpdateVariableFeedbackItem(e.OldId, e.NewId, null, null);
            });
            HandleIdChanged();
            // Data changes in the driver or target mark the project dirty, but not while it is
            // Closed, so loading or teardown events do not flag edits.
            EventHandler.Subscribe<DriverServiceDataChangedArgs>(args =>
            {
                if (AppService.ProjectState != ProjectStates.Closed)
                {
                    IsDirty = true;
                }
            });
            EventHandler.Subscribe<TargetServiceDataChangedArgs>(args =>
            {
                if (AppService.ProjectState != ProjectStates.Closed)
                {
                    IsDirty = true;
                }
            });
        }

        /// <summary>
        ///     Loads the target.
        /// </summary>
        /// <param name="path">The path.</param>
        private void LoadTarget(string path)
        {
            // The path argument is not used; the file is looked up under ProjectFile. A file that
            // exists but is empty leaves Target unchanged, and a missing file installs a fresh
            // default target through the setter.
            string projectTargetFile = Path.Combine(ProjectFile, "Target.dat");
            if (File.Exists(projectTargetFile))
            {
                string fileData;
                using (StreamReader file = File.OpenText(projectTargetFile))
                {
                    fileData = file.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(fileData))
                {
                    // When the JSON is not a dictionary, the "as" cast yields null and the factory
                    // receives null.
                    var source = JsonHelper.Deserialize(fileData) as IDictionary<string, object>;
                    this.Target = _targetFactory.CreateTarget(source);
                }
            }
            else
            {
               this.Target = _targetFactory.CreateDefaultTarget();
            }
        }

        /// <summary>
        ///     Loads the validation data.
        /// </summary>
        [CoverageExclude]
        private void LoadValidationData()
        {
            // Restores persisted feedback from Validations.dat, skipping Information-level items.
            // Any exception is swallowed, so items added before a failure stay in Errors.
            try
            {
                string projectValidationFile = Path.Combine(ProjectFile, "Validations.dat");
                if (!File.Exists(projectValidationFile))
                {
                    return;
                }

                string fileData = string.Empty;
                using (StreamReader file = File.OpenText(projectValidationFile))
                {
                    fileData = file.ReadToEnd();
                }

                // An empty file or JSON that is not a dictionary ends the load quietly, with
                // nothing added.
                if (string.IsNullOrEmpty(fileData) || !(JsonHelper.Deserialize(fileData) is IDictionary<string, object> source))
                {
                    return;
                }

                foreach (var item in ValidationDataSerializer.Deserialize(source))
                {
                    if (item.Identifier.Level != ErrorLevels.Information)
                    {
                        this.Errors.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Logouts to homescreen on enabling Auto logout setting
        /// </summary>
        private void OnEnableAutoLogout()
        {
            // When EnableAutoLogout has been switched off, an AutoLogoutDisabledEvent is
            // published. The BoolValue cast throws if the property holds another value type.
            if (_target.Properties["SecuritySettings"] is IPropertyCollectionCore userSecuritySetting)
            {
                IProperty enableAutoLogoutProperty =
                    userSecuritySetting.FirstOrDefault(x => x.Name == "EnableAutoLogout");
                IProperty property = enableAutoLogoutProperty;
                if (enableAutoLogoutProperty != null && !((BoolValue)property.Value).Value)
                {
                    DomainServiceLocator.Default.Resolve<IEventPublisher>().Publish(new AutoLogoutDisabledEvent());
                }
            }
        }

        private void OnLoadEnableEthernetDownload()
        {
            // The value's text is parsed as a bool. Unparseable text publishes nothing, and only
            // true publishes EnableEthernetDownload.
            if (!bool.TryParse(_target.Properties["Preferences;EnableEthernetDownload"].ToString(),
                    out var enableEthernetDownload))
            {
                return;
            }

            if (enableEthernetDownload)
            {
                DomainServiceLocator.Default.Resolve<IEventPublisher>().Publish(new EnableEthernetDownload());
            }
        }

        private void OnLoadEnableHardwareConfiguration()
        {
            // Here a failed parse leaves the flag false, so unreadable text publishes the disable
            // event just like an explicit false.
            bool.TryParse(_target.Properties["Preferences;EnableHardwareConfiguration"].ToString(),
                out var enableHardwareConfiguration);

            if (!enableHardwareConfiguration)
            {
                DomainServiceLocator.Default.Resolve<IEventPublisher>()
                    .Publish(new EnableHardwareConfigDisableEvent());
            }
        }

        private void OnShowKeepRuntimeDataConfirmationDialog()
        {
            // As with hardware configuration, false or unparseable text publishes
            // KeepRuntimeDataConfirmationDialogEvent.
            bool.TryParse(_target.Properties["Preferences;KeepRuntimeData;ConfirmationDialog"].ToString(),
                out var showKeepRuntimeDataConfirmationDialog);

            if (!showKeepRuntimeDataConfirmationDialog)
            {
                DomainServiceLocator.Default.Resolve<IEventPublisher>()
                    .Publish(new KeepRuntimeDataConfirmationDialogEvent());
            }
        }

        /// <summary>
        ///     Ons the target property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names arrive in dotted form. Names without a case here fall through to the
            // certificate and CRL list handling.
            switch (e.PropertyName)
            {
                case "TargetId":
                    this.ChangeTargetId();
                    break;
                case "TargetDeviceInfo":
                    // A new device info changes capacities: database sizes are recomputed, limits
                    // are pushed again, and all property object screens and contents are marked
                    // for regeneration.
                    this.DbSizeCalculation?.RevalidateDbCalculation();
                    SetTargetLimits();
                    this.CheckPropertyObjectScreens();
                    this.CheckPropertyObjectContents();
                    break;
                case "Transfer.Type":
                    // A transfer type change reapplies the special target model, then publishes
                    // TransferTypeChanged when the new type is Ethernet.
                    SetTargetModelForSpecialTargetType();
                    PublishTransferTypeChangeEvent();
                    break;
                case "SecuritySettings.EnableAutoLogout":
                    OnEnableAutoLogout();
                    break;
                case "Preferences.EnableHardwareConfiguration":
                    OnLoadEnableHardwareConfiguration();
                    break;
                case "Preferences.EnableEthernetDownload":
                    OnLoadEnableEthernetDownload();
                    break;
                case "Preferences.ConfirmationDialog":
                    OnShowKeepRuntimeDataConfirmationDialog();
                    break;
                default:
                    OnTargetPropertyChanged(e.PropertyName);
                    break;
            }
        }

        private void OnTargetPropertyChanged(string propertyName)
        {
            // A change to a trusted or issuers certificate count refreshes that list's mirror
            // folder in the project cache. The CRL counts are handled the same way below.
            if (propertyName == "OPCSettings.SecurityPolicy.TrustedCertificates.NoOfCertification" ||
                propertyName == "OPCSettings.SecurityPolicy.IssuersCertificates.NoOfCertification")
            {
                CopyCertificateToProjectTempFolder(propertyName);
            }
            else if (propertyName == "OPCSettings.SecurityPolicy.TrustedCertificates.NoOfCrl" ||
                     propertyName == "OPCSettings.SecurityPolicy.IssuersCertificates.NoOfCrl")
            {
                CopyCrlToProjectTempFolder(propertyName);
            }
        }

        private void PublishTransferTypeChangeEvent()
        {
            // The property's text must parse as an int. Only the Ethernet transfer type publishes
            // an event; other values and unparseable text do nothing.
            if (int.TryParse(_target.Properties[TargetDefines.TransferType]?.ToString(), out int transferType))
            {
                if (transferType == (int)Device.TargetTransferType.Ethernet)
                {
                    DomainServiceLocator.Default.Resolve<IEventPublisher>().Publish(new TransferTypeChanged());
                }
            }
        }

        /// <summary>
        ///     Publishes the replaced feedback items of a variable.
        /// </summary>
        /// <param name="oldErrors">The replaced feedback items.</param>
        /// <param name="newErrors">The new feedback items.</param>
        /// <param name="variable">The variable.</param>
        private void PublishValidationErrors(List<IFeedbackItem> oldErrors, List<IFeedbackItem> newErrors, IVariable variable)
        {
            // Publishes the swap and then refreshes the variable's validation identifier name, if
            // it supports that, so later lookups match the new items.
            var args = new ErrorStateChangedEventArgs(oldErrors, newErrors);
            EventPublisher.Publish(new ErrorStateChangedEvent(args));
            (variable as IValidationNameIdentifier)?.UpdateValidationIdentifierName();
        }

        /// <summary>
        ///     Saves the target.
        /// </summary>
        private void SaveTarget()
        {
            // The save dictionary must contain "Target" and "BindingData" entries, written to
            // Target.dat and Target.Binding.dat. Both files are overwritten. Nothing is written
            // when ProjectFile is empty.
            var saveDict = _target.GetSaveDictionary();
            if (!string.IsNullOrEmpty(ProjectFile))
            {
                string targetDataFilePath = Path.Combine(ProjectFile, "Target.dat");
                using (StreamWriter file = new StreamWriter(targetDataFilePath, false))
                {
                    FileSecurity fSecurity = File.GetAccessControl(targetDataFilePath);
                    File.SetAccessControl(targetDataFilePath, fSecurity);
                    string json = JsonHelper.Serialize(saveDict["Target"], false);
                    file.Write(json);
                }

                targetDataFilePath = Path.Combine(ProjectFile, "Target.Binding.dat");
                using (StreamWriter file = new StreamWriter(targetDataFilePath, false))
                {
                    FileSecurity fSecurity = File.GetAccessControl(targetDataFilePath);
                    File.SetAccessControl(targetDataFilePath, fSecurity);
                    string json = JsonHelper.Serialize(saveDict["BindingData"], false);
                    file.Write(json);
                }
            }
        }

        /// <summary>
        ///     Saves the validation data.
        /// </summary>
        /// <param name="data">The data.</param>
        [CoverageExclude]
        private void SaveValidationData(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return;
            }

            try
            {
                // File.CreateText overwrites any previous Validations.dat. Failures are swallowed,
                // so a save error leaves the old or a partial file without notice.
                string projectValidationFile = Path.Combine(ProjectFile, "Validations.dat");
                using (StreamWriter file = File.CreateText(projectValidationFile))
                {
                    FileSecurity fSecurity = File.GetAccessControl(projectValidationFile);
                    File.SetAccessControl(projectValidationFile, fSecurity);
                    file.Write(JsonHelper.Serialize(data, false));
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        ///     Sets the maximum alarm groups and alarms.
        /// </summary>
        private void SetMaxAlarm()
        {
            // Each limit starts at 0, and the null-conditional skips the lookup when
            // TargetDeviceInfo is null, so the alarm service then receives 0.
            int numAlarm = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NumberOfAlarmsPerGroup", out numAlarm);
            AlarmService?.SetMaxAlarmRecords(numAlarm);
            int numGroup = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NumberOfGroups", out numGroup);

            AlarmService?.SetMaxAlarmGroup(numGroup);
        }

        /// <summary>
        ///     Sets the maximum converters.
        /// </summary>
        private void SetMaxConverters()
        {
            int maxCountOfConverters = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfConverters", out maxCountOfConverters);
            // After setting the maximum, GetErrors is called on the converter service when it
            // implements IValidate; the result is discarded.
            ConverterService?.SetMaxConverters(maxCountOfConverters);
            (this.ConverterService as IValidate)?.GetErrors();
        }

        /// <summary>
        ///     Sets the maximum devices.
        /// </summary>
        private void SetMaxDevices()
        {
            // The driver service comes from the locator, not from the child list. Connections and
            // equipments limits are set separately, followed by a GetErrors call whose result is
            // discarded.
            var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();
            int maxNumberOfConnections = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfConnections", out maxNumberOfConnections);
            driverService?.SetMaximumDrivers(maxNumberOfConnections);
            int maxNumberofEquipments = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfEquipments", out maxNumberofEquipments);
            driverService?.SetMaximumEquipments(maxNumberofEquipments);
            (driverService as IValidate)?.GetErrors();
        }

        private void SetMaximumImageResolution()
        {
            // Passes true only when TargetType equals "iPC" exactly, by a case-sensitive
            // comparison; a null device info gives false.
            var targetType = Target.TargetDeviceInfo?.TargetType;
            ScreenService?.SetImageResolutionLimit(targetType == "iPC");
        }

        /// <summary>
        ///     Sets the maximum languages.
        /// </summary>
        private void SetMaxLanguage()
        {
            // The language count and the language text id count come from two separate limit keys,
            // defaulting to 0.
            int maxLanguageCount = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfLanguages", out maxLanguageCount);
            LanguageService?.SetMaxLanguages(maxLanguageCount);
            int maxNoOfLangaugeIds = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfLanguageIDS", out maxNoOfLangaugeIds);
            LanguageService?.SetMaxLanguageTexts(maxNoOfLangaugeIds);
        }

        /// <summary>
        ///     Sets the maximum logging.
        /// </summary>
        private void SetMaxLogging()
        {
            // Three logging maxima come from separate keys: logging groups, logging records and
            // target logging records, each 0 when missing.
            int maxLoggingGroup = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfLoggingGroups", out maxLoggingGroup);
            DataLoggingService?.SetMaximumLoggingCount(maxLoggingGroup);
            int maxLoggingRecord = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfLoggingRecords", out maxLoggingRecord);
            DataLoggingService?.SetMaximumLoggingRecordCount(maxLoggingRecord);
            int maxTargetLoggingRecords = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfTargetLoggingRecords", out maxTargetLoggingRecords);
            DataLoggingService?.SetMaximumTargetLoggingRecordCount(maxTargetLoggingRecords);
        }

        private void SetMaxRangeInRangeConverter()
        {
            // This limit is a fixed constant, not read from the device limits, so it is the same
            // for every target.
            ConverterService?.SetMaxRangeInRangeConverters(255);
        }

        /// <summary>
        ///     Sets the maximum recipes.
        /// </summary>
        private void SetMaxRecipeItems()
        {
            // The total data count is fed from the NoOfRecipeGroups key, alongside the recipe and
            // ingredient maxima.
            int maxRecipe = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfRecipes", out maxRecipe);
            RecipeService?.SetMaxRecipes(maxRecipe);
            int maxingredient = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfRecipeIngredients", out maxingredient);
            RecipeService?.SetMaxRecipeIngredients(maxingredient);

            int maxRecipeDataCount = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfRecipeGroups", out maxRecipeDataCount);
            RecipeService?.SetMaxRecipeTotalDataCount(maxRecipeDataCount);
        }

        /// <summary>
        ///     Sets the maximum screen items.
        /// </summary>
        private void SetMaxScreenItems()
        {
            // All four screen limits are gathered first and passed in one call, in the order
            // pages, contents, objects per page and popups.
            int maxPage = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfPages", out maxPage);
            int maxContent = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfContents", out maxContent);
            int maxController = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NumberOfObjectsPerPage", out maxController);
            int numPopups = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NumberOfPopups", out numPopups);
            ScreenService?.SetMaxScreenItems(maxPage, maxContent, maxController, numPopups);
        }

        /// <summary>
        ///     Sets the max users.
        /// </summary>
        private void SetMaxUsers()
        {
            int numUserGroup = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfUserGroups", out numUserGroup);
            UserManagementService?.SetMaxUserGroupCount(numUserGroup);
            int maxNumUser = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfUsers", out maxNumUser);
            UserManagementService?.SetMaxUserCount(maxNumUser);
        }

        /// <summary>
        ///     Sets the maximum variable count.
        /// </summary>
        private void SetMaxVariableCount()
        {
            int noOfVariable = 0;
            this.Target.TargetDeviceInfo?.Limits.TryGetValue("NoOfVariables", out noOfVariable);
            VariableService?.SetMaxVariableCount(noOfVariable);
        }

        /// <summary>
        ///     Sets the target limits.
        /// </summary>
        private void SetTargetLimits()
        {
            // Each step reads from the current Target's device info and pushes into a child
            // service or the driver service. It runs from the Target setter and after every
            // TargetDeviceInfo change.
            this.SetMaxVariableCount();
            this.SetMaxAlarm();
            this.SetMaxScreenItems();
            this.SetMaxLanguage();
            this.SetMaxLogging();
            this.SetMaxUsers();
            this.SetMaxRecipeItems();
            this.SetMaxDevices();
            this.SetMaxConverters();
            this.SetMaximumImageResolution();
            this.SetMaxRangeInRangeConverter();
        }

        /// <summary>
        ///     Target property spec value changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        ///     The <see cref="PropertyChangedCancelEventArgs" /> instance containing the event data.
        /// </param>
        private void TargetPropertyChangedCancelEvent(object sender, PropertyChangedCancelEventArgs e)
        {
            //This logic will call and checks for duplicate certificates / Crl present in selected Trust/Issuer folder.
            if (e.Name == "CertificationFilePath" || e.Name == "CrlFilePath")
            {
                // Before a certificate or CRL path is accepted, it is checked against both the
                // trusted and the issuers list. A duplicate sets Cancel, which rejects the change,
                // and raises an information message chosen by which list kind was edited.
                if (CheckTrustedAndIssuersDuplicateCertificates(e.Name, (e.Value as StringValue)?.Value))
                {
                    e.Cancel = true;
                    CreateFeedbackInformation(e.Name == "CertificationFilePath"
                        ? "ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED"
                        : "ERROR_MESSAGE_DUPLICATE_CRL_USED");
                }
            }
        }

        /// <summary>
        ///     Moves the block feedback items of a changed id to the new id.
        /// </summary>
        /// <param name="e">The id changed event.</param>
        private void UpdateBlockFeedBackItem(IdChangedEvent e)
        {
            // Block items of the old id and matching panel type are moved to the new id. Unlike
            // the screen variant, nothing is published when no item matched.
            bool updateMessage = false;
            var blockItems = GetFeedbackItemsByType(FeedbackItemType.Block)
                .Cast<BlockFeedbackItem>()
                .Where(item => item.ScreenId == e.EventArgs.OldId && item.PanelType == e.EventArgs.Type)
                .ToList();
            var oldErrors = new List<IFeedbackItem>(blockItems.Count);
            var newErrors = new List<IFeedbackItem>(blockItems.Count);
            foreach (var blockItem in blockItems)
            {
                oldErrors.Add(blockItem);
                var newItem = blockItem.Clone() as BlockFeedbackItem;
                Errors.Remove(blockItem);
                if (newItem != null)
                {
                    newItem.ScreenId = e.EventArgs.NewId;
                    Errors.Add(newItem);
                    newErrors.Add(newItem);
                    updateMessage = true;
                }
            }

            if (!updateMessage)
            {
                return;
            }

            var args = new ErrorStateChangedEventArgs(oldErrors, newErrors);
            EventPublisher.Publish(new ErrorStateChangedEvent(args));
            // When the type text parses as a ScreenDesignItemType and the screen service finds the
            // renamed element as a screen model, every token in its flattened operations refreshes
            // its validation screen id.
            if (Enum.TryParse(e.EventArgs.Type, out ScreenDesignItemType itemType)
                && _screenService.GetElement(e.EventArgs.NewId, itemType) is IScreenModel screenModel)
            {
                screenModel.RootOperations.ForEach(node =>
                    node.Flatten()
                        .Where(y => y.Token != null)
                        .ForEach(y => y.Token.UpdateValidationScreenId()));
            }
        }

        /// <summary>
        ///     Updates the recipe feedback items after an ingredient was renamed.
        /// </summary>
        /// <param name="eventSource">The renamed ingredient.</param>
        /// <param name="oldName">The old name of the ingredient.</param>
        /// <param name="oldErrors">The replaced feedback items.</param>
        /// <param name="newErrors">The new feedback items.</param>
        /// <param name="updateMessage">Set when feedback items were replaced.</param>
        private void UpdateRecipeIngredientErrors(
            IIngredient eventSource,
            string oldName,
            out IList<IFeedbackItem> oldErrors,
            out IList<IFeedbackItem> newErrors,
            ref bool updateMessage)
        {
            // Selects recipe items that name the old ingredient in the same group and family, and
            // sets their clones to the ingredient's new name.
            var recipeItems = GetFeedbackItemsByType(FeedbackItemType.Recipe)
                .Cast<RecipeFeedbackItem>()
                .Where(item => item.IngredientName == oldName && item.GroupID == eventSource.GroupID && item.FamilyID == eventSource.FamilyID)
                .ToList();
            oldErrors = new List<IFeedbackItem>(recipeItems.Count);
            newErrors = new List<IFeedbackItem>(recipeItems.Count);
            foreach (var recipeItem in recipeItems)
            {
                oldErrors.Add(recipeItem);
                var newItem = recipeItem.Clone() as RecipeFeedbackItem;
                Errors.Remove(recipeItem);
                newItem.IngredientName = eventSource.Name;
                Errors.Add(newItem);
                newErrors.Add(newItem);
                updateMessage = true;
            }
        }

        /// <summary>
        ///     Moves the screen feedback items of a changed id to the new id.
        /// </summary>
        /// <param name="e">The id changed event.</param>
        private void UpdateScreenFeedBackItem(IdChangedEvent e)
        {
            // Screen items of the old id and matching panel type get clones carrying the new id.
            // The change event is published even when both lists are empty.
            var screenItems = GetFeedbackItemsByType(FeedbackItemType.Screen)
                .Cast<ScreenFeedbackItem>()
                .Where(item => item.ScreenId == e.EventArgs.OldId && item.PanelType == e.EventArgs.Type)
                .ToList();
            var oldErrors = new List<IFeedbackItem>(screenItems.Count);
            var newErrors = new List<IFeedbackItem>(screenItems.Count);
            foreach (var screenItem in screenItems)
            {
                oldErrors.Add(screenItem);
                var newItem = screenItem.Clone() as ScreenFeedbackItem;
                Errors.Remove(screenItem);
                if (newItem != null)
                {
                    newItem.ScreenId = e.EventArgs.NewId;
                    Errors.Add(newItem);
                    newErrors.Add(newItem);
                }
            }

            var args = new ErrorStateChangedEventArgs(oldErrors, newErrors);
            EventPublisher.Publish(new ErrorStateChangedEvent(args));
        }

        /// <summary>
        ///     Updates the screen folder feedback items after a folder was renamed.
        /// </summary>
        /// <param name="eventSource">The renamed folder.</param>
        /// <param name="oldName">The old name of the folder.</param>
        /// <param name="oldErrors">The replaced feedback items.</param>
        /// <param name="newErrors">The new feedback items.</param>
        /// <param name="updateMessage">Set when feedback items were replaced.</param>
        private void UpdateScreenFolderErrors(
            IPropertyObject eventSource,
            string oldName,
            out IList<IFeedbackItem> oldErrors,
            out IList<IFeedbackItem> newErrors,
            ref bool updateMessage)
        {
            // Matching is by old folder name alone, so items of every folder with that name are
            // moved to the new name.
            var folderItems = GetFeedbackItemsByType(FeedbackItemType.ScreenFolder)
                .Cast<ScreenFolderFeedbackItem>()
                .Where(item => item.FolderName == oldName)
                .ToList();
            oldErrors = new List<IFeedbackItem>(folderItems.Count);
            newErrors = new List<IFeedbackItem>(folderItems.Count);
            foreach (var folderItem in folderItems)
            {
                oldErrors.Add(folderItem);
                var newItem = folderItem.Clone() as ScreenFolderFeedbackItem;
                Errors.Remove(folderItem);
                newItem.FolderName = eventSource.Name;
                Errors.Add(newItem);
                newErrors.Add(newItem);
                updateMessage = true;
            }
        }

        /// <summary>
        ///     Updates the feedback items of a variable after its id or name changed.
        /// </summary>
        /// <param name="oldId">The old id.</param>
        /// <param name="newId">The new id.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        private void UpdateVariableFeedbackItem(int oldId, int newId, string oldName, string newName)
        {
            // Nothing is done while the project is closed or when the variable is no longer found
            // by its new id.
            if (AppService.ProjectState == ProjectStates.Closed)
            {
                return;
            }

            string modelIdentifier = string.Empty;
            var variable = VariableService.FindById(newId);
            if (variable == null)
            {
                return;
            }

            // In the rename case the ids are equal. For example, folder 2, id 5 and old name
            // "Tank.Level" give the identifier "Variable_2_5_Tank.Level". In the id change case,
            // old id 5 is combined with the current full name.
            if (oldId == newId)
            {
                modelIdentifier = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}",
                    FeedbackItemType.Variable, variable.FolderId, newId, oldName);
            }
            else
            {
                modelIdentifier = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}",
                    FeedbackItemType.Variable, variable.FolderId, oldId, variable.FullName);
            }

            bool updateMessage = false;
            var variableItems = GetFeedbackItemsByModel(FeedbackItemType.Variable, modelIdentifier)
                .OfType<VariableFeedbackItem>()
                .ToList();
            // An id change passes no old name, so the current full name is used for matching,
            // consistent with the identifier built above.
            if (oldName == null)
            {
                oldName = variable.FullName;
            }

            var oldErrors = new List<IFeedbackItem>(variableItems.Count);
            var newErrors = new List<IFeedbackItem>(variableItems.Count);
            foreach (var variableItem in variableItems)
            {
                if (variableItem.Name == oldName)
                {
                    oldErrors.Add(variableItem);
                    var newItem = variableItem.Clone() as VariableFeedbackItem;
                    Errors.Remove(variableItem);
                    // A rename rewrites the clone's Name to the full name; an id change rewrites
                    // its VariableID to the new id.
                    if (newName != null)
                    {
                        newItem.Name = variable.FullName;
                    }
                    else
                    {
                        newItem.VariableID = newId;
                    }

                    Errors.Add(newItem);
                    newErrors.Add(newItem);
                    updateMessage = true;
                }
            }

            if (updateMessage)
            {
                PublishValidationErrors(oldErrors, newErrors, variable);
            }
        }

        /// <summary>
        ///     Validates the against target capacity - when in simulation run.
        /// </summary>
        /// <returns>
        ///     If validation was successful
        /// </returns>
        private bool ValidateOnSimulation()
        {
            // Validates the Preferences InitialScreenID property with IsSimulation set to true, so
            // the start screen is checked as it would be used in a simulation run.
            IProperty targetValidateProperty =
                Target?.Properties.GetProperty(TargetDefines.Perferences, "InitialScreenID");

            if (targetValidateProperty != null)
            {
                var parameter = new Dictionary<string, object>();
                parameter.Add("IsSimulation", true);
                // The property's current value is passed as an int, so the cast throws if it holds
                // another type. Validator may be null, and then no errors are added.
                var errorList = Validator?.ValidateWithParameters(Target, targetValidateProperty,
                    (int)Target.Properties[TargetDefines.Perferences + ";InitialScreenID"],
                    new ReadOnlyDictionary<string, object>(parameter));
                Property targetValidatePropertyName = targetValidateProperty as Property;
                if (errorList != null && errorList.Any())
                {
                    foreach (ErrorIdentifier error in errorList)
                    {
                        targetValidatePropertyName?.AddError(error);
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Validates the target.
        /// </summary>
        private void ValidateTarget()
        {
            // Without target properties or a validator there is nothing to check.
            if (Target?.Properties == null || Validator == null)
            {
                return;
            }

            foreach (var property in GetPropertiesToValidate())
            {
                // Only the first error per property is added. Further errors the validator reports
                // for the same property are not recorded here.
                var error = Validator.Validate(Target, property, property.Value).FirstOrDefault();
                if (error != null)
                {
                    property.AddError(error);
                }
            }
        }
    }
}
