/*
 * Holds one screen's property collection, its one top-level graphical object and its operation
 * token trees, and converts them to and from a dictionary for saving and loading. Construction
 * runs Initialize first, which wires the property change and error handlers. The data constructor
 * then merges saved properties with the global defaults, builds the child object and starts an
 * AsyncOperationLoader on a background task kept in Initialization. Anything that reads
 * RootOperations blocks until that task ends. Property changes feed master screen updates, id
 * changes and data-changed events, and validation results become ScreenFeedbackItems. The
 * factories and the event publisher are static, so each new instance overwrites them for every
 * instance.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.SharedInterfaces.Events;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Globalization;
using Bellero.SharedInterfaces.Defines;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using System.IO;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Services.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.Binding;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal class Screen : ModelBase, IScreenModel, IScreenInternal, IValidationTarget
    {
        /// <summary>
        /// Assigned only by the data constructor and shared by every instance; CloneScreen and
        /// InitChildren create models through it.
        /// </summary>
        protected static IGraphicObjectModelFactory modelFactory;
        /// <summary>
        /// Overwritten by every call to Initialize, so all screens use the factory passed to the
        /// most recently built one.
        /// </summary>
        protected static IPropertyFactory propFactory;
        /// <summary>
        /// Created by both constructors right after Initialize, and set back to null by Dispose.
        /// </summary>
        protected AsyncOperationLoader _asyncLoader;
        protected IScriptAccessService scriptAccessService;
        /// <summary>
        /// Maps an item type to an action that writes a new id into that type's id property. The
        /// static constructor fills it for FileManager (ContentID) and Screen (ScreenID); Panel is
        /// handled separately by the Id setter.
        /// </summary>
        private static readonly IDictionary<ScreenDesignItemType, Action<IPropertyCollection, int>> IdPropertyChange =
            new Dictionary<ScreenDesignItemType, Action<IPropertyCollection, int>>();
        /// <summary>
        /// Types whose validations are already registered; InitializeValidations registers each
        /// Type at most once for all instances.
        /// </summary>
        private static List<string> _registeredObjectName = new List<string>();
        /// <summary>
        /// Property names stripped from a child by Add through RemoveProperties; Insert does not
        /// strip them.
        /// </summary>
        private static List<string> RemovedProperties = new List<string> { "Angle" };
        /// <summary>
        /// Name cache for panel copies: DoesSuggestedNameExist fills it from the whole tree while
        /// it is empty, and GetSuggestedName appends each name it returns.
        /// </summary>
        private List<string> existingNames = new List<string>();
        [NonSerialized]
        private IApplicationEnvService appEnvService;
        /// <summary>
        /// Token id counter: GetNextTokenId pre-increments it, SetAvailableTokenId loads it from
        /// "AvailableTokenId", and GetSaveDictionary writes it only when above 0.
        /// </summary>
        private int availableTokenId;
        private string description;
        private int id;
        /// <summary>
        /// Set at the end of either constructor; until then, the Name and Description setters
        /// publish no update events, so loading data raises none.
        /// </summary>
        private bool isInitialized = false;
        private IScreenService mScreenService;
        private string name;
        private IPropertyCollection properties;
        private ObservableCollection<IPropertyObject> propertyObjects;
        /// <summary>
        /// Cached result of BelleroScript, filled on the first Script read that returns a non-null
        /// table.
        /// </summary>
        private dynamic script;
        /// <summary>
        /// Assigned eagerly in Initialize; the ValidateNameFunc getter rebuilds it only if it is
        /// null.
        /// </summary>
        private Func<string, IEnumerable<ErrorIdentifier>> validateNameFunc = null;
        private bool isLoaded;
        /// <summary>
        /// Makes AssociateErrors do its work at most once per instance.
        /// </summary>
        private bool errorsUpdated;
        /// <summary>
        /// Resolved from the locator on every access rather than cached; the same holds for
        /// onDemandValidation.
        /// </summary>
        protected IDesignTimeMetadata designTimeMetadata => DomainServiceLocator.Default.Resolve<IDesignTimeMetadata>();
        protected IOnDemandValidation onDemandValidation => DomainServiceLocator.Default.Resolve<IOnDemandValidation>();
        /// <summary>
        /// Static, and replaced by each Initialize call; the EventPublisher override returns it, so
        /// SetId and UpdateValidationFunctions publish through it.
        /// </summary>
        private static IEventPublisher serviceEventHandler;

        static Screen()
        {
            // Example: for a FileManager whose id becomes 7, this action sets
            // properties["ContentID"] to 7.
            IdPropertyChange.Add(ScreenDesignItemType.FileManager, (properties, id) => { properties["ContentID"] = id; });
            IdPropertyChange.Add(ScreenDesignItemType.Screen, (properties, id) => { properties["ScreenID"] = id; });
        }

        /// <summary>
        /// Builds an empty screen with no name, child or saved properties. The loader gets an empty
        /// dictionary, so InitOperations finds neither operations key and RootOperations becomes an
        /// empty collection. UpdatePropertiesMetadata must follow Initialize because it reads the
        /// Properties and GlobalDefaults that Initialize creates.
        /// </summary>
        public Screen(IPropertyFactory _propFactory, ITargetService service, string type, IEventPublisher _serviceEventHandler, IScriptAccessService scriptAccessService)
        {
            Initialize(_propFactory, service, type, _serviceEventHandler, scriptAccessService);
            UpdatePropertiesMetadata();
            _asyncLoader = new AsyncOperationLoader(new Dictionary<string, object>(), this, service);
            // The AsyncLoader getter waits on this task, so every read of RootOperations blocks
            // until loading has finished.
            Initialization = _asyncLoader.InitializeOperationsAsync();
            isInitialized = true;
            // Starts a thread pool task that is not awaited, so the custom validators may be
            // published after the constructor returns.
            UpdateValidationFunctions();
            // Outside build mode this reads RootOperations, which blocks the constructor until
            // operation loading finishes.
            UpdateBlocklyErrors();

        }

        /// <summary>
        /// Builds a screen from saved data. The order matters: id is set before FromDictionary,
        /// which writes it into the PanelId entry and the ScreenID or ContentID property. Children
        /// are created after the property handler is attached again. The loader starts last, with
        /// the same dictionary.
        /// </summary>
        public Screen(int _id, string type, IDictionary<string, object> data, IGraphicObjectModelFactory _modelFactory, IPropertyFactory _propFactory, ITargetService service, IEventPublisher _serviceEventHandler, IScriptAccessService scriptAccessService)
        {
            Initialize(_propFactory, service, type, _serviceEventHandler, scriptAccessService);
            modelFactory = _modelFactory;
            mScreenService = service.ScreenService;
            id = _id;
            OriginalId = _id;

            // Initialize attached OnPropertiesPropertyChanged. It is detached while FromDictionary
            // fills the collection, so loading raises no data-changed events, master screen
            // updates or SetId calls. Global defaults are rebuilt here using the Type passed to
            // the constructor; FromDictionary then takes Type from data["Type"].
            Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            CreateGlobalProperties();
            FromDictionary(data);
            UpdatePropertiesMetadata();

            // From here on, every property change reaches the master screen, id and data-changed
            // handling.
            Properties.PropertyChanged += OnPropertiesPropertyChanged;

            // Runs after the handler is attached again, so changes made while the child is added
            // are reported like normal edits.
            InitChildren(data);
            // Restores the saved counter, so ids handed out later by GetNextTokenId continue from
            // it instead of starting again at 1.
            SetAvailableTokenId(data);
            _asyncLoader = new AsyncOperationLoader(data, this, service);

            Initialization = _asyncLoader.InitializeOperationsAsync();
            isInitialized = true;
            UpdateValidationFunctions();
            UpdateBlocklyErrors();
        }

        /// <summary>
        /// Refreshes the errors of every token in every operation tree whose TokenId is above 0 and
        /// that implements ITokenValidate. It runs only when the environment service exists and
        /// reports IsBuild as false, because a null service makes the comparison false.
        /// </summary>
        private void UpdateBlocklyErrors()
        {
            if (AppEnvService?.IsBuild == false)
            {
                ObservableCollection<TokenNode> operations = RootOperations;
                if (operations == null)
                {
                    return;
                }
                operations.ForEach(x =>
                {
                    x.Flatten().Where(y => y.Token != null && y.Token.TokenId > 0).ForEach(y =>
                    {
                        (y.Token as ITokenValidate)?.UpdateErrors();
                    });
                });
            }
        }

        /// <summary>
        /// Lets subscribers veto a property change before it is applied; PreviewPropertyChanged
        /// invokes the handlers one at a time.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<PropertyChangedCancelEventArgs> PropertyChangedCancelEvent;

        public string BaseType { get; set; }

        /// <summary>
        /// Publishes ScreenDescriptionUpdate only when the value really changes, after
        /// construction, and once a publisher is set. Unlike Name, it does not check for build
        /// mode.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (SetProperty(ref description, value) && isInitialized && serviceEventHandler != null)
                {
                    serviceEventHandler.Publish(new ScreenDescriptionUpdate { ScreenModel = this });
                }
            }
        }

        /// <summary>
        /// Returns the live cache list, so callers see later additions and can change it.
        /// </summary>
        public List<string> ExistingObjectNames => existingNames;

        /// <summary>
        /// For Screen and FileManager, the setter writes ScreenID or ContentID instead of the id
        /// field. OnPropertiesPropertyChanged then calls SetId when that property changes holding a
        /// value container. Panel calls SetId directly. For any other type, only the change
        /// notification is raised and id stays the same. Example: a Screen moving from 5 to 9 sets
        /// Properties["ScreenID"] to 9, and the handler then updates the service and publishes
        /// IdChangedEvent.
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                // set id only for screen and non-screen, child data(contentID, screenID) are automatically updated by ScreenID, ContentID property
                if (id != value)
                {
                    //only update if value is different
                    ScreenDesignItemType type = CommonHelper.Parse(Type);
                    if (IdPropertyChange.ContainsKey(type))
                    {
                        IdPropertyChange[type].DynamicInvoke(Properties, value);
                    }
                    else if (type == ScreenDesignItemType.Panel)
                    {
                        SetId(value);
                    }
                    OnPropertyChanged("Id");                    
                }
            }
        }

        /// <summary>
        /// Sent as the identifier in ScreenServiceDataChangedArgs by RaiseDataChanged; subclasses
        /// can override it.
        /// </summary>
        public virtual string Identifier => Type;

        /// <summary>
        /// Set by both constructors to the loader's InitializeOperationsAsync task.
        /// </summary>
        public System.Threading.Tasks.Task Initialization { get; protected set; }

        public bool IsLoaded
        {
            get => isLoaded; set => isLoaded = value;
        }

        /// <summary>
        /// True when the id differs from OriginalId, when there is no snapshot, or when a fresh
        /// serialization differs from the snapshot. A newly built screen has an empty snapshot, so
        /// it is true. Each read serializes the whole screen, including the operations, which means
        /// waiting for the loader.
        /// </summary>
        public bool IsSaveTarget => id != OriginalId ||
                                 string.IsNullOrEmpty(OriginalSerializeData) ||
                                 !OriginalSerializeData.Equals(JsonHelper.Serialize(GetSaveDictionary(),false), StringComparison.CurrentCulture);

        public int LoadedOperationsCount { get; set; }
        public int LoadedTokenCount { get; set; }

        /// <summary>
        /// Captures oldName before SetProperty, so the three published events carry both the old
        /// name and this model. They are sent only outside build mode, after construction, and for
        /// a real change.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                string oldName = name;
                if (SetProperty(ref name, value))
                {
                    // after loaded, notify physical name changed for any update
                    if (AppEnvService?.IsBuild == false && isInitialized && serviceEventHandler != null)
                    {
                        //only update if value is different
                        serviceEventHandler.Publish(new ScreenDescriptionUpdate { ScreenModel = this });
                        serviceEventHandler.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, oldName)));
                        serviceEventHandler.Publish(new ScreenNameChanged(new PropertyObjectNameChangedArgs(this, oldName)));
                    }
                }
            }
        }

        public bool NameSupported { get; set; }
        public int OriginalId { get; set; }
        public string OriginalSerializeData { get; set; }

        /// <summary>
        /// A screen is the root of its tree: the getter always returns null and assignments are
        /// ignored.
        /// </summary>
        public IPropertyObject Parent
        {
            get { return null; }
            set { }
        }

        public IPropertyCollection Properties => properties;

        public ObservableCollection<IPropertyObject> PropertyObjects
        {
            get
            {
                return propertyObjects;
            }
            set
            {
                propertyObjects = value;
            }
        }

        /// <summary>
        /// Both the getter and the setter go through AsyncLoader, so each blocks on Initialization;
        /// the collection itself is built lazily by the loader.
        /// </summary>
        public ObservableCollection<TokenNode> RootOperations { get => AsyncLoader.RootOperations; set => AsyncLoader.RootOperations = value; }

        /// <summary>
        /// The screen is its own root; DoesSuggestedNameExist walks the tree from here.
        /// </summary>
        public IScreen RootScreen => this;

        /// <summary>
        /// The script table is cached, but every read reapplies SetGlobalScript, copying the
        /// current global definition for this Type into it. While BelleroScript returns null, the
        /// file lookup is repeated on each read.
        /// </summary>
        public dynamic Script
        {
            get
            {
                if (script == null)
                {
                    script = BelleroScript;
                }
                SetGlobalScript(script);
                return script;
            }
            // Assignments are ignored, because the script always comes from the bellero script
            // file.
            set { }
        }

        /// <summary>
        /// Template screens cannot be selected; every other Type can.
        /// </summary>
        public bool Selectable => Type != ScreenDesignItemType.Template.ToString();

        /// <summary>
        /// The getter always returns null; the setter forwards the theme only to the first child
        /// and does nothing when there are no children.
        /// </summary>
        public string Theme
        {
            get { return null; }
            set
            {
                if (PropertyObjects.Count > 0)
                {
                    PropertyObjects[0].Theme = value;
                }
            }
        }

        public string Type { get; set; }
        public bool UserCancelSave { get; set; }

        /// <summary>
        /// Merges the child objects and the properties that implement IValidate into one sequence
        /// without duplicates.
        /// </summary>
        public override IEnumerable<IValidate> ValidateTargets
        {
            get
            {
                return propertyObjects.OfType<IValidate>().Union(properties.OfType<IValidate>());
            }
        }

        /// <summary>
        /// Blocks the calling thread until operation loading ends; if loading failed, Wait rethrows
        /// the failure wrapped in an AggregateException. After Dispose it returns null.
        /// </summary>
        protected AsyncOperationLoader AsyncLoader
        {
            get
            {
                Initialization.Wait();
                return _asyncLoader;
            }
        }

        /// <summary>
        /// Always looks up the "Layout" script in the Screen directory, whatever this instance's
        /// Type is, and returns null when no file path is found.
        /// </summary>
        protected IScriptTable BelleroScript
        {
            get
            {
                string dir = ScreenDesignItemType.Screen.ToString();
                string op = "Layout";
                string filePath = ScriptFilePathHelper.GetBelleroScriptFilePath(dir, op);
                if (string.IsNullOrEmpty(filePath))
                {
                    return null;
                }
                return scriptAccessService.Get(filePath, false);
            }
        }

        /// <summary>
        /// Returns the shared static publisher set by the most recent Initialize call.
        /// </summary>
        protected override IEventPublisher EventPublisher => serviceEventHandler;

        protected Func<string, IEnumerable<ErrorIdentifier>> ValidateNameFunc
        {
            get => validateNameFunc ?? (validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessService, "GetValidateNameFunctionOfScreen"));
        }

        /// <summary>
        /// Resolved once from the locator and then cached. The field is NonSerialized, so a
        /// deserialized copy resolves it again.
        /// </summary>
        private IApplicationEnvService AppEnvService
        {
            get => appEnvService ?? (appEnvService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());
        }

        /// <summary>
        /// Uses the service passed to the constructor, and falls back to resolving the target
        /// service when that is null.
        /// </summary>
        private IScreenService ScreenService => mScreenService ?? (mScreenService = DomainServiceLocator.Default.Resolve<ITargetService>()?.ScreenService);

        /// <summary>
        /// Pre-increments the counter: with the counter at 4, the call stores 5 and returns 5. On a
        /// new screen, the first id handed out is 1.
        /// </summary>
        public int GetNextTokenId()
        {
            return ++availableTokenId;
        }
        /// <summary>
        /// Example: a "Screen" with Id 12 gives "Screen_Screen_12_". The last slot is always empty.
        /// </summary>
        public override string FeedbackItemIdentifier => string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", FeedbackItemType.Screen, Type, Id, string.Empty);

        public override FeedbackItemType FeedbackItemType => FeedbackItemType.Screen;
        /// <summary>
        /// Passed to the validators as the "IsSimulationValidation" parameter in ValidateProperty.
        /// </summary>
        bool IsSimulationValidation { get; set; }

        /// <summary>
        /// Ignores null. Makes this screen the parent, strips the names in RemovedProperties,
        /// appends the model, then runs the script's SetAlignmentToTopLeft on it, if the script
        /// defines one.
        /// </summary>
        public void Add(IPropertyObject model)
        {
            if (model == null)
            {
                return;
            }
            model.Parent = this;
            RemoveProperties(model);
            PropertyObjects.Add(model);
            SetAlignmentToTopLeft(model);
        }

        /// <summary>
        /// Copies the screen by round-tripping GetSaveDictionary through the static model factory
        /// with the same id, then copies Description and OriginalId explicitly.
        /// </summary>
        public virtual IScreen CloneScreen()
        {
            IScreen cloneScreen = modelFactory.CreateScreenModelFromData(Id, GetSaveDictionary());
            cloneScreen.Description = Description;
            cloneScreen.OriginalId = OriginalId;
            return cloneScreen;
        }

        /// <summary>
        /// Detaches the property change handler and marks the screen as not loaded before disposing
        /// the properties and children, so RaiseDataChanged no longer adds it to the modified
        /// screens.
        /// </summary>
        public void Dispose()
        {
            if (Properties != null)
            {
                Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            }
            this.IsLoaded = false;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the Panel and PanelLinked copy types are checked; every other type returns false.
        /// The cache is filled once, from the names of this screen and all its descendants, and is
        /// then reused.
        /// </summary>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            switch (modelType)
            {
                case CopyModelType.Panel:
                case CopyModelType.PanelLinked:
                    if (existingNames.Count == 0)
                    {
                        existingNames = RootScreen.DescendantsAndSelf(pObj => pObj.Name).ToList();
                    }

                    return existingNames.Contains(suggestedNewName);
                default:
                    return false;
            }
        }

        /// <summary>
        /// When CanValidateModel allows it, runs the simulation property validation first, so the
        /// base list includes those results.
        /// </summary>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            if (CanValidateModel())
            {
                ValidateIconPathProperty(Type);
            }

            return base.GetErrors();
        }

        /// <summary>
        /// A loaded screen returns itself. Otherwise the id may come as an IntValue or a plain int,
        /// and the service is asked for the element with that id and this screen's type. Example:
        /// IntValue 3 on an unloaded Screen gives ScreenService.GetElement(3, Screen). Any other
        /// argument gives null.
        /// </summary>
        public virtual IScreen GetLoadedScreen(object idObj)
        {
            if (IsLoaded)
            {
                return this;
            }

            int? id = (idObj as IntValue)?.Value;
            if (id != null)
            {
                return ScreenService.GetElement(id.Value, CommonHelper.Parse(Type));
            }

            else if (idObj is int intValue)
            {
                return ScreenService.GetElement(intValue, CommonHelper.Parse(Type));
            }

            return null;
        }

        /// <summary>
        /// Writes Type and Name, AvailableTokenId only when above 0, and Description with null
        /// turned into an empty string. Then come the non-default properties with values, only the
        /// first child object under "GraphicalObjects", and the operations under "ListOperations".
        /// Reading RootOperations blocks until loading has ended. IsSaveTarget compares the
        /// serialized form of this result.
        /// </summary>
        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = new Dictionary<string, object>();
            saveDictionary["Type"] = Type;
            saveDictionary["Name"] = Name;

            if (availableTokenId > 0)
            {
                saveDictionary["AvailableTokenId"] = availableTokenId;
            }

            saveDictionary["Description"] = string.IsNullOrEmpty(Description) ? string.Empty : Description;

            if (Properties != null)
            {
                List<object> propertyList = new List<object>();
                // Default-valued or null properties are left out; loading gets them back by
                // merging with the global defaults in FromDictionary.
                foreach (IProperty property in Properties.Where(x => !x.IsDefault && x.Value != null))
                {
                    propertyList.Add(property.GetSaveDictionary());
                }
                if (propertyList.Count > 0)
                {
                    saveDictionary["Properties"] = propertyList;
                }
            }
            if (PropertyObjects != null)
            {
                IPropertyObject propertyObject = PropertyObjects.FirstOrDefault();
                if (propertyObject != null)
                {
                    saveDictionary.Add("GraphicalObjects", propertyObject.GetSaveDictionary());
                }

            }

            if (RootOperations != null)
            {
                // Operations are always saved in the list form, which InitOperations reads when
                // there is no "Operations" key.
                var tokens = ToaSerializer.GetOperations(RootOperations, DomainServiceLocator.Default.Resolve<ITargetService>(), this);
                if (tokens != null)
                {
                    saveDictionary.Add("ListOperations", tokens);
                }
            }

            return saveDictionary;
        }

        /// <summary>
        /// Asks the naming helper for the next free name, with no upper limit on the counter, and
        /// records any non-blank result in the name cache.
        /// </summary>
        public string GetSuggestedName(string suggestedName, CopyModelType copyModelType)
        {
            string newName = NamingServiceHelper.GetNextAvailableName(this, suggestedName, int.MaxValue, copyModelType);
            if (!string.IsNullOrWhiteSpace(newName))
            {
                existingNames.Add(newName);
            }
            return newName;
        }

        /// <summary>
        /// Same as Add but at a given position, and it does not strip the names in
        /// RemovedProperties. An index outside the collection makes ObservableCollection throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int index, IPropertyObject model)
        {
            if (model == null)
            {
                return;
            }

            model.Parent = this;
            PropertyObjects.Insert(index, model);
            SetAlignmentToTopLeft(model);
        }

        /// <summary>
        /// Assigns the value directly and raises a change for the property name; no cancel handler
        /// is asked, and the result is always true.
        /// </summary>
        public virtual bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            property.Value = value;
            OnPropertyChanged(property.Name);
            return true;
        }

        /// <summary>
        /// FileManager screens are skipped. For every other type, all value-container properties,
        /// including nested ones, are pushed to the master screen. When there is no master screen,
        /// the recursive helper does nothing because of its null-conditional call.
        /// </summary>
        public virtual void UpdateMasterScreen()
        {
            if (Type == ScreenDesignItemType.FileManager.ToString())
            {
                return;
            }

            IMasterScreen masterScreen = ScreenService?.GetMasterScreen(id);
            UpdateMasterScreen(masterScreen, Properties);
        }
        /// <summary>
        /// Pushes one property to the master screen under this screen's id; nothing happens for
        /// FileManager screens or when no master screen exists.
        /// </summary>
        public virtual void UpdateMasterScreenProperties(string propertyName, object data)
        {
            if (Type == ScreenDesignItemType.FileManager.ToString())
            {
                return;
            }
            IMasterScreen masterScreen = ScreenService?.GetMasterScreen(id);
            if (masterScreen == null)
            {
                return;
            }

            masterScreen.UpdateScreenProperties(propertyName, data, id);
        }

        /// <summary>
        /// Walks the object and all its descendants and finds every bindable property whose value
        /// is a binding. The optional callback may supply a replacement binding; a result that is
        /// not an IBinding keeps the original. The binding source's dictionary is then stamped with
        /// this screen's Id, Type and Name. Example: a screen with id 4 and Type "Screen" writes
        /// PanelId=4 and Type="Screen".
        /// </summary>
        public void UpdatePropertyBindingInfo(IPropertyObject propertyObject, Func<IProperty, object> newBindingCallback = null)
        {
            foreach (var po in propertyObject.DescendantsAndSelf())
            {
                if (po?.Properties?.Count > 0)
                {
                    IEnumerable<IBindableProperty> itemList = po.EnumerateProperties().OfType<IBindableProperty>().Where(p => p.Value is IBinding);
                    if (itemList != null)
                    {
                        foreach (IBindableProperty property in itemList)
                        {
                            if (property.Value is IBinding binding)
                            {
                                if (newBindingCallback != null)
                                {
                                    binding = newBindingCallback(property) as IBinding ?? binding;
                                }

                                Dictionary<string, object> resrouce = binding.Source.SourceValue?.ToDictionary();
                                if (resrouce != null)
                                {
                                    resrouce["PanelId"] = Id;
                                    resrouce["Type"] = Type;
                                    resrouce["PanelName"] = Name;
                                    binding.Source?.SetSourceValue(resrouce);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a ScreenFeedbackItem for this screen's Id and Type under the given property name.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new ScreenFeedbackItem(errorIdentifier, Id, 0, string.Empty, propertyName, Type);
        }
        /// <summary>
        /// Validates each property that the validator lists as a simulation property for the given
        /// type, with the simulation flag on, replacing earlier results. The flag is reset
        /// afterwards without a finally block; OnSimulationValidation adds one.
        /// </summary>
        public void ValidateIconPathProperty(string type)
        {
            IsSimulationValidation = true;
            IEnumerable<string> propertyList = Validator?.GetSimulationValidationProperty(type);
            if (propertyList != null)
            {
                foreach (string prop in propertyList)
                {
                    UpdateValidationResults(prop, ValidateProperty(prop), true);
                }
            }
            IsSimulationValidation = false;
        }

        /// <summary>
        /// Runs the four collection-level checks that ValidateProperty routes by name, then the
        /// radio button check on the root screen.
        /// </summary>
        public void ValidateScreenObjectCount()
        {
            UpdateValidationResults("PropertyObjects", ValidateProperty("PropertyObjects"), true);
            UpdateValidationResults("WebBrowser", ValidateProperty("WebBrowser"), true);
            UpdateValidationResults("PictureDisplay", ValidateProperty("PictureDisplay"), true);
            UpdateValidationResults("FileManager", ValidateProperty("FileManager"), true);
            ValidationHelper.ValidateRadioButton(RootScreen);
        }
        /// <summary>
        /// Loads the global property definitions named after Type, for example
        /// "ScreenGlobalPropertyDefinition" for a Screen, as GlobalDefaults, then applies the
        /// design-time metadata to the properties. Reading Script here also caches the script and
        /// copies the global definition into it, so scriptAccessService must already be set.
        /// </summary>
        protected void CreateGlobalProperties()
        {
            IList<IProperty> globalProperties = propFactory.GetGlobalProperties($"{ Type}GlobalPropertyDefinition");
            Properties.GlobalDefaults = globalProperties;

            // design time modification
            IScriptAccessInfo scriptInfo = new ScriptAccessInformation(Script, "CategoryDefinition");
            if (scriptInfo != null && scriptInfo.Script != null && Properties!=null)
            {
                designTimeMetadata?.Update(scriptInfo, Properties, Type);
            }
        }

        /// <summary>
        /// Takes Type, Name and Description through SetProperties, which throws when "Type" is
        /// missing. It then builds a list from the current non-null properties and merges the
        /// global defaults into it, then the saved "Properties" list, in that order. The result is
        /// converted through the property factory, together with this screen's id and name, and
        /// added. Finally the id is written into ScreenID or ContentID.
        /// </summary>
        protected void FromDictionary(IDictionary<string, object> data)
        {
            SetProperties(data);

            // Merge with all possible properties and their values (properties from the panel that were picked up from a newer version (and thus) do not contain explicit value data
            // or are
            var propertyList = new List<object>();
            var defaultList = new List<object>();
            if (Properties?.Any() == true)
            {
                foreach (IProperty property in Properties.Where(x => x.Value != null))
                {
                    propertyList.Add(property.GetSaveDictionary());
                }
            }

            if (Properties?.GlobalDefaults != null)
            {
                foreach (var p in Properties.GlobalDefaults.Where(x => x.Value != null))
                {
                    defaultList.Add(p.GetSaveDictionary());
                }
            }

            Common.MergeData(propertyList, defaultList);

            // A "Properties" value that is not an IList<object> is passed on as null.
            if (data.ContainsKey("Properties"))
            {
                Common.MergeData(propertyList, data["Properties"] as IList<object>);
            }

            var propertyData = new Dictionary<string, object>
            {
                { "Properties", propertyList },
                { "PanelId", id },
            };
            if (data.ContainsKey("Name"))
            {
                propertyData.Add("TargetName", data["Name"]);
            }

            IList <IProperty> convertedProperties = propFactory.GetPropertiesFromData(propertyData);
            convertedProperties?.ForEach(p => Properties.Add(p));

            ScreenDesignItemType type = CommonHelper.Parse(Type);
            if (IdPropertyChange.ContainsKey(type))
            {
                // Called directly, unlike the DynamicInvoke in the Id setter. In the data
                // constructor the change handler is detached at this point, so this write does not
                // call SetId.
                IdPropertyChange[type](Properties, id);
            }

            (convertedProperties as IDisposable)?.Dispose();
            AddErrorOnModel(FeedbackItemType.Screen);
        }

        /// <summary>
        /// A change to "PropertyObjects" makes the four collection-level checks run again; any
        /// other name depends only on itself.
        /// </summary>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            List<string> dependentProperties = new List<string>();
            if (propertyName == "PropertyObjects")
            {
                dependentProperties.Add("ScreenObjects");
                dependentProperties.Add("WebBrowser");
                dependentProperties.Add("PictureDisplay");
                dependentProperties.Add("FileManager");
            }
            else
            {
                dependentProperties.Add(propertyName);
            }

            return dependentProperties;
        }

        /// <summary>
        /// A screen with an id of 0 or less has no stored errors and gets null. Otherwise only
        /// Screen feedback items for this id, property name and Type with an empty ModelName are
        /// returned. When the target service or its result is null, the base lookup is used.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            if (this.Id <= 0)
            {
                return null;
            }

            return TargetService?.GetFeedbackItemsByType(FeedbackItemType.Screen)
                ?.Cast<ScreenFeedbackItem>()
                .Where(item => item.ScreenId == this.Id && item.PropertyName == propertyName && item.PanelType == this.Type && item.ModelName == string.Empty) ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Creates the child only when the "GraphicalObjects" dictionary has a "Type" entry.
        /// PanelId and ScreenDesignItemType are then stamped into the caller's dictionary itself.
        /// The child is added through Add, so "Angle" is stripped and alignment applied, and its
        /// errors are associated.
        /// </summary>
        protected void InitChildren(IDictionary<string, object> data)
        {
            // A missing "GraphicalObjects" key or a value that is not a dictionary just means
            // there are no children.
            IDictionary<string, object> dictionary = (data.ContainsKey("GraphicalObjects") ? data["GraphicalObjects"] : null) as IDictionary<string, object>;
            if (dictionary == null)
            {
                return;
            }
            object typeName;
            if (dictionary.TryGetValue("Type", out typeName))
            {
                if (dictionary.ContainsKey("PanelId"))
                {
                    dictionary["PanelId"] = id;
                }
                else
                {
                    dictionary.Add("PanelId", id);
                }
                if (dictionary.ContainsKey("ScreenDesignItemType"))
                {
                    dictionary["ScreenDesignItemType"] = Type;
                }
                else
                {
                    dictionary.Add("ScreenDesignItemType", Type);
                }
                IPropertyObject loadedChild = modelFactory.CreateModelFromData(typeName.ToString(), dictionary, ModelType.Default);
                loadedChild.Parent = this;
                Add(loadedChild);
                AssociateErrors(loadedChild);
            }
        }

        /// <summary>
        /// Throws when the definitions table is null. The collection is wrapped in a placeholder
        /// property so the tree walk can pair definition tables with properties by Name, starting
        /// from the root pair. For every pair whose table has a "Validation" key, a
        /// ValidationAddedEvent is published on a thread pool task, and the whole method completes
        /// only after all of them have.
        /// </summary>
        protected async System.Threading.Tasks.Task InitializeValidationAsync(IScriptTable definitionsTable, IPropertyCollectionCore collection)
        {
            if (definitionsTable == null)
            {
                throw new ArgumentNullException(nameof(definitionsTable));
            }
            var manager = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();

            var property = new Property("Dummy");
            property.Value = new PropertyCollectionCore(collection.ToArray(), true);
            await Tuple.Create(definitionsTable, (IProperty)property).Descendants(x => GetChildren(x)).Where(x => x.Item1.ContainsKey("Validation")).ToArray().ForEachAsync(async x =>
            {
                await Task.Run(() => serviceEventHandler.Publish(new ValidationAddedEvent(this, x.Item2, new ReadOnlyDictionary<string, object>(x.Item1["Validation"].Mapping()))));
            });
        }

        /// <summary>
        /// Forwards this Type and the script to the validator, which does nothing when no validator
        /// exists.
        /// </summary>
        public void InitializeSimulationValidationProperties()
        {
            Validator?.InitializeSimulationValidationProperties(Type, Script);
        }

        public void InitializeValidation()
        {
            InitializeValidations();
        }

        /// <summary>
        /// Loaded errors are the stored feedback items that GetExistingErrors filters for this
        /// screen.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> LoadErrors(string propertyName)
        {
            return this.GetExistingErrors(propertyName);
        }
        /// <summary>
        /// Applies the replacement to every OneLineFreehand token in every operation tree; reading
        /// RootOperations waits for loading to end.
        /// </summary>
        public void ReplaceFreeBlockStatements(string findingString, string replacedString)
        {
            foreach (var operation in this.RootOperations.SelectMany(x => x.Flatten()).Where(x => x.Token?.Type == TokenTypes.OneLineFreehand))
            {
                (operation.Token as OneLineFreehandToken)?.ReplaceStatements(findingString, replacedString);
            }

        }

        /// <summary>
        /// Only the first child is passed on, and AssociateErrors does its work once per instance,
        /// so later calls do nothing.
        /// </summary>
        public void UpdateErrors()
        {
            IPropertyObject firstObject = PropertyObjects?.FirstOrDefault();
            if (firstObject != null)
            {
                AssociateErrors(firstObject);
            }
        }

        /// <summary>
        /// The finally block makes sure the simulation flag is cleared even if validation throws;
        /// the result is HasErrosWithoutWarning.
        /// </summary>
        protected override bool OnSimulationValidation()
        {
            try
            {
                IsSimulationValidation = true;
                ValidateIconPathProperty(Type);
            }
            finally
            {
                IsSimulationValidation = false;
            }
            return HasErrosWithoutWarning;
        }

        /// <summary>
        /// Invokes the cancel handlers one at a time and stops at the first that sets Cancel.
        /// Example: with three handlers where the second cancels, the third is never called and the
        /// method returns false, blocking the change. With no handlers, it returns true.
        /// </summary>
        protected override bool PreviewPropertyChanged<T>(string propertyName, T value)
        {
            bool cancel = false;
            if (PropertyChangedCancelEvent != null)
            {
                PropertyChangedCancelEventArgs cancelArgs = new PropertyChangedCancelEventArgs(propertyName, value);
                foreach (var i in PropertyChangedCancelEvent.GetInvocationList())
                {
                    i.DynamicInvoke(this, cancelArgs);
                    if (cancelArgs.Cancel)
                    {
                        cancel = true;
                        break;
                    }
                }
            }
            return !cancel;
        }

        /// <summary>
        /// Publishes through the publisher resolved from the locator, not the static one. Only
        /// loaded screens are added to the generator's modified screens, and the base notification
        /// always runs.
        /// </summary>
        protected override void RaiseDataChanged(string propertyName)
        {
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new ScreenServiceDataChangedArgs(Id, Identifier, propertyName));
            if (IsLoaded)
            {
                ScreenGeneratorHelper.Instance.AddModifiedScreen(this);
            }
            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Copies the Type's global property definition from the global script into the given
        /// table, as a wrapped table when it is one and as a plain value otherwise. It does nothing
        /// without a script access service or when the global script has no such entry.
        /// </summary>
        protected void SetGlobalScript(IScriptTable table)
        {
            if (scriptAccessService == null)
            {
                return;
            }

            IScriptTable global = scriptAccessService.GetGlobal(string.Empty);

            if (global.ContainsKey($"{Type}GlobalPropertyDefinition"))
            {
                IScriptTable definition = global.Invoke($"{Type}GlobalPropertyDefinition");
                if (definition != null)
                {
                    if (definition.IsTable())
                    {
                        table.SetMemberValue($"{Type}GlobalPropertyDefinition", definition.GetWrappedTable());
                    }
                    else
                    {
                        table.SetMemberValue($"{Type}GlobalPropertyDefinition", definition.ToValue());
                    }
                }
            }
        }

        /// <summary>
        /// Value-container properties are sent to the master screen under their own name, and
        /// nested collections are walked recursively. A null master screen makes every update a
        /// no-op.
        /// </summary>
        protected void UpdateMasterScreen(IMasterScreen masterScreen, IPropertyCollectionCore propertyCollection)
        {
            if (propertyCollection.Any())
            {
                foreach (var property in propertyCollection)
                {
                    if (property.Value is IValueContainer container)
                    {
                        masterScreen?.UpdateScreenProperties(property.Name, container, id);
                    }
                    else if (property.Value is IPropertyCollectionCore childrenCollection)
                    {
                        UpdateMasterScreen(masterScreen, childrenCollection);
                    }
                }
            }
        }

        /// <summary>
        /// Asks on-demand validation for a validator specific to the property, then validates the
        /// container's Data, or the raw value when the value is not a container. Each error becomes
        /// feedback under the property's full name and is added only if an equal item is not
        /// already in the list.
        /// </summary>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null && Validator != null)
            {
                IValidator propertyValidator = onDemandValidation?.GetPropertyValidator(Script, propertyObject, validateProperty, $"{Type}GlobalPropertyDefinition");
                Validator.ValidateWithParameters(propertyObject, validateProperty, (validateProperty.Value is IValueContainer) ? (validateProperty.Value as IValueContainer).Data : validateProperty.Value, new ReadOnlyDictionary<string, object>(parameter), propertyValidator).ForEach(error =>
                {
                    IFeedbackItem feedback = CreateFeedbackItem(validateProperty.GetFullName(), error);
                    if (!errs.Contains(feedback))
                    {
                        errs.Add(feedback);
                    }
                });
            }
        }

        /// <summary>
        /// Throws for a null or empty name. PropertyObjects, WebBrowser, PictureDisplay and
        /// FileManager run collection-level checks, the first on this screen and the rest on
        /// RootScreen(). "Name" then uses the script's name function. Any other name is split on
        /// dots into a path: "A.B" looks up child B of property A. Bound properties and missing
        /// paths add no errors.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var errs = new List<IFeedbackItem>();

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (propertyName == "PropertyObjects")
            {
                Validator?.Validate(GetType().Name, "ScreenObjects", this)?.ForEach(error =>
                {
                    errs.Add(new ScreenFeedbackItem(error, Id, 0, string.Empty, propertyName, Type));
                });
            }
            else if (propertyName == "WebBrowser")
            {
                Validator?.Validate(GetType().Name, "WebBrowser", this.RootScreen())?.ForEach(error =>
                {
                    errs.Add(new ScreenFeedbackItem(error, Id, 0, string.Empty, propertyName, Type));
                });
            }
            else if (propertyName == "PictureDisplay")
            {
                Validator?.Validate(GetType().Name, "PictureDisplay", this.RootScreen())?.ForEach(error =>
                {
                    errs.Add(new ScreenFeedbackItem(error, Id, 0, string.Empty, propertyName, Type));
                });
            }
            else if (propertyName == "FileManager")
            {
                Validator?.Validate(GetType().Name, "FileManager", this.RootScreen())?.ForEach(error =>
                {
                    errs.Add(new ScreenFeedbackItem(error, Id, 0, string.Empty, propertyName, Type));
                });
            }

            // single or panel level
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                IProperty property = PropertyCollectionExtensions.GetProperty(Properties, propertyName.Split(new char[] { '.' }));
                if (property != null && !(property.Value is IBinding))
                {
                    UpdatePropertyErrors(this, errs, property, new Dictionary<string, object>
                    {
                        {"Property", property},
                        {"PropertyObject", this},
                        {"IsSimulationValidation",IsSimulationValidation }
                    });
                }
            }
            SkipValidation(propertyName);
            return errs;
        }

        /// <summary>
        /// Returns an empty list when any part of the pair is missing or the property has no
        /// children. Otherwise it descends by matching script entries to properties through their
        /// "Name" value, compared with ordinal case.
        /// </summary>
        private static IEnumerable<Tuple<IScriptTable, IProperty>> GetChildren(Tuple<IScriptTable, IProperty> table)
        {
            if (table == null || table.Item1 == null || table.Item2 == null || table.Item2.Children == null || !table.Item2.Children.Any())
            {
                return new List<Tuple<IScriptTable, IProperty>>();
            }
            Func<IScriptTable, IProperty, bool> isSameName = (s, p) => string.Equals(s["Name"].ToValue<string>(), p.Name, StringComparison.Ordinal);
            return TreeModelHelper.GetPropertyType(table, isSameName, GetPropertyList);
        }

        /// <summary>
        /// For each child table of the script, pairs each property child with the first of that
        /// table's children whose "Name" matches. Example: a table with children named X and Y, and
        /// properties Y and Z, give one pair, Y's table with Y.
        /// </summary>
        private static IEnumerable<Tuple<IScriptTable, IProperty>> GetPropertyList(IProperty property, IScriptTable script)
        {
            var result = new List<Tuple<IScriptTable, IProperty>>();
            Func<IScriptTable, IProperty, bool> isSameName = (s, p) => string.Equals(s["Name"].ToValue<string>(), p.Name, StringComparison.Ordinal);
            foreach (var item in script.Children)
            {
                var matchedPairs = property.Children.Where(x => item.Children.Any(s => isSameName(s, x))).Select(x => Tuple.Create(item.Children.First(s => isSameName(s, x)), x)).ToList();
                result.AddRange(matchedPairs);
            }
            return result;
        }

        /// <summary>
        /// Runs once per instance and only outside build mode. WebBrowser, PictureDisplay and
        /// FileManager descendants are registered with the screen generator for this id and root
        /// type, and every IModelValidate descendant adds its errors as Screen feedback.
        /// </summary>
        private void AssociateErrors(IPropertyObject propertyObject)
        {
            if (AppEnvService?.IsBuild == false && !errorsUpdated)
            {
                errorsUpdated = true;
                propertyObject.Descendants().OfType<IModelValidate>().ForEach(x =>
                {
                    if (x is IPropertyObject propObj)
                    {
                        if (propObj.Type == "WebBrowser" || propObj.Type == "PictureDisplay" || propObj.Type == "FileManager")
                        {
                            ScreenGeneratorHelper.Instance.PropertyObjectAddForScreenContent(id, this.RootScreen()?.Type, propObj.Type);
                        }
                    }
                    x.AddErrorOnModel(FeedbackItemType.Screen);
                });
            }
        }

        /// <summary>
        /// Unhooks error notification before disposing the properties, disposes every child, then
        /// empties the child list and drops the loader, so RootOperations can no longer be read.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (properties != null)
                {
                    Properties.NotifyError -= Properties_NotifyError;
                    properties.Dispose();
                }
                foreach (IPropertyObject po in PropertyObjects)
                {
                    po.Dispose();
                }
                PropertyObjects.Clear();
                _asyncLoader = null;
            }
        }

        /// <summary>
        /// Reading Script also reapplies the global definition to the cached table.
        /// </summary>
        private object GetScript()
        {
            return Script;
        }

        /// <summary>
        /// Setup shared by both constructors. OriginalId -1 and an empty snapshot make IsSaveTarget
        /// true until the caller sets them. scriptAccessService and Type must be set before
        /// CreateGlobalProperties, because it reads Script and the Type-based definition name. The
        /// property collection is linked back to this screen before the handlers are attached.
        /// </summary>
        private void Initialize(IPropertyFactory _propFactory, ITargetService service, string type, IEventPublisher _serviceEventHandler, IScriptAccessService _scriptAccessService)
        {
            NameSupported = true;
            propFactory = _propFactory;
            serviceEventHandler = _serviceEventHandler;
            scriptAccessService = _scriptAccessService;
            OriginalId = -1;
            OriginalSerializeData = string.Empty;
            UserCancelSave = false;
            Type = type;
            BaseType = "Screen";
            PropertyObjects = new ObservableCollection<IPropertyObject>();
            properties = new PropertyCollection();
            properties.GetPropertyObject = () => this;
            mScreenService = service.ScreenService;
            CreateGlobalProperties();

            Properties.PropertyChanged += OnPropertiesPropertyChanged;
            Properties.NotifyError += Properties_NotifyError;

            validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessService, "GetValidateNameFunctionOfScreen");
        }

        /// <summary>
        /// Registers validations once per Type for the whole process through the static list,
        /// including when the script has no global definition for it. Otherwise the definitions are
        /// published and the caller waits for them.
        /// </summary>
        private void InitializeValidations()
        {
            if (_registeredObjectName.Contains(Type))
            {
                return;
            }

            if (!_registeredObjectName.Contains(Type))
            {
                _registeredObjectName.Add(Type);
            }

            if (Script.ContainsKey($"{Type}GlobalPropertyDefinition"))
            {
                IScriptTable globaldefinition = Script[$"{Type}GlobalPropertyDefinition"] as IScriptTable;
                var task = Task.Run(() => InitializeValidationAsync(globaldefinition, this.Properties));
                // Blocks until every validation event has been published; a failure is rethrown
                // wrapped in an AggregateException.
                task.Wait();
            }
        }

        /// <summary>
        /// Marks a changed property as default when its new value matches its default, then raises
        /// a change for ActualPropertyName, or for an empty name when the event does not carry one.
        /// </summary>
        private void OnEachPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IProperty l_sender)
            {
                l_sender.IsDefault = l_sender.Value.IsSame(this.DefaultOf(l_sender)?.Value);
            }
            string propertyName = (e as PropertyChangedWithNameEventArgs)?.ActualPropertyName ?? string.Empty;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// For events that carry a name, a value-container property is pushed to the master screen.
        /// A ScreenID or ContentID change also moves the id through SetId, which needs the
        /// container's Data to be a boxed int or the cast throws. Data-changed is then raised.
        /// </summary>
        private void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnEachPropertyChanged(sender, e);
            PropertyChangedWithNameEventArgs propertyChangedEventArgs = e as PropertyChangedWithNameEventArgs;
            if (propertyChangedEventArgs != null)
            {
                string propertyName = propertyChangedEventArgs.ActualPropertyName;

                IProperty property = sender as IProperty;
                if (property?.Value is IValueContainer valueContainer)
                {
                    UpdateMasterScreenProperties(property.Name, valueContainer);
                    if (property.Name == "ScreenID" || property.Name == "ContentID")
                        SetId((int)valueContainer.Data);
                }

                RaiseDataChanged(propertyName);
            }
        }

        /// <summary>
        /// An empty or "Dispose" message key turns this property's existing errors into Error-level
        /// items again. Any other error is kept unless the property is hidden and the level is
        /// below Error. A "Dispose" key passes false when storing the results. A notification
        /// without an ErrorIdentifier stores an empty list for the property.
        /// </summary>
        private void Properties_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            if (sender is IProperty property)
            {
                List<IFeedbackItem> errors = new List<IFeedbackItem>();
                string propertyName = property.GetFullName();
                if (e.errorIdentifier is ErrorIdentifier localErrorIdentifier)
                {
                    if (string.IsNullOrEmpty(localErrorIdentifier.ErrorMessageKey) || localErrorIdentifier.ErrorMessageKey == "Dispose")
                    {
                        IEnumerable<IFeedbackItem> existingErrors = GetErrors(propertyName)?.OfType<IFeedbackItem>();
                        if (existingErrors != null)
                        {
                            foreach (IFeedbackItem error in existingErrors)
                            {
                                errors.Add(CreateFeedbackItem(propertyName, new ErrorIdentifier(ErrorLevels.Error, error?.Identifier?.ErrorMessageKey)));
                            }
                        }
                    }
                    else if (!property.Hidden || localErrorIdentifier.Level == ErrorLevels.Error)
                    {
                        errors.Add(CreateFeedbackItem(propertyName, localErrorIdentifier));
                    }

                    UpdateValidationResults(propertyName, errors, localErrorIdentifier.ErrorMessageKey != "Dispose");
                }
                else
                {
                    UpdateValidationResults(property.GetFullName(), errors, true);
                }
            }
        }

        /// <summary>
        /// Removes at most one property for each listed name: the first one found.
        /// </summary>
        private void RemoveProperties(IPropertyObject model)
        {
            if (model.Properties == null)
            {
                return;
            }

            foreach (var name in RemovedProperties)
            {
                if (model.Properties.Any(x => x.Name == name))
                {
                    model.Properties.Remove(model.Properties.First(x => x.Name == name));
                }
            }
        }

        /// <summary>
        /// For each child of the container, gives every property in each row of its "Columns" value
        /// the parent of the default column entry whose value equals that row's "Name" value. When
        /// no entry matches, the parent becomes null.
        /// </summary>
        private void ReOrderColumnsParent(IPropertyObject containerObject)
        {
            if (containerObject?.PropertyObjects == null)
            {
                return;
            }

            foreach (var columnObject in containerObject.PropertyObjects)
            {
                if (columnObject.Properties != null)
                {
                    var columns = (columnObject.Properties.Defaults?.Where(c => c.Name.Equals("Columns")).FirstOrDefault());
                    // reset parent
                    var targetColumn = columnObject.Properties.Where(c => c.Name.Equals("Columns")).FirstOrDefault();

                    if (columns != null && targetColumn != null)
                    {
                        if (targetColumn.Value is IEnumerable<IPropertyCollectionCore> loadedChilren)
                        {
                            foreach (var propertyCollection in loadedChilren)
                            {
                                foreach (var property in propertyCollection)
                                {
                                    property.Parent = columns.Value.Children.Where(dp => dp.Value.Equals(propertyCollection.Where(prop => prop.Name == "Name").FirstOrDefault()?.Value)).FirstOrDefault()?.Parent;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the script is a table that defines SetAlignmentToTopLeft.
        /// </summary>
        private void SetAlignmentToTopLeft(IPropertyObject model)
        {
            if (Script is IScriptTable script && script.ContainsKey("SetAlignmentToTopLeft"))
            {
                script.Invoke("SetAlignmentToTopLeft", model);
            }
        }

        /// <summary>
        /// The service is told about the change while the field still holds the old id, then
        /// IdChangedEvent carries both ids and the Type. Example: 5 to 9 calls UpdateScreenID(5, 9,
        /// Type) and then publishes (5, 9).
        /// </summary>
        private void SetId(int newId)
        {
            int oldId = id;
            ScreenService.UpdateScreenID(id, newId, Type);
            id = newId;
            EventPublisher.Publish(Interface.EventHandlers.IdChangedEvent.CreateEvent(new IdChangedEventArgs(oldId, newId, Type)));
        }

        /// <summary>
        /// Null data or a missing "Type" key throws ArgumentException. Name and Description are
        /// optional, and a non-string value becomes null through the as casts.
        /// </summary>
        private void SetProperties(IDictionary<string, object> data)
        {
            if (data == null || !data.ContainsKey("Type"))
            {
                throw new ArgumentException();
            }
            Type = data["Type"] as string;

            if (data.ContainsKey("Name"))
            {
                Name = data["Name"] as string;
            }
            if (data.ContainsKey("Description"))
            {
                Description = data["Description"] as string;
            }
        }

        /// <summary>
        /// Applies the design-time category metadata to both the global defaults and the live
        /// properties.
        /// </summary>
        private void UpdatePropertiesMetadata()
        {
            // design time modification
            designTimeMetadata?.Update(new ScriptAccessInformation(Script, "CategoryDefinition"), Properties.GlobalDefaults, Type);
            designTimeMetadata?.Update(new ScriptAccessInformation(Script, "CategoryDefinition"), Properties, Type);
        }

        /// <summary>
        /// Accepts any value whose invariant text is an integer, so 12 or "12" give 12. Text that
        /// is not an integer throws FormatException, and a value too large for an int throws
        /// OverflowException. A missing key leaves the counter unchanged.
        /// </summary>
        private void SetAvailableTokenId(IDictionary<string, object> data)
        {
            if (data.TryGetValue("AvailableTokenId", out object value))
            {
                availableTokenId = int.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// On a background task, publishes the ScreenObjects and WebBrowser custom validators, when
        /// they exist, under the runtime type name with an empty parameter set. The constructors do
        /// not wait for this.
        /// </summary>
        private void UpdateValidationFunctions()
        {
            Task.Run(() =>
            {
                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> screenObjectValidator = ScreenValidator.GetValidationFunction("ScreenObjects");
                if (screenObjectValidator != null)
                {
                    EventPublisher?.Publish(new CustomValidationAddedEvent(GetType()?.Name, "ScreenObjects", screenObjectValidator, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                }

                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> webBrowserValidator = ScreenValidator.GetValidationFunction("WebBrowser");
                if (webBrowserValidator != null)
                {
                    EventPublisher?.Publish(new CustomValidationAddedEvent(GetType()?.Name, "WebBrowser", webBrowserValidator, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                }
            });
        }

        public void ValidateProperties()
        {
            ValidatePropertiesCollection(Properties);
        }

        /// <summary>
        /// Keeps the saved data and turns its "Operations" or "ListOperations" entry into operation
        /// trees attached to the screen; the screen reads them only through its blocking
        /// AsyncLoader property.
        /// </summary>
        protected class AsyncOperationLoader
        {
            private IDictionary<string, object> data;
            private IScreenModel parent;
            private TokenNode rootOperation;
            private ObservableCollection<TokenNode> rootOperations;
            private ITargetService service;
            public AsyncOperationLoader(IDictionary<string, object> _data, IScreenModel _parent, ITargetService _service)
            {
                this.data = _data;
                this.parent = _parent;
                service = _service;
            }
            /// <summary>
            /// After a ListOperations load, the collection is already filled. After an Operations
            /// load, the first read builds wrapper nodes from the single root. With neither, the
            /// first read gives an empty collection.
            /// </summary>
            public ObservableCollection<TokenNode> RootOperations { get => rootOperations ?? (rootOperations = GetRootOperations()); set => rootOperations = value; }

            /// <summary>
            /// ConfigureAwait(false) lets the continuation run without the caller's context, so a
            /// constructor thread blocking on the task does not wait on itself.
            /// </summary>
            public async System.Threading.Tasks.Task InitializeOperationsAsync()
            {
                await Task.Run(() => InitOperations()).ConfigureAwait(false);
            }

            /// <summary>
            /// Each child of the single loaded root gets its own wrapper node that carries the
            /// screen. Example: a root with three children gives three wrappers, each holding one
            /// child.
            /// </summary>
            private ObservableCollection<TokenNode> GetRootOperations()
            {
                ObservableCollection<TokenNode> roperations = new ObservableCollection<TokenNode>();
                if (rootOperation != null)
                {
                    foreach (TokenNode op in rootOperation.Children.Select(x => x.ToTokenNode()))
                    {
                        // add dummy operation
                        var dummmy = new TokenNode();
                        dummmy.Screen = parent;
                        dummmy.AddChild(op);
                        roperations.Add(dummmy);
                    }
                }
                return roperations;
            }

            /// <summary>
            /// When both keys exist, "Operations" is used and "ListOperations" is ignored. A value
            /// of the wrong shape is passed to the serializer as null. Each load blocks its thread
            /// pool thread on an inner task, and every resulting node is then linked to the screen.
            /// </summary>
            private void InitOperations()
            {
                if (data.ContainsKey("Operations"))
                {
                    TokenNode tempRootOperation = Task.Run(() => ToaSerializer.LoadOperations(parent, data["Operations"] as IDictionary<string, object>, service)).Result;
                    rootOperation = tempRootOperation;
                    rootOperation.Screen = parent;
                }
                else if (data.ContainsKey("ListOperations"))
                {
                    ObservableCollection<TokenNode> tempRootOperations =
                        Task.Run(() => ToaSerializer.LoadOperations(parent, data["ListOperations"] as IList<object>, service)).Result;
                    rootOperations = tempRootOperations;

                    foreach (TokenNode opNode in rootOperations)
                    {
                        opNode.Screen = parent;

                    }
                }
            }
        }
    }
}
