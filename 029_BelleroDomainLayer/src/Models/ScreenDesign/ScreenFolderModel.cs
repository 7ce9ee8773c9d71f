using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Universe;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WPFLocalizeExtension.Extensions;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    /// <summary>
    /// Serializable folder model that is also a drag source, validation target and navigation
    /// folder. Its Type string selects the script, the display label, the icon and which
    /// master-screen updates apply.
    /// </summary>
    [Serializable]
    internal sealed class ScreenFolderModel : DataModel, IDragDropUniverseItem, IUniverseItem, IScreenFolderModel, ITreeModel, IDescription, INavigationFolder, IValidationTarget
    {
        #region Static Members
        #region Constants
        /// <summary>
        /// Version strings accepted by SetDictionary. This one holds the same text as
        /// NewestHierarchyFileVersion, so the newest-version check in SetDictionary also accepts
        /// it.
        /// </summary>
        public const string HierarchyFile_CommentNameVersion = "0.02";
        public const string HierarchyFile_CommentVersion = "0.01";
        public const string HierarchyFile_NoCommentVersion = "0.00";
        /// <summary>
        /// Written by GetDictionary into the "Version" entry of every saved hierarchy.
        /// </summary>
        public const string NewestHierarchyFileVersion = "0.02";
        /// <summary>
        /// Used as a property key, as the name matched in OnPropertiesPropertyChanged and as a case
        /// label in UpdateMasterScreenProperties, so it has to stay a compile-time constant.
        /// </summary>
        private const string InitialScreenIdPath = "InitialScreenID";

        #endregion Constants

        #region Private Field(s)

        /// <summary>
        /// Maps an item type to a label formatter. Types without an entry get their label from
        /// GetLocalizedScreenName in DisplayLabel.
        /// </summary>
        private static readonly IDictionary<ScreenDesignItemType, Func<int, string, string>> DisplayLabelDictionary;

        /// <summary>
        /// Static list shared by all instances. It records each Type string whose validation events
        /// have already been published, so InitializeValidation does that work once per type for
        /// the life of the process.
        /// </summary>
        private static List<string> _registeredObjectName;

        /// <summary>
        /// Static field that every constructor overwrites. The static helpers and all instances
        /// therefore use the factory passed to the most recent construction.
        /// </summary>
        private static IPropertyFactory mPropertyFactory;

        #endregion Private Field(s)

        #region Static Constructor
        /// <summary>
        /// Fills the label table. Screen and CommonScreen labels pad the id to five digits, so id
        /// 42 with the name "Home [Left]" gives "S00042 : Home [Left]". Navigation folders show
        /// only the name they are given.
        /// </summary>
        static ScreenFolderModel()
        {
            _registeredObjectName = new List<string>();
            DisplayLabelDictionary = new Dictionary<ScreenDesignItemType, Func<int, string, string>>();
            DisplayLabelDictionary.Add(ScreenDesignItemType.Screen, (id, name) => (FormattableString.Invariant($"S{id.ToString("d5", CultureInfo.InvariantCulture)} : {name}")));
            DisplayLabelDictionary.Add(ScreenDesignItemType.CommonScreen, (id, name) => (FormattableString.Invariant($"S{id.ToString("d5", CultureInfo.InvariantCulture)} : {name}")));
            DisplayLabelDictionary.Add(ScreenDesignItemType.NavigationFolder, (id, name) => (name));
        }
        #endregion Static Constructor

        #region Static Methods

        /// <summary>
        /// Takes the height from the master screen's layout: the ScrollAreaHeight property of the
        /// child named ScrollViewer1 under its first property object. First throws
        /// InvalidOperationException when either object is missing.
        /// </summary>
        private static int CalcIconScrollHeight(IPropertyObject folder, IMasterScreen masterScreen)
        {
            return (int)(masterScreen.PropertyObjects.First().PropertyObjects.First(o => o.Name.Equals("ScrollViewer1")).Properties["ScrollAreaHeight"]);
        }

        /// <summary>
        /// Left-navigation height is the per-switch height read from the folder's
        /// "Left;Switches;Height" property times the number of navigation switches. For example, 60
        /// × 5 switches = 300. A null switch list counts as 0, which gives 0.
        /// </summary>
        private static int CalcLeftScrollHeight(IPropertyObject folder, IMasterScreen masterScreen)
        {
            var maxItemCount = (int)(folder.Properties["Left;Switches;Height"]);
            var categoryCount = masterScreen.GetNavigationSwitches()?.Count() ?? 0;
            return maxItemCount * categoryCount;
        }

        /// <summary>
        /// Pairs each property child with the script definition of the same name, compared
        /// case-insensitively, so InitializeValidationAsync can walk definitions and properties
        /// together. An empty result stops the recursive Descendants walk. Properties without a
        /// matching definition are dropped, and when several definitions match, the first one wins.
        /// </summary>
        private static IEnumerable<Tuple<IScriptTable, IProperty>> GetChildren(Tuple<IScriptTable, IProperty> table)
        {
            if (table == null || table.Item1 == null || table.Item2 == null || table.Item2.Children == null ||
                !table.Item2.Children.Any())
            {
                return new List<Tuple<IScriptTable, IProperty>>();
            }

            Func<IScriptTable, IProperty, bool> isSameName =
                (s, p) => string.Equals(s["Name"].ToValue<string>(), p.Name, StringComparison.OrdinalIgnoreCase);
            var script = table.Item1;
            var property = table.Item2;
            // Struct and StructList definitions keep their member definitions under a "Default"
            // sub-table when one exists, so matching continues from there.
            if (property.Type == "Struct" || property.Type == "StructList")
            {
                if (script.ContainsKey("Default"))
                {
                    script = script["Default"];
                }
            }

            // A StructList is matched element by element by GetPropertyList instead of against a
            // single table.
            if (property.Type == "StructList")
            {
                return GetPropertyList(property, script);
            }

            return property.Children
                .Where(x => script.Children.Any(s => isSameName(s, x)))
                .Select(x => Tuple.Create(script.Children.First(s => isSameName(s, x)), x)).ToArray();
        }

        /// <summary>
        /// Lazy depth-first, pre-order walk over nested sub-folders: each folder is yielded before
        /// its descendants. The root itself is not yielded, and non-folder children are skipped.
        /// </summary>
        private static IEnumerable<IScreenFolderModel> GetFoldersRecursively(IScreenFolderModel root)
        {
            foreach (var folder in root.Children.OfType<IScreenFolderModel>())
            {
                yield return folder;
                foreach (var result in GetFoldersRecursively(folder))
                {
                    yield return result;
                }
            }
        }

        private static IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data)
        {
            return mPropertyFactory.GetPropertiesFromData(data);
        }

        /// <summary>
        /// For each element of the script list, pairs that element's member definitions with the
        /// property children of the same name. A property can appear once per list element in the
        /// combined result.
        /// </summary>
        private static IEnumerable<Tuple<IScriptTable, IProperty>> GetPropertyList(IProperty property,
            IScriptTable script)
        {
            var items = new List<Tuple<IScriptTable, IProperty>>();
            Func<IScriptTable, IProperty, bool> isSameName =
                (s, p) => string.Equals(s["Name"].ToValue<string>(), p.Name, StringComparison.OrdinalIgnoreCase);
            foreach (var item in script.Children)
            {
                var children = property.Children.Where(x => item.Children.Any(s => isSameName(s, x)))
                    .Select(x => Tuple.Create(item.Children.First(s => isSameName(s, x)), x)).ToList();
                items.AddRange(children);
            }

            return items;
        }
        #endregion Static Methods

        #endregion Static Member

        /// <summary>
        /// Resolved from the service locator when the instance is created. It is used to refresh
        /// resources after master-screen changes.
        /// </summary>
        private IResourceService resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();

        /// <summary>
        /// Base constructor shared by the other two. The order matters: Type must be set before
        /// CreateProperties because it reads Script, whose path depends on Type. InitializeEvents
        /// also reads Type to decide which extra events to subscribe.
        /// </summary>
        public ScreenFolderModel(IScriptAccessService scriptService, IEventPublisher publisher, string type,
            IPropertyFactory propertyFactory, IScreenService screenService,
            IApplicationEnvService applicationEnvironmentService)
            : base(scriptService, publisher)
        {
            Children = new ObservableCollection<IUniverseItem>();
            Type = type;
            mDisposables = new List<IEventSubscriptionToken>();
            mPropertyFactory = propertyFactory;
            mApplicationEnvironmentService = applicationEnvironmentService;
            mScreenService = screenService;
            CreateProperties();
            InitializeEvents();
            // Subscribed only after the properties exist. Dispose removes it again.
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
            isSearchMatch = true;
        }

        /// <summary>
        /// Builds a folder from a saved hierarchy. The result of SetDictionary is ignored, so a
        /// missing or unknown version leaves the folder with its default properties and no
        /// children.
        /// </summary>
        public ScreenFolderModel(IDictionary<string, object> data, IScriptAccessService scriptService,
            IEventPublisher publisher, string type, IPropertyFactory propertyFactory, IScreenService screenService,
            IApplicationEnvService applicationEnvironmentService)
            : this(scriptService, publisher, type, propertyFactory, screenService, applicationEnvironmentService)
        {
            string version;
            SetDictionary(data, out version);
            ValidatePropertiesCollection(Properties);
            isSearchMatch = true;
        }

        /// <summary>
        /// Builds an empty folder. Setting Name here goes through the Name setter, so the rename
        /// event is published and the "Name" property value is written.
        /// </summary>
        public ScreenFolderModel(string folderName, IScriptAccessService scriptService, IEventPublisher publisher,
            string type, IPropertyFactory propertyFactory, IScreenService screenService,
            IApplicationEnvService applicationEnvironmentService)
            : this(scriptService, publisher, type, propertyFactory, screenService, applicationEnvironmentService)
        {
            Name = folderName;
            isSearchMatch = true;
        }
        #region Private Field(s)
        #region Events

        #endregion Events

        #region Local Field(s)

        /// <summary>
        /// Theme used when none has been set. It selects the theme directory that Script merges for
        /// ScreenContent folders.
        /// </summary>
        private const string DefaultTheme = "Flat";

        /// <summary>
        /// Snapshot handed out by the explicit IScreenFolderModel.Children getter. It is the only
        /// collection on which OnChildrenCollectionChanged is subscribed.
        /// </summary>
        private ObservableCollection<ITreeModel> children;

        private string description;

        private bool isSelected;

        private bool isSearchMatch;

        private IApplicationEnvService mApplicationEnvironmentService;

        private IList<IEventSubscriptionToken> mDisposables;

        private IScreenService mScreenService;

        private string name;

        /// <summary>
        /// Cached script table. Null means the next read of Script loads it again; the Theme setter
        /// clears it for that reason.
        /// </summary>
        private dynamic script;

        private string theme;

        #endregion Local Field(s)

        #endregion Private Field(s)

        #region Properties

        #region Public Properties

        /// <summary>
        /// Only Screen and CommonScreen folders can be dragged. CommonHelper.Parse turns the Type
        /// string into the enum.
        /// </summary>
        public bool DragAllowed
        {
            get
            {
                var type = CommonHelper.Parse(Type);
                return type == ScreenDesignItemType.Screen || type == ScreenDesignItemType.CommonScreen;
            }
        }

        public bool DropAllowed => false;

        public ObservableCollection<IUniverseItem> Children { get; set; }

        /// <summary>
        /// Each read builds a new snapshot of the ITreeModel children and moves the change handler
        /// from the previous snapshot to the new one. Adds and removes made on the latest snapshot
        /// are copied into Children by OnChildrenCollectionChanged. Edits to an older snapshot are
        /// not forwarded once a newer one has been taken.
        /// </summary>
        ObservableCollection<ITreeModel> IScreenFolderModel.Children
        {
            get
            {
                //
                // IScreenFolderModel.Children is referenced about many place.
                // Because it is not observes to collection of Children as IUniverseItem,
                // I created the copy of IUniverseItem collection.
                //
                if (children != null)
                {
                    children.CollectionChanged -= OnChildrenCollectionChanged;
                }

                children = new ObservableCollection<ITreeModel>(Children.OfType<ITreeModel>());
                children.CollectionChanged += OnChildrenCollectionChanged;
                return children;
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Screen-type folders that have a master screen show the formatted id and the name with
        /// the localized master-screen type, falling back to the raw type when no translation
        /// exists. For example, id 12, name "Home" and type "Left" give "S00012 : Home
        /// [&lt;localized Left&gt;]". Every other case uses GetLocalizedScreenName. The setter
        /// discards assignments, so the label is always computed.
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                if (DisplayLabelDictionary.ContainsKey(CommonHelper.Parse(Type)) && MasterScreen != null)
                {
                    var masterScreenType = LocExtension.GetLocalizedValue<string>(
                                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly +
                                               MasterScreen.MasterScreenType) ?? MasterScreen.MasterScreenType;
                    return DisplayLabelDictionary[CommonHelper.Parse(Type)]
                        .Invoke(MasterScreen.Id, $"{name} [{masterScreenType}]");
                }

                return GetLocalizedScreenName();
            }
            set { }
        }

        /// <summary>
        /// The identifier is "ScreenFolder_" followed by the folder name, so renaming the folder
        /// changes the identifier.
        /// </summary>
        public override string FeedbackItemIdentifier => $"{FeedbackItemType}_{Name}";

        public override FeedbackItemType FeedbackItemType => FeedbackItemType.ScreenFolder;
        /// <summary>
        /// Backed by the "ScreenID" property. The getter returns -1 when the property has no value,
        /// and the setter does nothing in that case, so it never adds the value.
        /// </summary>
        public int Id
        {
            get
            {
                return Properties["ScreenID"] != null
                    ? (int)Properties["ScreenID"]
                    : -1;
            }
            set
            {
                if (Properties["ScreenID"] != null)
                {
                    Properties["ScreenID"] = value;
                }
            }
        }

        /// <summary>
        /// Parses the stored value as text, so both boxed numbers and numeric strings work. A
        /// missing or non-numeric value reads as -1. The setter writes only when the property is
        /// defined.
        /// </summary>
        public int InitialScreenId
        {
            get
            {
                int id;
                if (int.TryParse(Properties[InitialScreenIdPath]?.ToString(), out id))
                {
                    return id;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (Properties.GetProperty(InitialScreenIdPath) != null)
                {
                    Properties[InitialScreenIdPath] = value;
                }
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Only SourceFolder gets the scripts icon. Every other type, including the two checked
        /// explicitly, gets the generic directory icon.
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                if (Type == ScreenDesignItemType.ContentFolder.ToString())
                {
                    return Constants.PackUri.GenericDirectoryIcon;
                }

                if (Type == ScreenDesignItemType.ScreenContent.ToString())
                {
                    return Constants.PackUri.GenericDirectoryIcon;
                }

                if (Type == ScreenDesignItemType.SourceFolder.ToString())
                {
                    return Constants.PackUri.Scripts;
                }

                return Constants.PackUri.GenericDirectoryIcon;
            }
        }

        #region Master Screen
        /// <summary>
        /// Finds the first child panel of type MasterScreen and resolves it through the screen
        /// service by its panel id, or returns null when there is none. The lookup runs on every
        /// read, so code that uses MasterScreen several times repeats the search each time.
        /// </summary>
        public IMasterScreen MasterScreen
        {
            get
            {
                var masterScreenPanel = Children.OfType<IPanelTreeModel>()
                    .FirstOrDefault(x => x.Type == ScreenDesignItemType.MasterScreen.ToString());
                if (masterScreenPanel == null)
                {
                    return null;
                }

                return mScreenService.GetElement(masterScreenPanel.PanelId, ScreenDesignItemType.MasterScreen) as
                    IMasterScreen;
            }
        }

        #endregion Master Screen

        /// <summary>
        /// Acts only when SetProperty reports a change. It then notifies Name and DisplayLabel,
        /// copies the value into the "Name" property, publishes the rename with the old name so
        /// listeners can re-key their data, and calls OnNameChanged.
        /// </summary>
        public override string Name
        {
            get { return name; }
            set
            {
                var oldName = name;
                if (SetProperty(ref name, value))
                {
                    OnPropertyChanged("Name");
                    OnPropertyChanged("DisplayLabel");
                    SetPropertyValue(value, "Name");
                    EventPublisher?.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, oldName)));
                    OnNameChanged(oldName, name);
                }
            }
        }
        string IScreenFolderModel.Name
        {
            get { return Name; }
            set { Name = value; }
        }
        /// <summary>
        /// Parent folder of this folder. SetTreeDictionary assigns it to every child it creates,
        /// and UniverseParent returns it.
        /// </summary>
        public ITreeModel RootItem { get; set; }
        /// <summary>
        /// Loads the script for Type from the "Screens" location on first read and caches it. When
        /// no path exists, null is returned and nothing is cached, so the lookup is repeated next
        /// time.
        /// </summary>
        public override dynamic Script
        {
            get
            {
                if (script != null)
                {
                    return script;
                }

                var path = ScriptFilePathHelper.GetBelleroScriptFilePath(Type, "Screens");
                if (path == null)
                {
                    return null;
                }

                script = scriptAccessor.Get(path, true);
                // ScreenContent folders also merge the PropertyValues script of the current theme
                // into the table, under DesignTimeScripts/BelleRoScripts/Theme/<Theme>.
                if (Type == ScreenDesignItemType.ScreenContent.ToString())
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DesignTimeScripts", "BelleRoScripts", "Theme", Theme);
                    SetScript("PropertyValues", Type, script, path);
                }

                SetGlobalScript(script);
                return script;
            }
        }
        /// <summary>
        /// A theme change clears the cached script so the next read picks up the new theme's
        /// values. It then rebuilds the defaults from PropertyDefinition and PropertyValues, and
        /// ResetAllProperties applies them to properties that are still at their defaults.
        /// </summary>
        public override string Theme
        {
            get { return theme ?? DefaultTheme; }
            set
            {
                if (SetProperty(ref theme, value))
                {
                    script = null;
                    var properties = GetDefaultProperties("PropertyDefinition", "PropertyValues");
                    Properties.Defaults = properties;
                    ResetAllProperties();
                }
            }
        }

        /// <summary>
        /// The getter returns RootItem. The setter does not store the value; it only raises a
        /// change notification.
        /// </summary>
        public IUniverseItem UniverseParent
        {
            get => RootItem as IUniverseItem;
            set => OnPropertyChanged("UniverseParent");
        }
        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// True only while OnSimulationValidation runs. ValidateProperty passes it to validators in
        /// the parameter dictionary.
        /// </summary>
        private bool IsSimulationValidation { get; set; }

        /// <summary>
        /// Resolved from the service locator on every access.
        /// </summary>
        private IOnDemandValidation onDemandValidation => DomainServiceLocator.Default.Resolve<IOnDemandValidation>();
        #endregion Private Properties

        #endregion Properties

        #region Public Methods

        #region Serialization
        /// <summary>
        /// Top-level envelope with the newest version and the folder tree. SetDictionary reads it
        /// back.
        /// </summary>
        public IDictionary<string, object> GetDictionary()
        {
            var data = new Dictionary<string, object>();
            data.Add("Version", NewestHierarchyFileVersion);
            var hierarchy = GetTreeDictionary();
            data.Add("Hierarchy", hierarchy);
            return data;
        }
        /// <summary>
        /// Accepts the id either as an IntValue or as a boxed int; anything else returns null. The
        /// search covers the root tree model for this folder's Type: first its direct sub-folders,
        /// then their sub-folders. Folders nested deeper than two levels are not found.
        /// </summary>
        public IPropertyObject GetLoadedFolder(object folderId)
        {
            // Get folder for resource init.
            int? id = (folderId as IntValue)?.Value ?? folderId as int?;
            if (id == null)
            {
                return null;
            }

            IScreenFolderModel targetFolder;
            if ((targetFolder = mScreenService.GetTreeModel(CommonHelper.Parse(Type)) as IScreenFolderModel) != null)
            {
                var targetFolderInRoot = targetFolder.Children
                    .OfType<IScreenFolderModel>()
                    .FirstOrDefault(x => x.Id == id);
                if (targetFolderInRoot != null)
                {
                    return targetFolderInRoot as IPropertyObject;
                }

                foreach (var child in targetFolder.Children.OfType<IScreenFolderModel>())
                {
                    if (child.Children.Count > 0)
                    {
                        var targetFolderInChild = child.Children.OfType<IScreenFolderModel>()
                            .FirstOrDefault(x => x.Id == id);
                        if (targetFolderInChild != null)
                        {
                            return targetFolderInChild as IPropertyObject;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Serializes the defaults that have values, merges the saved "Properties" list into them
        /// and builds new properties from the result. This object's own Properties are not changed.
        /// </summary>
        public IList<IProperty> GetPropertiesFromDictionary(IDictionary<string, object> data)
        {
            var defaults = new List<object>();
            if (Properties?.Defaults != null)
            {
                foreach (var item in Properties.Defaults.Where(x => x.Value != null))
                {
                    defaults.Add(item.GetSaveDictionary());
                }
            }

            if (data.ContainsKey("Properties"))
            {
                DomainLayer.Helpers.Common.MergeData(defaults, data["Properties"] as IList<object>);
            }

            return GetPropertiesFromData(new Dictionary<string, object> { { "Properties", defaults } });
        }
        /// <summary>
        /// Writes the keys that SetTreeDictionary reads back. Only properties that are not at their
        /// default and have a value are saved, because loading merges the saved list over the
        /// defaults again. Children are saved recursively through GetTreeDictionary.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            IDictionary<string, object> data = new Dictionary<string, object>();
            data.Add("Folder", true);
            data.Add("FolderName", Name);
            data.Add("Description", Description);
            data.Add("Type", Type);
            var properties = new List<object>();
            if (Properties != null)
            {
                foreach (var item in Properties.Where(x => x.IsDefault != true && x.Value != null))
                {
                    properties.Add(item.GetSaveDictionary());
                }
            }

            data.Add("Properties", properties);
            var children = new List<object>();
            foreach (var item in Children.OfType<ITreeModel>())
            {
                children.Add(item.GetTreeDictionary());
            }

            data.Add("Children", children);
            return data;
        }

        /// <summary>
        /// Follows UniverseParent upward recursively and returns the first item that has no parent,
        /// which is the root of the tree.
        /// </summary>
        public IUniverseItem GetScreens(IUniverseItem item)
        {
            if (item.UniverseParent == null)
            {
                return item;
            }
            else
            {
                return GetScreens(item.UniverseParent);
            }
        }
        
        public IDictionary<string, object> GetTreeDictionary()
        {
            return GetSaveDictionary();
        }
        /// <summary>
        /// Handle InitialScreenId when a screen is moved
        /// </summary>
        /// <param name="oldScreenId"></param>
        /// <param name="newScreenId"></param>
        public void HandleInitialScreenId(int oldScreenId, int newScreenId)
        {
            // Only Screen and CommonScreen folders that have a master screen change the initial
            // screen. They do so only when it is unset (0 or less) or pointed at the renumbered
            // screen.
            ScreenDesignItemType type = CommonHelper.Parse(Type);
            if (type == ScreenDesignItemType.Screen || type == ScreenDesignItemType.CommonScreen)
            {
                int initialScreenId = -1;
                int.TryParse(Properties[InitialScreenIdPath]?.ToString(), out initialScreenId);

                IEnumerable<IPanelTreeModel> panels = Children.OfType<IPanelTreeModel>();
                if (MasterScreen != null)
                {
                    if (initialScreenId <= 0 || initialScreenId == oldScreenId)
                    {
                        // Continues only when no child screen other than the master screen still
                        // carries the current initial id. Example: the initial screen is 10 and
                        // screen 10 is renumbered to 15. No panel has id 10 any more and panel 15
                        // exists, so the initial screen becomes 15.
                        if (panels == null || panels.Count() == 0 || !panels.Any(x => (x.PanelId != MasterScreen.Id && x.PanelId == initialScreenId)))
                        {
                            if (panels.Any(x => x.PanelId == newScreenId) && oldScreenId != newScreenId && MasterScreen.Id != newScreenId)
                            {
                                // Initial Screen Id set the Screen, which is renumberd
                                Properties[InitialScreenIdPath] = newScreenId;
                                return;
                            }

                            // Error case
                            // Set another Screen's id temporary
                            var resultScreen = (panels == null || panels.Count() <= 1)
                                ? null
                                : panels.Where(x => x.PanelId != MasterScreen.Id).First();
                            if (resultScreen != null)
                            {
                                int resultInitialScreenId = -1;
                                // The chosen screen is written only when the stored value parses
                                // and differs from it. Otherwise the stored value stays as it is.
                                if (Properties[InitialScreenIdPath] != null && int.TryParse(Properties[InitialScreenIdPath].ToString(), out resultInitialScreenId)
                                    && !Equals(resultInitialScreenId, resultScreen.PanelId))
                                {
                                    Properties[InitialScreenIdPath] = resultScreen.PanelId;
                                    return;
                                }
                            }
                            else
                            {
                                // No other screen. Set -1.
                                Properties[InitialScreenIdPath] = -1;
                            }
                        }
                    }
                }
            }

        }
        
        /// <summary>
        /// Passes Type and the current Script to the validator, if one is set.
        /// </summary>
        public void InitializeSimulationValidationProperties()
        {
            var controls = Validator;
            if (controls != null)
            {
                controls.InitializeSimulationValidationProperties(Type, Script);
            }
        }
        /// <summary>
        ///     Initializes the validation properties
        /// </summary>
        public void InitializeValidation()
        {
            // Runs on every call. The work below runs only for the first folder of each Type.
            InitializeSimulationValidationProperties();
            if (_registeredObjectName.Contains(Type))
            {
                return;
            }

            if (!_registeredObjectName.Contains(Type))
            {
                _registeredObjectName.Add(Type);
            }

            if (Script != null && Script.ContainsKey("PropertyDefinition"))
            {
                // PropertyDefinition is a script function. Its returned table is walked by
                // InitializeValidationAsync, and the call blocks until every ValidationAddedEvent
                // has been published.
                IScriptTable globaldefinition = Script.Invoke("PropertyDefinition", null) as IScriptTable;
                Task.Run(() => InitializeValidationAsync(globaldefinition, Properties)).Wait();
            }
        }
        /// <summary>
        /// Raises the DisplayLabel change so views re-read the computed label. UpdateDisplayLabel
        /// does the same.
        /// </summary>
        public void LabelUpdate()
        {
            OnPropertyChanged("DisplayLabel");
        }
        /// <summary>
        /// Set Dictionary's data
        /// </summary>
        /// <param name="data">Dictionary</param>
        /// <param name="version">Version</param>
        /// <returns>Success of Setting Dictionary.</returns>
        public bool SetDictionary(IDictionary<string, object> data, out string version)
        {
            version = string.Empty;
            object hierarchyVersion;
            data.TryGetValue("Version", out hierarchyVersion);
            string hierarchyVersionAsString = hierarchyVersion as string;
            // A missing or empty version rejects the data, and version stays empty.
            if (string.IsNullOrEmpty(hierarchyVersionAsString))
            {
                return false;
            }

            version = hierarchyVersionAsString;
            // Only versions 0.00, 0.01 and 0.02 are accepted. Any other version returns false with
            // version set, so the caller can report it.
            if (version != HierarchyFile_NoCommentVersion && version != HierarchyFile_CommentVersion && version != NewestHierarchyFileVersion)
            {
                return false;
            }

            object hierarchyData;
            // A missing or non-dictionary hierarchy still counts as success, and the folder keeps
            // its current contents.
            if (data.TryGetValue("Hierarchy", out hierarchyData) && hierarchyData != null)
            {
                IDictionary<string, object> dataAsDictionary = hierarchyData as IDictionary<string, object>;
                if (dataAsDictionary != null)
                {
                    SetTreeDictionary(dataAsDictionary);
                }
            }

            return true;
        }
        /// <summary>
        /// Builds the same merged list of defaults and saved values as GetPropertiesFromDictionary.
        /// DisposeDataProperties is then given the newly built properties together with the live
        /// Properties, and AddErrorOnModel is called for screen-folder feedback.
        /// </summary>
        public void SetPropertiesFromDictionary(IDictionary<string, object> data)
        {
            var defaults = new List<object>();
            if (Properties?.Defaults != null)
            {
                foreach (var item in Properties.Defaults.Where(x => x.Value != null))
                {
                    defaults.Add(item.GetSaveDictionary());
                }
            }

            if (data.ContainsKey("Properties"))
            {
                DomainLayer.Helpers.Common.MergeData(defaults, data["Properties"] as IList<object>);
            }

            DomainLayer.Helpers.Common.DisposeDataProperties(GetPropertiesFromData(new Dictionary<string, object> { { "Properties", defaults } }), Properties);

            AddErrorOnModel(FeedbackItemType.ScreenFolder);
        }
        /// <summary>
        /// Resolves "&lt;fileName&gt;.lua" for the type and directories, and stores the result in
        /// the table under the file name without its extension. For "PropertyValues" the member is
        /// named PropertyValues. A table is stored wrapped, any other result as a plain value. A
        /// missing path or a null result leaves the table unchanged.
        /// </summary>
        public void SetScript(string fileName, string type, IScriptTable table, params string[] dirs)
        {
            var path = CommonHelper.GetScriptPath(FormattableString.Invariant($"{fileName}.lua"), type, dirs);
            if (path == null)
            {
                return;
            }

            var scriptTable = scriptAccessor.Get(path, false);
            if (scriptTable != null)
            {
                if (scriptTable.IsTable())
                {
                    table.SetMemberValue(Path.GetFileNameWithoutExtension(path), scriptTable.GetWrappedTable());
                    return;
                }

                table.SetMemberValue(Path.GetFileNameWithoutExtension(path), scriptTable.ToValue());
            }
        }
        public void SetTreeDictionary(IDictionary<string, object> data)
        {
            object resultName;
            data.TryGetValue("FolderName", out resultName);
            string resultNameAsString = resultName as string;
            if (string.IsNullOrEmpty(resultNameAsString))
            {
                resultNameAsString = string.Empty;
            }

            // A missing or empty FolderName becomes an empty string. Because this goes through the
            // Name setter, the rename event is published during loading.
            Name = resultNameAsString;
            Description = string.Empty;
            if (data.ContainsKey("Description"))
            {
                object resultDescription;
                data.TryGetValue("Description", out resultDescription);
                if (resultDescription != null)
                {
                    Description = resultDescription.ToString();
                }
            }

            // Properties are loaded before the children.
            SetPropertiesFromDictionary(data);

            // The "Children" value must be a List<object>, otherwise the cast throws. Entries that
            // are not Dictionary<string, object> are skipped.
            if (data.ContainsKey("Children"))
            {
                foreach (object node in (List<object>)data["Children"])
                {
                    var item = node as Dictionary<string, object>;
                    if (item == null)
                    {
                        continue;
                    }

                    object isFolderAsObject, itemTypeAsObject;
                    item.TryGetValue("Folder", out isFolderAsObject);
                    item.TryGetValue("Type", out itemTypeAsObject);
                    // The Folder flag is unboxed as bool, so it must have been stored as a bool.
                    // Entries without the flag are treated as elements.
                    if (isFolderAsObject != null && (bool)isFolderAsObject)
                    {
                        var itemType = itemTypeAsObject != null ? itemTypeAsObject.ToString() : null;
                        // RootItem is set before validation and loading so the child can reach its
                        // parent. The child is added to Children only after it is fully loaded,
                        // and then the screen service is told about it.
                        var folder = new ScreenFolderModel(ScriptAccessor, EventPublisher, itemType, mPropertyFactory,
                            mScreenService, mApplicationEnvironmentService) {RootItem = this};
                        folder?.InitializeValidation();
                        folder.SetTreeDictionary(item);
                        // Items are added to Children directly, not to the snapshot, so
                        // OnChildrenCollectionChanged and its master-screen updates do not run
                        // while a hierarchy is loaded.
                        Children.Add(folder);
                        mScreenService.FolderCreated(folder);
                    }
                    else
                    {
                        var _type = itemTypeAsObject != null ? itemTypeAsObject.ToString() : null;
                        ITreeModel element;
                        // Keypad and CommonKeypad entries become KeypadModel instances named from
                        // the entry. Every other element type becomes a PanelTreeModel.
                        switch (CommonHelper.Parse(_type))
                        {
                            case ScreenDesignItemType.Keypad:
                            case ScreenDesignItemType.CommonKeypad:
                                element = new KeypadModel(ScriptAccessor, EventPublisher, mPropertyFactory, _type);
                                object keypadName;
                                if (item.TryGetValue("Name", out keypadName))
                                {
                                    ((KeypadModel)element).Name = keypadName.ToString();
                                }
                                break;
                            default:
                                element = new PanelTreeModel();
                                break;
                        }
                         
                        element.Type = itemTypeAsObject != null ? itemTypeAsObject.ToString() : null;
                        element.RootItem = this;
                        element.SetTreeDictionary(item);
                        Children.Add((IUniverseItem)element);
                        // After each element is added, SetScreens links the master screen to the
                        // root when the element is a master-screen panel.
                        SetScreens((IUniverseItem)element);
                    }
                }
            }
        }
        /// <summary>
        /// Passes the screen map on to every ITreeModel child, each of which updates its own
        /// comments.
        /// </summary>
        public void UpdateComment(IDictionary<int, IScreenModel> list)
        {
            foreach (var child in Children.OfType<ITreeModel>())
            {
                child.UpdateComment(list);
            }
        }
        public void UpdateDisplayLabel()
        {
            OnPropertyChanged("DisplayLabel");
        }
        /// <summary>
        /// Validates each top-level property by name. The returned feedback lists are not used
        /// here, so only the side effects of ValidateProperty remain.
        /// </summary>
        public void ValidateProperties()
        {
            foreach (var property in Properties)
            {
                ValidateProperty(property.Name);
            }
        }
        #endregion Serialization

        #region Validation

        /// <summary>
        /// Only "Left" and "Icon" are valid; any other type throws. The check covers every
        /// descendant folder whose master screen has the given type. The height is computed with
        /// this folder's properties and the descendant's master screen. For example, with a
        /// threshold of 500, a switch height of 60 and 9 switches, 540 &gt; 500, so that folder's
        /// name is listed and the level becomes Error.
        /// </summary>
        public ErrorIdentifier ValidateScrollHeight(string type, int threshold)
        {
            Func<IPropertyObject, IMasterScreen, int> calcScrollHeight;
            string messageCode;
            switch (type)
            {
                case "Left":
                    calcScrollHeight = CalcLeftScrollHeight;
                    messageCode = "ERROR_MESSAGE_OVER_LEFT_SCROLL_HEIGHT";
                    break;
                case "Icon":
                    calcScrollHeight = CalcIconScrollHeight;
                    messageCode = "ERROR_MESSAGE_OVER_ICON_SCROLL_HEIGHT";
                    break;
                default:
                    throw new System.Exception("Type is not proper for validation.");
            }


            var errorLevel = ErrorLevels.None;
            var errorScreens = new List<string>();
            foreach (var folder in GetFoldersRecursively(this).Where(x => x.MasterScreen != null))
            {
                if (folder.MasterScreen.MasterScreenType.Equals(type) && calcScrollHeight(this, folder.MasterScreen) > threshold)
                {
                    errorScreens.Add(folder.Name);
                }
            }

            if (errorScreens.Count > 0)
            {
                errorLevel = ErrorLevels.Error;
            }

            // The message arguments are the threshold and the names in parentheses, such as
            // "(Home, Settings)". With no offending folders the level is None and the list reads
            // "()".
            return new ErrorIdentifier(
                errorLevel,
                messageCode,
                threshold,
                "(" + string.Join(", ", errorScreens) + ")");
        }

        #endregion Validation

        #region Abstract Class Methods

        /// <summary>
        /// Creates the feedback item.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns></returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Feedback items carry the folder name and the property name, which GetExistingErrors
            // uses to find them again.
            return new ScreenFolderFeedbackItem(errorIdentifier, Name, propertyName);
        }

        /// <summary>
        /// Disposes the disposable children before clearing them, detaches the property handler and
        /// releases the event subscriptions. The tokens can be null because Subscribe is called
        /// through a null-conditional operator.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var disposable in Children.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }

                Children.Clear();
                if (Properties != null)
                {
                    Properties.PropertyChanged -= OnPropertiesPropertyChanged;
                    DisposePropertyNotifyError();
                }
                foreach (var item in mDisposables)
                {
                    item?.Dispose();
                }
            }
        }

        /// <summary>
        /// Selects the items of this feedback type that belong to this folder and property. The
        /// base implementation is used only when no target service is available.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            var existingError =
                TargetService?.GetFeedbackItemsByType(FeedbackItemType)
                    ?.Cast<ScreenFolderFeedbackItem>()
                    .Where(item => item.FolderName == Name && item.PropertyName == propertyName);
            return existingError ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// The flag is set around ValidateIconPathProperty so that validators called through
        /// ValidateProperty know they are running in simulation. The result reflects errors only,
        /// not warnings.
        /// </summary>
        protected override bool OnSimulationValidation()
        {
            IsSimulationValidation = true;
            ValidateIconPathProperty(Type);
            IsSimulationValidation = false;

            return HasErrosWithoutWarning;
        }

        /// <summary>
        /// Every change except selection publishes ScreenServiceDataChangedArgs, so selecting a
        /// folder does not mark the design as modified.
        /// </summary>
        protected override void RaiseDataChanged(string propertyName)
        {
            if (propertyName != nameof(IsSelected))
            {
                EventPublisher?.Publish(new ScreenServiceDataChangedArgs());
            }

            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Updates the property errors.
        /// </summary>
        /// <param name="validateProperty">The property to add errors for.</param>
        /// <param name="errs">The errs.</param>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="parameter"></param>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null && Validator != null)
            {
                // The property's own validator comes from the on-demand validation service, using
                // the current Script.
                IValidator validator = onDemandValidation.GetPropertyValidator(Script, propertyObject, validateProperty);
                Validator.ValidateWithParameters(
                    propertyObject,
                    validateProperty,
                    validateProperty.Value is IValueContainer ? (validateProperty.Value as IValueContainer).Data : validateProperty.Value,
                    new ReadOnlyDictionary<string, object>(parameter),
                    validator)
                    .ForEach(errorIdentifier =>
                    {
                        var feedbackItem = CreateFeedbackItem(validateProperty.GetFullName(), errorIdentifier);
                        // Duplicates are skipped through Contains, which relies on how feedback
                        // items compare for equality.
                        if (!errs.Contains(feedbackItem))
                        {
                            errs.Add(feedbackItem);
                        }
                    });
            }
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // A null or empty name throws ArgumentNullException.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var errors = new List<IFeedbackItem>();

            // "Name" is validated by the name rule. Every other name is treated as a dotted
            // property path.
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                errors.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, item => CreateFeedbackItem(propertyName, item)));
            }
            else
            {
                // A dotted name is split into path segments, so "Left.Switches.Height" looks up
                // Left, then Switches, then Height. Unknown paths produce no errors.
                var property = Properties.GetProperty(propertyName.Split('.'));

                if (property != null)
                {
                    // Bound values are not validated here.
                    if (!(property.Value is IBinding))
                    {
                        var param = new Dictionary<string, object>();
                        param.Add("Property", property);
                        param.Add("PropertyObject", this);
                        param.Add("IsSimulationValidation", IsSimulationValidation);

                        UpdatePropertyErrors(this, errors, property, param);
                    }
                }
                
            }

            // Runs on every path that does not throw, including the Name path and unknown
            // properties.
            SkipValidation(propertyName);

            return errors;
        }
        #endregion Asstract Class Methods

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Assign Properties
        /// </summary>
        /// <param name="props"></param>
        private void AddProperties(IList<IProperty> props)
        {
            // A null list leaves the existing defaults unchanged.
            if (props == null)
            {
                return;
            }

            Properties.Defaults = props;
        }

        /// <summary>
        /// Builds the default properties from the script's PropertyDefinition; a null factory
        /// result gives an empty list. When a CategoryDefinition is present and the metadata
        /// service resolves, the same category metadata is applied to both the defaults and the
        /// live Properties.
        /// </summary>
        private void CreateProperties()
        {
            var allProperties = new List<IProperty>();

            var props = mPropertyFactory.GetProperties(
                new ScriptAccessInformation(Script, "PropertyDefinition"));

            foreach (var item in props ?? new List<IProperty>())
            {
                allProperties.Add(item);
            }

            AddProperties(allProperties);

            var metadata = DomainServiceLocator.Default.Resolve<IDesignTimeMetadata>();
            IScriptAccessInfo categoryDefinition = new ScriptAccessInformation(Script, "CategoryDefinition");
            if (categoryDefinition != null && categoryDefinition.Script != null)
            {
                if (metadata != null) metadata.Update(categoryDefinition, Properties.Defaults, Type);
                if (metadata != null)
                    metadata.Update(categoryDefinition, Properties, Type);
            }
        }

        /// <summary>
        /// Formats the screen service's count for the type as a suffix with a leading space, for
        /// example " (7)".
        /// </summary>
        private string GetCount(ScreenDesignItemType screenType)
        {
            int count = mScreenService.GetCount(screenType);
            return FormattableString.Invariant($" ({count})");
        }

        /// <summary>
        /// Enum.Parse throws when Type is null or not the name of a ScreenDesignItemType.
        /// ScreenContent and ContentFolder labels get the item count appended. For those two cases
        /// a missing translation still produces the count suffix alone, such as " (7)", because
        /// concatenating null gives the suffix. The final fallback to the name applies only to the
        /// other cases.
        /// </summary>
        private string GetLocalizedScreenName()
        {
            var type = (ScreenDesignItemType)Enum.Parse(typeof(ScreenDesignItemType), Type);
            string label;
            switch (type)
            {
                case ScreenDesignItemType.ScreenContent:
                    label = LocExtension.GetLocalizedValue<string>(
                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly +
                               "FOLDER_SCREENS") + GetCount(type);
                    break;
                case ScreenDesignItemType.ContentFolder:
                    label = LocExtension.GetLocalizedValue<string>(
                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly +
                               "FOLDER_CONTENTS") + GetCount(type);
                    break;
                case ScreenDesignItemType.SourceFolder:
                    label = LocExtension.GetLocalizedValue<string>(
                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "FOLDER_SCRIPTS");
                    break;
                case ScreenDesignItemType.GlobalFolder:
                    label = LocExtension.GetLocalizedValue<string>(
                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "GLOBAL_SCRIPTS");
                    break;
                case ScreenDesignItemType.MasterScreen:
                    label = LocExtension.GetLocalizedValue<string>(
                               Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "MASTER_SCREEN");
                    break;
                case ScreenDesignItemType.KeypadFolder:
                    label = LocExtension.GetLocalizedValue<string>(
                                Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "TBL_BLOCKLY_LABEL_KEYPAD");
                    break;
                default:
                    label = name;
                    break;
            }

            return label ?? name;
        }

        /// <summary>
        /// Only when the script has both the definition function and the values table are they
        /// combined into property data and built by the factory. Otherwise the result is an empty
        /// list, never null.
        /// </summary>
        private IList<IProperty> GetDefaultProperties(string definitionName, string valuesName)
        {
            IList<IProperty> defaults = null;

            if (Script.ContainsKey(definitionName) && Script.ContainsKey(valuesName))
            {
                var definition = Script.Invoke(definitionName, null) as IScriptTable;
                var values = Script[valuesName] as IScriptTable;
                var properties = CommonHelper.GetPropertiesDataFromScript(definition, values);

                defaults =
                    mPropertyFactory.GetPropertiesFromData(new Dictionary<string, object>
                    { { "Properties", properties } });
            }

            return defaults ?? new List<IProperty>();
        }

        /// <summary>
        /// get path for target value
        /// ex)NavigationSwitch.NormalImageInfo.PropertyValues.Source
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private string GetPathForValue(IProperty property)
        {
            // Recurses up the Parent chain and adds "." plus the parent's string form at each
            // level. A property with no parent gives "", so every non-empty result starts with
            // ".". For example, a child X of a top-level parent P gives ".P", which
            // UpdateAllMasterScreens extends to ".P.X".
            var path = string.Empty;
            if (property.Parent != null)
            {
                path += GetPathForValue(property.Parent) + "." + property.Parent;
            }

            return path;
        }

        /// <summary>
        /// Get the script of the current object
        /// </summary>
        /// <returns></returns>
        private object GetScript()
        {
            // Returns the lazily loaded Script, so the first call may load and cache it.
            return Script;
        }
        
        private void HandleInitialScreenId(PropertyChangedEventArgs e)
        {
            // Only events that carry the old value are handled. The old id may arrive inside a
            // value container or as a raw value.
            var targetArgs = e as PropertyChangedWithNameEventArgs;
            if (targetArgs != null)
            {
                var oldValue = targetArgs.OldValue as IValueContainer;
                int oldInitialScreenId;
                if (int.TryParse(oldValue?.Data?.ToString(), out oldInitialScreenId)
                    || int.TryParse(targetArgs.OldValue?.ToString(), out oldInitialScreenId))
                {
                    // Refreshes the image of the panel that was the initial screen and of the one
                    // that is now the initial screen, so both reflect the change.
                    var targetPanel = Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == oldInitialScreenId);
                    targetPanel?.UpdateImageSource();
                }

                var curPanel = Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == InitialScreenId);
                curPanel?.UpdateImageSource();
            }
        }

        private async Task InitializeValidationAsync(IScriptTable definitionsTable, IPropertyCollectionCore collection)
        {
            // A null definition table throws ArgumentNullException.
            if (definitionsTable == null)
            {
                throw new ArgumentNullException(nameof(definitionsTable));
            }
            var service = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();
            // A placeholder parent whose value holds a copy of the live properties lets
            // GetChildren pair the top-level definitions with the properties, in the same way as
            // nested ones.
            var parent = new Models.ScreenDesign.Properties.Property("Dummy");
            parent.Value = new PropertyCollectionCore(collection.ToArray(), true);
            // Walks every matched pair recursively and keeps those whose definition has a
            // "Validation" entry. Each is announced as a ValidationAddedEvent with that entry's
            // mapping, and the publishing runs on thread-pool tasks.
            await GetChildren(Tuple.Create(definitionsTable, (IProperty)parent))
                .Descendants(x => GetChildren(x))
                .Where(x => x.Item1.ContainsKey("Validation"))
                .ToArray().ForEachAsync(async x =>
                {
                    await Task.Run(() =>
                  {
                      EventPublisher.Publish(new ValidationAddedEvent(
                                     this,
                                     x.Item2,
                                     new ReadOnlyDictionary<string, object>(x.Item1["Validation"].Mapping())));
                  });
                });


        }

        private void InitializeEvents()
        {
            // Id changes of anything except Content, and only for ids that were already assigned
            // (OldId > 0), may move the initial screen.
            mDisposables.Add(mScreenService.EventHandler?.Subscribe<IdChangedEvent>(x =>
            {
                if (x.EventArgs.Type != ScreenDesignItemType.Content.ToString() && x.EventArgs.OldId > 0)
                {
                    HandleInitialScreenId(x.EventArgs.OldId, x.EventArgs.NewId);
                }
            }));

            // Only ScreenContent folders react to target, item and navigation-type changes by
            // re-raising the scroll-height checks.
            if (Type.Equals(ScreenDesignItemType.ScreenContent.ToString()))
            {
                mDisposables.Add(mScreenService.EventHandler?.Subscribe<TargetChangedEvent>(x =>
                {
                    UpdateTargetResolution();
                    ReEvaluateScrollHeight("Icon");
                }));

                mDisposables.Add(mScreenService.EventHandler?.Subscribe<ScreensFolderItemsChangedEvent>((e) =>
                {
                    ReEvaluateScrollHeight("Left");
                    ReEvaluateScrollHeight("Icon");
                }));

                mDisposables.Add(mScreenService.EventHandler?.Subscribe<NavigationTypeChangeEvent>((e) =>
                {
                    ReEvaluateScrollHeight("Left");
                    ReEvaluateScrollHeight("Icon");
                }));
            }
        }

        /// <summary>
        /// Handles changes on the Children snapshot and copies them into Children. Adds are
        /// inserted at the reported index, passed to the master screen, recorded as modified screen
        /// or content ids for generation, and followed by a ScreensFolderItemsChangedEvent when a
        /// master screen exists.
        /// </summary>
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (IUniverseItem item in e.NewItems.OfType<IUniverseItem>())
                        {
                            Children.Insert(e.NewStartingIndex, item);
                            UpdateMasterScreenChild(item, NotifyCollectionChangedAction.Add, e.NewStartingIndex);
                            
                            var screenParent = item as IPanelTreeModel;
                            if (screenParent != null)
                            {
                                if (screenParent.Type == "Screen")
                                {
                                    ScreenGeneratorHelper.Instance.AddModifiedScreen(screenParent.PanelId);
                                }
                                else if (screenParent.Type == "Content")
                                {
                                    ScreenGeneratorHelper.Instance.AddModifiedContent(screenParent.PanelId);
                                }
                            }
                        }

                        if (MasterScreen != null)
                        {
                            EventPublisher.Publish(new ScreensFolderItemsChangedEvent());
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        // Removes only items that are still present, then refreshes the master
                        // screen's target resolution and announces the change.
                        foreach (IUniverseItem item in e.OldItems.OfType<IUniverseItem>())
                        {
                            if (Children.Contains(item))
                            {
                                Children.Remove(item);
                                UpdateMasterScreenChild(item, NotifyCollectionChangedAction.Remove);
                            }
                        }

                        if (MasterScreen != null)
                        {
                            MasterScreen.TargetResolutionUpdate();
                            EventPublisher.Publish(new ScreensFolderItemsChangedEvent());
                        }
                    }
                    break;

                // Move and Replace are not mirrored; like every action, they still publish the
                // data-changed event below.
                case NotifyCollectionChangedAction.Reset:
                    Children.Clear();
                    break;
            }
            EventPublisher?.Publish(new ScreenServiceDataChangedArgs());
        }

        /// <summary>
        /// The sender is the changed property itself. Leaf values update the master screens,
        /// refresh the initial-screen images when InitialScreenID changes, and re-raise
        /// scroll-height checks by full name, for example "Left.Switches.Height". Nested
        /// collections are updated recursively, and other value kinds are ignored.
        /// </summary>
        private void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var prop = sender as IProperty;
            var value = prop?.Value as IValueContainer;
            if (prop != null)
            {
                if (value != null)
                {
                    UpdateMasterScreenProperties(prop, value.Data);
                    if (prop.Name == InitialScreenIdPath)
                    {
                        HandleInitialScreenId(e);
                    }
                    ReEvaluateScrollHeight(prop.GetFullName());
                }
                else
                {
                    if (prop.Value is IPropertyCollectionCore)
                    {
                        UpdateMasterScreenProperties(prop.Value as IPropertyCollectionCore);
                    }
                }
            }
        }

        /// <summary>
        /// Event trigger of scroll height changed
        /// </summary>
        /// <param name="propertyName"></param>
        private void ReEvaluateScrollHeight(string propertyName)
        {
            string targetProperty = propertyName;
            // Maps the names of a group to one property in that group, so "Left" and its height
            // both raise "Left.Switches.Height", and the Icon names all raise "Icon.NumberOfRows".
            // Other names do nothing.
            if (targetProperty == "Left" ||
                targetProperty == "Left.Switches.Height")
            {
                RaiseDataChanged("Left.Switches.Height");
            }
            else if (targetProperty == "Icon" ||
                     targetProperty == "Icon.NumberOfRows" ||
                     targetProperty == "Icon.NumberOfColumns")
            {
                RaiseDataChanged("Icon.NumberOfRows");
            }
        }

        private void ResetAllProperties()
        {
            // Without defaults there is nothing to compare against.
            if (Properties.Defaults == null)
            {
                return;
            }

            // Flattens all properties with their descendants and visits them in reverse, so
            // children are handled before their parents.
            Properties.SelectMany(x => x.DescendantsAndSelfSafe()).Reverse().ForEach(x =>
            {
                var defaultProperty = this.DefaultOf(x);
                // A property still at its default takes a clone of the new default value, so it
                // follows a theme change without sharing the default's value object.
                if (x.IsDefault && defaultProperty != null)
                {
                    x.Value = defaultProperty.Value?.Clone();
                    return;
                }

                // A customized property keeps its value, but it is marked default again if that
                // value matches the new default. With no default to compare, it is compared with
                // null.
                x.IsDefault = x.Value.IsSame(defaultProperty != null ? defaultProperty.Value : null);
            });
        }

        /// <summary>
        /// Set MasterScreen's panel
        /// </summary>
        /// <param name="item">ItemTreeModel</param>
        private void SetScreens(IUniverseItem item)
        {
            IPanelTreeModel panel = item as IPanelTreeModel;
            if (panel == null)
            {
                return;
            }

            // Only master-screen panels matter. The master screen of the panel's parent folder is
            // given the tree root, found through GetScreens.
            if (panel.Type == ScreenDesignItemType.MasterScreen.ToString())
            {
                IScreenFolderModel parentFolder = item.UniverseParent as IScreenFolderModel;
                IUniverseItem root = GetScreens(this);
                parentFolder?.MasterScreen?.SetScreens(root as IPropertyObject, false);
                // An initial screen that points at this folder's own master screen is cleared to
                // -1.
                if (InitialScreenId == MasterScreen?.Id)
                {
                    Properties[InitialScreenIdPath] = -1;
                }
            }
        }
        /// <summary>
        /// Update all parent MasterScreen's properties
        /// </summary>
        /// <param name="property"></param>
        private void UpdateAllMasterScreens(IProperty property)
        {
            // Builds the path with GetPathForValue and splits it. The leading "." makes the first
            // segment empty, so segment 1 is the top-level group that selects master screens by
            // type, such as "Icon", and the rest is passed on. For example, ".Icon.NumberOfRows"
            // sends "NumberOfRows" to every Icon master screen.
            string path = GetPathForValue(property) + "." + property.Name;
            string[] paths = path.Split('.');
            path = string.Join(".", paths.Skip(2));
            IEnumerable<IMasterScreen> allMasterScreens = mScreenService.GetMasterScreens(paths[1]);
            foreach (IMasterScreen masterScreen in allMasterScreens)
            {
                masterScreen.UpdateProperties(path, null);
            }
        }

        /// <summary>
        /// Update all parent MasterScreen's properties added or removed Screen
        /// </summary>
        /// <param name="masterScreen">MasterScreen model</param>
        /// <param name="propertyCollection">Property List</param>
        private void UpdateMasterScreen(IMasterScreen masterScreen, IPropertyCollectionCore propertyCollection, int id)
        {
            // Resource values are passed as they are, and containers are passed through the
            // collection indexer under the item name. Nested collections recurse with the same id.
            // A null master screen makes the leaf branches do nothing.
            if (propertyCollection.Any())
            {
                foreach (var item in propertyCollection)
                {
                    if (item.Value is IResourceValue)
                    {
                        if (masterScreen != null)
                        {
                            masterScreen.UpdateScreenProperties(item.Name, item.Value, id);
                        }
                    }
                    else if (item.Value is IValueContainer)
                    {
                        if (masterScreen != null)
                        {
                            masterScreen.UpdateScreenProperties(item.Name, propertyCollection[item.Name], id);
                        }
                    }
                    else
                    {
                        IPropertyCollectionCore childProperties = item.Value as IPropertyCollectionCore;
                        if (childProperties != null)
                        {
                            UpdateMasterScreen(masterScreen, childProperties, id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update MasterScreen when screen is added or removed.
        /// </summary>
        /// <param name="item">UniverseItem</param>
        /// <param name="type"></param>
        /// <param name="index"></param>
        private void UpdateMasterScreenChild(IUniverseItem item, NotifyCollectionChangedAction type, int? index = null)
        {
            IPanelTreeModel panel = item as IPanelTreeModel;
            IScreenFolderModel folder = item as IScreenFolderModel;
            if (panel == null && folder == null)
            {
                return;
            }

            // Compares the panel id with this folder's ScreenID.
            if (panel != null && panel.PanelId == this.Id)
            {
                return; // MasterScreen does not have to add/remove screen.
            }

            switch (type)
            {
                case NotifyCollectionChangedAction.Add:
                    if (MasterScreen != null)
                    {
                        // The navigation position is the collection index minus one, or -1 when no
                        // index was given. OnChildrenCollectionChanged always passes an index for
                        // adds.
                        MasterScreen.AddNavigationScreen(panel != null ? panel.PanelId : folder.Id, panel as IPropertyObject, (index.HasValue ? index.Value - 1 : -1));
                    }
                    if (index.HasValue)
                    {
                        if (panel != null)
                        {
                            // A screen panel's element refreshes its own master-screen data and
                            // resources. A sub-folder instead pushes its properties into this
                            // folder's master screen under the sub-folder's id.
                            var data = mScreenService.GetElement(panel.PanelId, CommonHelper.Parse(panel.Type));
                            if (data != null)
                            {
                                data.UpdateMasterScreen();
                                resourceService?.UpdateResource(data);
                            }
                        }
                        else
                        {
                            UpdateMasterScreen(this.MasterScreen, ((IPropertyObject)folder).Properties, folder.Id);
                            if (MasterScreen != null)
                            {
                                resourceService?.UpdateResource(MasterScreen);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (MasterScreen != null)
                    {
                        // Removal takes the navigation entry out by panel or folder id.
                        MasterScreen.RemoveNavigationScreen(panel != null ? panel.PanelId : folder.Id);
                    }

                    break;
            }
        }

        /// <summary>
        /// Update MasterScreen's Id when Screen's id was updated.
        /// </summary>
        /// <param name="data">ScreenId</param>
        private void UpdateMasterScreenId(object data)
        {
            if (MasterScreen != null)
            {
                int oldId = MasterScreen.Id;
                // The cast requires a boxed int. Ids from 1 to 19999 are applied to the master
                // screen. Any other value is replaced by writing the master screen's current id
                // back into ScreenID.
                int screenId = (int)data;

                if (screenId > 0 && screenId <= 19999)
                {
                    MasterScreen.Id = screenId;
                }
                else
                {
                    Properties["ScreenID"] = MasterScreen.Id;
                }

                var parent = UniverseParent as ScreenFolderModel;
                // The parent folder's master screen receives the old id and the requested id so it
                // can update its references.
                parent?.MasterScreen?.UpdateScreenIdProperty(oldId, screenId);
                OnPropertyChanged("DisplayLabel");
            }
        }

        /// <summary>
        /// Update MasterScreen's label and iconPath when CName was changed.
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        private void UpdateMasterScreenLabelAndIconPath(string propertyName)
        {
            string targetProperty = propertyName;
            var parent = UniverseParent as ScreenFolderModel;

            // Pass IconPath update to IconPathInfo control 
            if (propertyName.Contains("IconPath"))
            {
                // Any name containing "IconPath" is sent as the IconPathInfo property, because the
                // icon-path control owns that value.
                targetProperty = "IconPathInfo";
            }

            // Looks the value up under NavigationSwitch and sends it to the parent folder's master
            // screen, keyed by this folder's Id.
            var targetProperties = Properties.GetProperty("NavigationSwitch", targetProperty);
            if (targetProperties != null)
            {
                parent?.MasterScreen?.UpdateScreenProperties(targetProperty, targetProperties.Value, Id);
            }
        }

        /// <summary>
        /// Update MasterScreen's navigation type and enable/disable widgets depending on whether the navagation type is two level layout or not.
        /// </summary>
        /// <param name="data">NavigationType</param>
        private void UpdateMasterScreenNavigationType(object data)
        {
            IScreenFolderModel parentFolder = UniverseParent as IScreenFolderModel;
            // Switches the layout using the parent's master-screen type, then pushes
            // InitialScreenID again and refreshes resources. The cast expects InitialScreenID to
            // hold an int.
            MasterScreen?.ChangeNavigationType((int)data, parentFolder?.MasterScreen?.MasterScreenType);
            MasterScreen?.UpdateProperties(InitialScreenIdPath, (int)Properties[InitialScreenIdPath]);
            if (MasterScreen != null)
            {
                resourceService?.UpdateResource(MasterScreen);
            }

            // A sub-folder whose master screen has the same type as this one switches to the child
            // layout. Any other sub-folder switches to the parent layout, and each then gets its
            // own InitialScreenID pushed again.
            foreach (var folder in Children.OfType<IScreenFolderModel>())
            {
                if (MasterScreen?.MasterScreenType == folder.MasterScreen?.MasterScreenType)
                {
                    folder.MasterScreen?.ChangeToChildLayout();
                }
                else
                {
                    folder.MasterScreen?.ChangeToParentLayout();
                }

                folder.MasterScreen?.UpdateProperties(InitialScreenIdPath, (int)((IPropertyObject)folder).Properties[InitialScreenIdPath]);
                if (folder.MasterScreen != null)
                {
                    resourceService?.UpdateResource(folder.MasterScreen);
                }
            }

            OnPropertyChanged("DisplayLabel");
            // Announces the change with this master screen's id, or 0 when there is none.
            // ScreenContent folders handle the event by re-raising scroll-height checks.
            EventPublisher.Publish(new NavigationTypeChangeEvent(MasterScreen?.Id ?? 0));
        }
        /// <summary>
        /// Update MasterScreen's property when property was changed.
        /// </summary>
        private void UpdateMasterScreenProperties(IPropertyCollectionCore propertyCollection)
        {
            // Walks a collection recursively. Leaf containers go to the single-property overload,
            // and nested collections and brush children are walked as well.
            if (propertyCollection.Any())
            {
                foreach (var item in propertyCollection)
                {
                    var propertyValue = item.Value as IValueContainer;
                    if (propertyValue != null)
                    {
                        UpdateMasterScreenProperties(item, propertyValue.Data);
                    }
                    else
                    {
                        IPropertyCollectionCore childProperties = item.Value as IPropertyCollectionCore;
                        if (childProperties != null)
                        {
                            UpdateMasterScreenProperties(childProperties);
                        }
                        else
                        {
                            IBrushValue parentBrush = item.Value as IBrushValue;
                            if (parentBrush != null)
                            {
                                IPropertyCollectionCore childBrush = parentBrush.Children as IPropertyCollectionCore;
                                if (childBrush != null)
                                {
                                    UpdateMasterScreenProperties(childBrush);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update MasterScreen's property.
        /// </summary>
        /// <param name="property">changed property</param>
        /// <param name="data">value of changed property</param>
        private void UpdateMasterScreenProperties(IProperty property, object data)
        {
            // ScreenContent changes go to every master screen of the matching group by path.
            // Screen and CommonScreen changes go by property name. Other types only publish the
            // data-changed event.
            switch (CommonHelper.Parse(Type))
            {
                case ScreenDesignItemType.ScreenContent:
                    UpdateAllMasterScreens(property);
                    break;
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.CommonScreen:
                    UpdateMasterScreenProperties(data, property.Name);
                    break;
            }
            EventPublisher?.Publish(new ScreenServiceDataChangedArgs());
        }

        private void UpdateMasterScreenProperties(object data, string propertyName)
        {
            // Null values are ignored. ScreenID, InitialScreenID and NavigationType have dedicated
            // handlers, and every other name is treated as a navigation label or icon change.
            if (data != null)
            {
                switch (propertyName)
                {
                    case "ScreenID":
                        UpdateMasterScreenId(data);
                        break;
                    case InitialScreenIdPath:
                        MasterScreen?.UpdateProperties(propertyName, data);
                        break;
                    case "NavigationType":
                        UpdateMasterScreenNavigationType(data);
                        break;
                    default:
                        UpdateMasterScreenLabelAndIconPath(propertyName);
                        break;
                }
            }
        }

        private void UpdateTargetResolution()
        {
            // Refreshes the target resolution of every master screen of the Icon type, not just
            // this folder's.
            IEnumerable<IMasterScreen> masterScreens = mScreenService.GetMasterScreens("Icon");
            foreach (var item in masterScreens)
            {
                item.TargetResolutionUpdate();
            }
        }

        /// <summary>
        /// Validation about IconPath in global properties.
        /// </summary>
        /// <param name="type"></param>
        private void ValidateIconPathProperty(string type)
        {
            // Validates the properties the validator lists for this type and records the results.
            // Each child folder that supports it then runs its own simulation validation.
            IEnumerable<string> targetProperties = Validator?.GetSimulationValidationProperty(type);
            if (targetProperties != null)
            {
                foreach (var item in targetProperties)
                {
                    UpdateValidationResults(item, ValidateProperty(item), true);
                }
            }

            foreach (var child in Children.OfType<IScreenFolderModel>())
            {
                (child as IModelValidate)?.ValidateOnSimulation();
            }
        }

        #endregion Private Methods
        /// <summary>
        /// Every constructor sets this to true. The setter raises a change notification so the tree
        /// can show or hide the folder.
        /// </summary>
        public bool IsSearchMatch
        {
            get { return isSearchMatch; }
            set
            {
                isSearchMatch = value;
                OnPropertyChanged("IsSearchMatch");
            }
        }
    }
}
