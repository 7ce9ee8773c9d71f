/*
 * Models one graphic object on a screen design. Its property collections and default values come
 * from a Lua-style script table, which is picked by the object's type and the current theme and
 * then cached. The constructors build the property collections from that script and subscribe to
 * theme changes, and a theme change clears the cached script and pushes the reloaded table into
 * both collections. FromDictionary rebuilds saved properties by laying the stored values over
 * clones of the defaults, and GetSaveDictionary writes back only edited properties and child
 * objects. Property change and error notifications from the collection update IsDefault flags and
 * the per-property feedback items kept in the inherited errors map. Those items are keyed by root
 * screen, object name and property path.
 */
using Bellero.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    /// <summary>
    /// Base for graphic objects that can be saved, validated and placed under a screen. Subclasses
    /// supply children handling (Add, Insert), extra validation hooks and a script access service,
    /// and build on the shared property, script and error handling here.
    /// </summary>
    [SuppressMessage("ReSharper", "StyleCop.SA1402")]
    internal abstract class AbstractGraphicObjectModel : ModelBase, IPropertyObject, IDisposable, IDictionarySerializer, IPrivateProperties, ISystemProperties, IDescription, IPropertyCancelEvents, IValidationTarget, IRootScreen, IEventPublisher, IServiceEventHandler, IGraphicModel, IValidationNameIdentifier
    {

        /// <summary>
        /// Name returned by Theme whenever the theme field is null, for example after a
        /// ThemeChanged event that carried no theme.
        /// </summary>
        protected const string DefaultTheme = "Flat";
        /// <summary>
        /// Static, so one factory is shared by every instance and by the static helpers GetName and
        /// GetPropertiesFromData. Each constructor call overwrites it.
        /// </summary>
        protected static IPropertyFactory propFactory;
        /// <summary>
        /// Static and shared in the same way. SetGlobalScript returns early while it is still null,
        /// and SetScript uses it directly.
        /// </summary>
        protected static IScriptAccessService scriptAccessService;
        protected IEventPublisher eventPublisher;
        /// <summary>
        /// Theme name as last set. It is read through Theme, which falls back to DefaultTheme.
        /// </summary>
        protected string theme;
        [NonSerialized]
        private IApplicationEnvService appEnvService;
        private static readonly char[] CanNotBeUsedAsNames = "[\\:*?<>|!@#%^().]+&]\"".ToCharArray();

        private string baseType;
        private bool canUserAddChildren;
        private bool isMovable;
        private bool isPropertiesEditable;
        private bool isRemovable;
        private bool isSystem;
        private string name;
        private IPropertyObject parent;
        private IPropertyCollection properties;
        private ObservableCollection<IPropertyObject> propertyObjects;
        /// <summary>
        /// Cached script table for the current Type and Theme. It is built on the first Script read
        /// and cleared whenever the theme changes, so the next read reloads it.
        /// </summary>
        private dynamic script;
        /// <summary>
        /// Token of the ThemeChangedEvent subscription made in the constructor. Dispose uses it to
        /// unsubscribe.
        /// </summary>
        private IEventSubscriptionToken themeChangeToken;
        private string type;
        /// <summary>
        /// Name validation function from the global script. The constructor fills it, and
        /// ValidateNameFunc fills it lazily if it is still null.
        /// </summary>
        private Func<string, IEnumerable<ErrorIdentifier>> validateNameFunc;
        private Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>> validateTotallyFunc;
        [field: NonSerialized]
        public event EventHandler<PropertyChangedCancelEventArgs> NameChangedCancelEvent;
        /// <summary>
        /// Resolved from the service locator on every access, not cached.
        /// </summary>
        public IServiceEventHandler EventHandler => DomainServiceLocator.Default.Resolve<IServiceEventHandler>();

        public bool NameSupported { get; set; }

        /// <summary>
        /// Resolved lazily and cached. When it resolves to null, the IsBuild checks in Name and
        /// Parent read as "not in a non-build session", so no events or revalidation run.
        /// </summary>
        private IApplicationEnvService AppEnvService => appEnvService ?? (appEnvService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());
        private string description = string.Empty;

        /// <summary>
        /// Order matters here. Type and the script folder must be set before Properties is created,
        /// because the collection and UpdatePropertyFromMetaData read Script, and Script depends on
        /// Type and Theme. RefreshDefaults runs after the metadata update, so defaults reflect the
        /// category data.
        /// </summary>
        protected AbstractGraphicObjectModel(
            IPropertyFactory _propFactory,
            IScriptAccessService _scriptAccessService,
            IEventPublisher publisher,
            IThemeManager themeManager,
            string type,
            string[] belleRoScriptFolder,
            IDefaultPropertyStore defaultPropertyStore)
        {
            NameSupported = true;
            propFactory = _propFactory;
            scriptAccessService = _scriptAccessService;
            eventPublisher = publisher;
            isRemovable = true;
            isMovable = true;
            isPropertiesEditable = true;
            canUserAddChildren = true;
            isSystem = false;
            // Type is still null in a fresh instance, so the parameter is what gets stored.
            // Because this goes through the property setter, it raises a change notification.
            Type = Type ?? type;
            this.theme = themeManager.SelectedTheme.Name;
            BelleroScriptFolder = BelleroScriptFolder ?? belleRoScriptFolder;
            // Assigning through the Properties setter hooks OnPropertiesChanged and
            // Properties_NotifyError to the new collection.
            Properties = new PropertyCollectionConcrete(_propFactory, Type, Script, defaultPropertyStore);
            PropertyObjects = new ObservableCollection<IPropertyObject>();
            // Lets the collection find its owning object without holding a separate reference.
            Properties.GetPropertyObject = () => this;
            this.CreateGlobalProperties();
            this.PrivateProperties = new PrivatePropertyCollection(_propFactory, Type, Script, defaultPropertyStore);
            validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessService, "GetValidateNameFunctionOfGraphicObject");
            this.UpdatePropertyFromMetaData();
            Properties.RefreshDefaults();
            // Every instance subscribes here. The token is released in Dispose, so an undisposed
            // object keeps receiving theme events.
            themeChangeToken = this.EventHandler.Subscribe<ThemeChangedEvent>(this.HandleThemeChanged);
        }

        /// <summary>
        /// Builds the default object first through the chained constructor, then takes identity
        /// from saved data. Properties are not loaded here; FromDictionary handles that.
        /// </summary>
        protected AbstractGraphicObjectModel(
            IDictionary<string, object> data,
            IPropertyFactory _propHelper,
            IScriptAccessService _scriptAccessService,
            IEventPublisher publisher,
            IThemeManager themeManager,
            string type,
            string[] belleRoScriptFolder,
            IDefaultPropertyStore defaultPropertyStore)
            : this(_propHelper, _scriptAccessService, publisher, themeManager, type, belleRoScriptFolder, defaultPropertyStore)
        {
            // A missing Type key, or a Type that is not a string, throws ArgumentException. A data
            // dictionary must therefore always carry a string Type.
            if (!data.TryGetValue("Type", out var prop))
            {
                throw new ArgumentException();
            }

            // Written to the field directly, so it bypasses SetProperty and raises no change
            // notification. The script already built in the chained constructor used the type
            // parameter, not this value.
            this.type = prop as string;
            if (this.type == null)
            {
                throw new ArgumentException();
            }

            // Records the type read from the data as the base type.
            this.baseType = Type;
            this.name = GetName(data);
        }

        /// <summary>
        /// Child objects and properties that implement IValidate, combined with Union, so an item
        /// found in both sequences is returned once.
        /// </summary>
        public override IEnumerable<IValidate> ValidateTargets => this.propertyObjects
            .OfType<IValidate>().Union(this.properties.OfType<IValidate>());

        /// <summary>
        /// Clears the cache first, so the Script reads below load the file for the new theme. The
        /// same freshly loaded table is then handed to both the public and private collections. A
        /// null event or null theme leaves theme null, and Theme then reports DefaultTheme.
        /// </summary>
        protected virtual void HandleThemeChanged(ThemeChangedEvent obj)
        {
            this.script = null;
            this.theme = obj?.Theme?.Name;
            this.OnPropertyChanged(nameof(this.Theme));
            if (this.Properties is IPropertyCollectionConcrete m1)
            {
                m1.SetScriptOnThemeChange(Script);
            }

            if (this.PrivateProperties is IPropertyCollectionConcrete m2)
            {
                m2.SetScriptOnThemeChange(Script);
            }
        }

        /// <summary>
        /// Identifies this object in feedback listings, e.g. a Button named OK on screen 5 whose
        /// root type is Main gives "GraphicObject_Main_5_OK". When the object is detached, both
        /// root parts are empty, giving "GraphicObject___OK".
        /// </summary>
        public override string FeedbackItemIdentifier => string.Format(
            CultureInfo.InvariantCulture,
            "{0}_{1}_{2}_{3}",
            FeedbackItemType.GraphicObject,
            (RootScreen as IPropertyObject)?.Type,
            RootScreen?.Id,
            Name);

        public override FeedbackItemType FeedbackItemType => FeedbackItemType.GraphicObject;

        protected IDesignTimeMetadata designTimeMetadata => DomainServiceLocator.Default.Resolve<IDesignTimeMetadata>();

        protected override IEventPublisher EventPublisher => this.eventPublisher;

        public string BaseType
        {
            get
            {
                return this.baseType;
            }
            set
            {
                this.SetProperty(ref this.baseType, value);
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.SetProperty(ref this.description, value);
            }
        }

        public virtual string Identifier
        {
            get
            {
                return this.Type;
            }
        }

        /// <summary>
        /// Reads fall back to the type in brackets when no name is set, e.g. Type Button gives
        /// "[Button]". Writes go through SetProperty, so PreviewPropertyChanged handlers can veto
        /// them.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.name != null)
                {
                    return this.name;
                }

                return "[" + this.Type + "]";
            }

            set
            {
                var old = this.name;
                // Hyphens become underscores before storing, e.g. "ok-button" is stored as
                // "ok_button". A rename therefore notifies even if only hyphens differ from what
                // the caller passed.
                if (value != null)
                {
                    if (this.SetProperty(ref this.name, value.Replace("-", "_")))
                    {
                        // Rename events are published only when the environment service exists and
                        // reports a non-build session, and only when SetProperty reports an actual
                        // change. The old name travels in the event args.
                        if (this.AppEnvService?.IsBuild == false)
                        {
                            this.eventPublisher.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, old)));
                        }
                    }
                }
                else if (this.SetProperty(ref this.name, value))
                {
                    if (this.AppEnvService?.IsBuild == false)
                    {
                        this.eventPublisher.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, old)));
                    }
                }
            }
        }

        /// <summary>
        /// Optional extra script for this Type found in BelleroScriptFolder. It returns null when
        /// no file path is found. The Script getter merges it into the theme script.
        /// </summary>
        protected virtual IScriptTable BelleroScript
        {
            get
            {
                var path = ScriptFilePathHelper.GetBelleroScriptFilePath(this.Type, this.BelleroScriptFolder);
                if (path == null)
                {
                    return null;
                }

                return scriptAccessService.Get(path, false);
            }
        }

        protected string[] BelleroScriptFolder { get; set; }
        /// <summary>
        /// Fallback folder used by Script when the theme folder has no file for this Type.
        /// </summary>
        protected virtual string DefaultDirectoryName => Path.Combine(
            DomainServiceLocator.Default.Resolve<IApplicationEnvService>().GraphicObjectsRootPath, "Base");

        /// <summary>
        /// Theme folder under the theme root, e.g. Theme "Flat" gives ThemeRootPath\Flat.
        /// </summary>
        protected virtual string DirectoryName => Path.Combine(DomainServiceLocator.Default.Resolve<IApplicationEnvService>().ThemeRootPath, this.Theme);

        public IPropertyObject Parent
        {
            get { return parent; }
            // Detaching (setting null) in a non-build session clears all recorded errors first.
            // Otherwise they would stay published for a screen the object no longer belongs to.
            set
            {
                if (value == null && this.AppEnvService != null && !this.AppEnvService.IsBuild)
                {
                    this.ClearAllErrors();
                }

                if (this.SetProperty(ref parent, value))
                {
                    // Revalidation runs only after an actual change, and only when the new parent
                    // leads to a root screen outside a build. Validation needs RootScreen to
                    // create feedback items.
                    if (AppEnvService != null && parent != null && this.RootScreen != null && !this.AppEnvService.IsBuild)
                    {
                        this.UpdateValidatePropertyList(this.Properties);
                        this.ValidateAll();
                    }
                }
            }
        }

        public IPropertyCollection PrivateProperties { get; private set; }

        public IPropertyCollection Properties
        {
            get { return this.properties; }
            set
            {
                // Handlers are detached from the old collection before the swap, so a replaced
                // collection no longer drives IsDefault or error updates on this object.
                if (this.properties != null)
                {
                    this.properties.PropertyChanged -= this.OnPropertiesChanged;
                    this.properties.NotifyError -= this.Properties_NotifyError;
                }

                this.properties = value;
                if (this.properties != null)
                {
                    this.properties.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertiesChanged);
                    this.properties.NotifyError += new EventHandler<ErrorIdentifierArgs>(this.Properties_NotifyError);
                }
            }
        }

        public ObservableCollection<IPropertyObject> PropertyObjects
        {
            get { return propertyObjects; }
            set { this.propertyObjects = value; }
        }

        /// <summary>
        /// Lookup order: the cached table, then a file in the theme folder whose name without
        /// extension matches Type case-insensitively, then the same search in the default folder.
        /// It returns null without caching when the theme folder is missing or no file matches in
        /// either folder, so a later read searches again.
        /// </summary>
        public virtual dynamic Script
        {
            get
            {
                if (script != null)
                {
                    return script;
                }

                var da = this.DirectoryName;
                if (!Directory.Exists(da))
                {
                    return null;
                }

                // Only the first match is used. If several files share the type name with
                // different extensions, the enumeration order decides which one wins.
                var file = Directory.EnumerateFiles(da).FirstOrDefault(
                    x => string.Equals(Path.GetFileNameWithoutExtension(x), this.Type, StringComparison.OrdinalIgnoreCase));

                if (file == null)
                {
                    // If there is no data for theme, Find the file from default theme.
                    var defaultDir = this.DefaultDirectoryName;
                    file = Directory.EnumerateFiles(defaultDir).FirstOrDefault(
                    x => string.Equals(Path.GetFileNameWithoutExtension(x), this.Type, StringComparison.OrdinalIgnoreCase));
                    if (file == null)
                    {
                        return null;
                    }
                }

                // Cached before the merge, so the merged table is what later reads return.
                script = scriptAccessService.Get(file, false);

                // Get script from belleroscript
                if (script != null)
                {
                    var bScript = BelleroScript;
                    if (bScript != null)
                    {
                        // Bellero definitions are merged into the cached table, so they are seen
                        // by everything that reads Script later.
                        script.Merge(bScript);
                    }
                }

                return script;
            }
        }

        /// <summary>
        /// Setting a new value clears the cached script and pushes the reloaded one into Properties
        /// through SetScriptOnThemeChange.
        /// </summary>
        public virtual string Theme
        {
            get
            {
                return theme ?? DefaultTheme;
            }

            set
            {
                if (this.SetProperty(ref this.theme, value))
                {
                    script = null;
                    if (this.Properties is IPropertyCollectionConcrete m)
                    {
                        m.SetScriptOnThemeChange(this.Script);
                    }
                }
            }
        }
        public string Type
        {
            get { return type; }
            set { this.SetProperty(ref this.type, value); }
        }

        public virtual void Add(IPropertyObject model)
        {
        }

        public virtual void Insert(int index, IPropertyObject model)
        {
        }

        /// <summary>
        /// Brings every property, nested ones included, back in line with its default. Properties
        /// flagged as default get a fresh clone of the default value. Others keep their value, and
        /// their flag is recomputed by comparison whenever the default is itself flagged default.
        /// Nothing happens when the collection has no defaults.
        /// </summary>
        protected void ResetAllProperties()
        {
            if (this.Properties.Defaults == null)
            {
                return;
            }

            // The flattened descendants list is walked in reverse order, so the entries that
            // DescendantsAndSelfSafe lists last are updated first.
            this.properties.SelectMany(x => x.DescendantsAndSelfSafe()).Reverse().ForEach(x =>
            {
                var def = PropertyExtensions.DefaultOf(this, x);
                if (def != null)
                {
                    if (x.IsDefault)
                    {
                        // The value is cloned so the property never shares a value instance with
                        // its default.
                        x.Value = def.Value?.Clone();
                    }
                    else
                    {
                        if (def.IsDefault)
                        {
                            x.IsDefault = x.Value.IsSame(def.Value);
                        }
                    }
                }
            });
        }

        private bool IsPropertyExist(string propertyName)
        {
            bool isExist = false;
            if (!string.IsNullOrEmpty(propertyName))
            {
                var p = this.Properties?.GetProperty(propertyName.Split(new char[] { '.' }));
                isExist = propertyName == p?.GetFullName();
            }

            return isExist;
        }

        /// <summary>
        /// Runs for each PropertyChanged raised by the collection and recomputes IsDefault from the
        /// result of DefaultOf. Senders that are not IProperty are ignored.
        /// </summary>
        private void OnPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IProperty property)
            {
                property.IsDefault = PropertyExtensions.DefaultOf(this, property) == property;
            }
        }

        /// <summary>
        /// Turns an error notification from a property into feedback entries stored under the
        /// property's full path. Notifications are ignored only for system objects whose properties
        /// are not editable.
        /// </summary>
        private void Properties_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            if (sender is IProperty property)
            {
                if (this.IsSystem == false || this.IsPropertiesEditable != false)
                {
                    var errors = new List<IFeedbackItem>();
                    var fullName = property.GetFullName();
                    if (e.errorIdentifier is ErrorIdentifier error)
                    {
                        if (this.RootScreen != null)
                        {
                            // An empty key or "Dispose" carries no new message. Instead the
                            // already recorded errors for that path are rebuilt as Error-level
                            // items. For "Dispose" they are stored without being raised.
                            if (string.IsNullOrEmpty(error.ErrorMessageKey) || error.ErrorMessageKey == "Dispose")
                            {
                                var errs = GetErrors(fullName)?.OfType<IFeedbackItem>();
                                if (errs != null)
                                {
                                    foreach (var err in errs)
                                    {
                                        errors.Add(this.CreateFeedbackItem(fullName, new ErrorIdentifier(ErrorLevels.Error, err?.Identifier?.ErrorMessageKey)));
                                    }
                                }
                            }
                            else
                            {
                                // Error hidden if the property hidden.
                                if (!property.Hidden || error.Level == ErrorLevels.Error)
                                {
                                    // A hidden property keeps only Error-level entries, so
                                    // warnings on it are dropped.
                                    errors.Add(this.CreateFeedbackItem(fullName, error));
                                }
                            }

                            this.UpdateValidationResults(fullName, errors, error.ErrorMessageKey != "Dispose" && e.RaiseError);
                        }

                        // Returns here even when the object is detached, so a detached object
                        // records nothing for a real ErrorIdentifier.
                        return;
                    }

                    // A notification without an ErrorIdentifier clears the path: an empty list is
                    // stored and raised.
                    this.UpdateValidationResults(property.GetFullName(), errors, true);
                }
            }
        }

        /// <summary>
        /// Builds the nested dictionary that the data constructor and FromDictionary read back.
        /// Only edited properties with a non-null value are written, and child objects are
        /// serialized recursively under "Children", which is omitted when there are none.
        /// </summary>
        public IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = new Dictionary<string, object>();
            saveDictionary["Type"] = this.Type;
            saveDictionary["Name"] = this.Name;
            if (string.IsNullOrEmpty(this.Description))
            {
                // Normalizes a null Description to an empty string through the setter. This can
                // raise a change notification while saving.
                this.Description = string.Empty;
            }

            saveDictionary["Description"] = this.Description;
            saveDictionary["IsMovable"] = this.IsMovable;
            saveDictionary["IsRemovable"] = this.IsRemovable;
            saveDictionary["IsSystem"] = this.IsSystem;
            var props = new List<object>();
            if (this.Properties != null)
            {
                foreach (var prop in this.Properties?.GetEditedProperties()?.Where(
                    prop => prop?.Value != null))
                {
                    props.Add(prop.GetSaveDictionary());
                }
            }

            saveDictionary.Add("Properties", props);

            if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
            {
                var childs = new List<object>();
                foreach (var c in this.PropertyObjects)
                {
                    childs.Add(c.GetSaveDictionary());
                }

                saveDictionary.Add("Children", childs);
            }

            return saveDictionary;
        }

        /// <summary>
        /// Standard dispose pattern. It suppresses finalization because all cleanup is done in
        /// Dispose(true).
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the theme subscription made in the constructor, so the object stops
                // reacting to theme changes.
                if (this.themeChangeToken != null)
                {
                    EventHandler?.Unsubscribe(this.themeChangeToken);
                }

                if (this.Properties != null)
                {
                    this.properties.PropertyChanged -= this.OnPropertiesChanged;
                    this.properties.NotifyError -= this.Properties_NotifyError;
                    this.properties.Dispose();
                    // Setting null through the setter also runs its detach branch. After disposal,
                    // members that dereference Properties will fail.
                    this.Properties = null;
                }
            }
        }

        public virtual void InitializeSimulationValidationProperties()
        {
        }

        public virtual void InitializeValidation()
        {
        }

        public virtual void ValidateProperties()
        {
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Validates each property the validator lists as needing simulation checks for this Type,
        /// raising the results. It returns HasErrosWithoutWarning, which drives the simulation
        /// decision. When the validator or its list is null, only existing errors count.
        /// </summary>
        protected override bool OnSimulationValidation()
        {
            var props = this.Validator?.GetSimulationValidationProperty(this.Type);
            if (props != null)
            {
                foreach (var propName in props)
                {
                    this.UpdateValidationResults(propName, ValidateProperty(propName), true);
                }
            }

            return this.HasErrosWithoutWarning;
        }

        /// <summary>
        /// Invokes each NameChangedCancelEvent handler in order, sharing one args object. It stops
        /// at the first handler that sets Cancel, so later handlers are not called. Returning false
        /// reports the cancellation to the caller. This runs for whatever property name it is
        /// given, not just Name.
        /// </summary>
        protected override bool PreviewPropertyChanged<T>(string propertyName, T value)
        {
            var cancelSet = false;
            var eh = this.NameChangedCancelEvent;
            if (eh != null)
            {
                var e = new PropertyChangedCancelEventArgs(propertyName, value);
                var invokeList = eh.GetInvocationList();
                foreach (var d in invokeList)
                {
                    d.DynamicInvoke(this, e);
                    if (e.Cancel)
                    {
                        cancelSet = true;
                        break;
                    }
                }
            }

            return !cancelSet;
        }

        /// <summary>
        /// Every data change except Watermark marks the root screen as modified, and only once that
        /// screen is loaded. Changes made while a screen is still loading do not mark it.
        /// </summary>
        protected override void RaiseDataChanged(string propertyName)
        {
            base.RaiseDataChanged(propertyName);
            if (propertyName != "Watermark")
            {
                if (this.RootScreen is IScreenModel root && root.IsLoaded)
                {
                    ScreenGeneratorHelper.Instance.AddModifiedScreen(root);
                }
            }
        }

        #region from PropertyObject
        public bool CanUserAddChildren
        {
            get { return this.canUserAddChildren; }
            set { this.canUserAddChildren = value; }
        }

        public bool IsMovable
        {
            get { return this.isMovable; }
            set { this.isMovable = value; }
        }

        public bool IsPropertiesEditable
        {
            get { return this.isPropertiesEditable; }
            // Turning editing off republishes this object's current feedback items through
            // CreateOld, the same call ClearAllErrors uses. The local error map is left as it is.
            set
            {
                this.isPropertiesEditable = value;
                if (!value && this.TargetService != null)
                {
                    this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(this.TargetService.GetFeedbackItemsByModel(FeedbackItemType.GraphicObject, this.FeedbackItemIdentifier)));
                }
            }
        }

        public bool IsRemovable
        {
            get { return this.isRemovable; }
            set { this.isRemovable = value; }
        }

        public bool IsSystem
        {
            get { return this.isSystem; }
            set { this.isSystem = value; }
        }

        /// <summary>
        /// The outermost ancestor, when it is a screen. It is null for a detached object or when
        /// the top ancestor is not an IScreen, and most validation and feedback code returns early
        /// in that case.
        /// </summary>
        public IScreen RootScreen => this.Ancestors().LastOrDefault() as IScreen;
        #endregion

        private IOnDemandValidation onDemandValidation => DomainServiceLocator.Default.Resolve<IOnDemandValidation>();

        /// <summary>
        /// Lazy fallback for the function that the constructor normally sets already.
        /// </summary>
        private Func<string, IEnumerable<ErrorIdentifier>> ValidateNameFunc
        {
            get
            {
                if (this.validateNameFunc == null)
                {
                    this.validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessService, "GetValidateNameFunctionOfGraphicObject");
                }

                return this.validateNameFunc;
            }
        }

        private Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>> ValidateTotallyFunc
        {
            get
            {
                if (this.validateTotallyFunc == null)
                {
                    this.validateTotallyFunc =
                        ValidationHelper.GetValidateTotallyFunc(this.Script, "GetValidateNameFunction");
                }

                return this.validateTotallyFunc;
            }
        }

        /// <summary>
        /// Clears the messages of all errors.
        /// </summary>
        public override void ClearAllErrors()
        {
            // Every entry, warnings included, is published as removed before all are cleared.
            var delErrors = this.errors.Values.SelectMany(err => err);
            this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(delErrors));
            this.errors.Clear();
        }

        /// <summary>
        /// Adds fresh GroupName results to the inherited errors before returning them. Name is also
        /// revalidated and stored, but its items are not added to this returned list. Both checks
        /// need a root screen and CanValidateModel.
        /// </summary>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            var allErrors = base.GetErrors();
            if (this.CanValidateModel() && this.RootScreen != null)
            {
                var validateGroupError = this.ValidateProperty("GroupName");
                this.UpdateValidationResults("GroupName", validateGroupError);
                var errorList = allErrors.ToList();
                errorList.AddRange(validateGroupError);
                allErrors = errorList;
                const string propName = "Name";
                this.UpdateValidationResults(propName, this.ValidateProperty(propName));
            }

            return allErrors;
        }

        /// <summary>
        /// Under the model lock, recomputes each property that already has an entry in the error
        /// map, then collects what is stored for it. An entry removed by the update contributes
        /// nothing. Properties without an entry are not checked.
        /// </summary>
        public IEnumerable<IFeedbackItem> GetErrorsCurrent()
        {
            lock (lockObject)
            {
                var modelErrors = new List<IFeedbackItem>();
                foreach (var propertyName in this.errors.Keys)
                {
                    var errs = GetPropertyErrors(propertyName);
                    this.UpdateValidationResults(propertyName, errs ?? new List<IFeedbackItem>());
                    if (this.errors.ContainsKey(propertyName))
                    {
                        var errlist = this.errors[propertyName];
                        if (errlist != null)
                        {
                            modelErrors.AddRange(errlist);
                        }
                    }
                }

                return modelErrors;
            }
        }

        /// <summary>
        /// Copies the global script's GlobalPropertyDefinition result into the given table under
        /// the same key. A table result is stored as its wrapped table, anything else as a plain
        /// value. Nothing happens when the service is unset, the function is absent or it returns
        /// null.
        /// </summary>
        protected static void SetGlobalScript(IScriptTable table)
        {
            if (scriptAccessService == null)
            {
                return;
            }

            var global = scriptAccessService.GetGlobal(string.Empty);
            if (global.ContainsKey("GlobalPropertyDefinition"))
            {
                var definition = global.Invoke("GlobalPropertyDefinition");
                if (definition != null)
                {
                    if (definition.IsTable())
                    {
                        table.SetMemberValue("GlobalPropertyDefinition", definition.GetWrappedTable());
                    }
                    else
                    {
                        table.SetMemberValue("GlobalPropertyDefinition", definition.ToValue());
                    }
                }
            }
        }

        /// <summary>
        /// Loads "&lt;fileName&gt;.lua" from the script path resolved for the type and directories.
        /// It stores the result in the table under the file's base name, e.g. a path ending in
        /// Colors.lua sets member "Colors". A missing path or a null result leaves the table
        /// unchanged.
        /// </summary>
        protected static void SetScript(string fileName, string type, IScriptTable table, params string[] dirs)
        {
            var path = CommonHelper.GetScriptPath($"{fileName}.lua", type, dirs);
            if (path == null)
            {
                return;
            }

            var definition = scriptAccessService.Get(path, false);
            if (definition != null)
            {
                if (definition.IsTable())
                {
                    table.SetMemberValue(Path.GetFileNameWithoutExtension(path), definition.GetWrappedTable());
                }
                else
                {
                    table.SetMemberValue(Path.GetFileNameWithoutExtension(path), definition.ToValue());
                }
            }
        }

        /// <summary>
        /// An empty name is always skipped. Otherwise a property is validated only when its name is
        /// in validatePropertyList, whether or not a script access service is available.
        /// </summary>
        protected override bool CanSkipValidation(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return true;
            }

            var p = this.Properties?.GetProperty(propertyName.Split(new char[] { '.' }));
            var access = GetScriptAccess();
            var global = access?.GetGlobal(string.Empty);
            if (global != null)
            {
                var type = this.Type?.Replace("-", string.Empty);
                var isNullable = global.Invoke("CanPropertyNull", type, propertyName).ToValue<bool>();
                return !this.validatePropertyList.Contains(propertyName);
            }

            return !this.validatePropertyList.Contains(propertyName);
        }

        /// <summary>
        /// Requires an attached object, because RootScreen is dereferenced for the screen id and
        /// type.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new ScreenFeedbackItem(errorIdentifier, this.RootScreen.Id, 0, this.Name, propertyName, this.RootScreen.Type);
        }

        /// <summary>
        /// Looks up previously published GraphicObject feedback that matches this screen id, object
        /// name, property path and panel type. It returns null while detached or without a target
        /// service, and falls back to the base lookup only when the type query yields null.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            if (this.RootScreen == null || this.TargetService == null)
            {
                return null;
            }

            if (this.RootScreen != null && this.TargetService != null)
            {
                // Cast assumes every GraphicObject feedback item is a ScreenFeedbackItem.
                var errors = this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.GraphicObject)?.Cast<ScreenFeedbackItem>()?.Where(
                        screenFeedback =>
                                screenFeedback.ScreenId == this.RootScreen.Id
                                && screenFeedback.ModelName == this.Name
                                && screenFeedback.PropertyName == propertyName
                                && screenFeedback.PanelType == this.RootScreen.Type);

                if (errors != null)
                {
                    return errors;
                }

                return base.GetExistingErrors(propertyName);
            }

            return new List<IFeedbackItem>();
        }

        /// <summary>
        /// Retrieve properties defined in the script values identified by <paramref name="definitionName" />.
        /// </summary>
        /// <param name="definitionName">Key to the property definitions.</param>
        /// <param name="valuesName">Key to the initial values of the definition.</param>
        protected virtual IList<IProperty> GetPropertiesFromDefinition(string definitionName, string valuesName)
        {
            IList<IProperty> properties = null;
            // Both keys must exist. The definition entry is called as a function, while the values
            // entry is read as a table. The pair is converted to property data and passed to the
            // factory under "Properties", the same shape FromDictionary uses.
            if (this.Script.ContainsKey(definitionName) && this.Script.ContainsKey(valuesName))
            {
                var definition = this.Script.Invoke(definitionName) as IScriptTable;
                var values = this.Script[valuesName] as IScriptTable;
                var scriptProperties = CommonHelper.GetPropertiesDataFromScript(definition, values);

                // add properties
                var data = new Dictionary<string, object> { { "Properties", scriptProperties } };
                properties = propFactory.GetPropertiesFromData(data);
            }

            return properties ?? new List<IProperty>();
        }

        /// <summary>
        /// Returns null here, so CanSkipValidation relies on validatePropertyList alone unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual IScriptAccessService GetScriptAccess()
        {
            return null;
        }

        protected override bool HasDefaultValue(string propertyName)
        {
            // A dotted path is resolved segment by segment, e.g. "Font.Size" gives ["Font",
            // "Size"]. A path that matches no property counts as default.
            var property = this.Properties?.GetProperty(propertyName.Split(new char[] { '.' }));
            return property == null || property.IsDefault;
        }

        /// <summary>
        /// Parameter set passed to property validators. It needs TargetService, because its Target
        /// is read directly.
        /// </summary>
        protected IDictionary<string, object> InitializeParameterProperty(IProperty validateProperty)
        {
            return new Dictionary<string, object>
            {
                { "PropertyObject", this },
                { "Property", validateProperty },
                { "Target", this.TargetService.Target }
            };
        }

        protected override IEnumerable<IFeedbackItem> LoadErrors(string propertyName)
        {
            return GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Needs a property, a root screen and a validator. A validation function registered under
        /// the property's name takes precedence. Otherwise a validator is built on demand from the
        /// script. The value is unwrapped from IValueContainer before checking, and each result
        /// becomes a feedback item under the property's full path, added unless an equal item is
        /// already in the list.
        /// </summary>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            var root = this.RootScreen;
            if (validateProperty != null && root != null && this.Validator != null)
            {
                IValidator validator;
                if (GraphicObjectValidator.GetAllValidationFunctions().TryGetValue(validateProperty.Name, out var validationFunction))
                {
                    validator = this.Validator.CreateValidator(validationFunction);
                }
                else
                {
                    validator = this.onDemandValidation?.GetPropertyValidator(this.Script, propertyObject, validateProperty);
                }

                this.Validator
                    .ValidateWithParameters(
                        propertyObject,
                        validateProperty,
                        validateProperty.Value is IValueContainer ? (validateProperty.Value as IValueContainer).Data : validateProperty.Value,
                        new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(parameter),
                        validator)
                .ForEach(error =>
                {
                    var feedbackItem = this.CreateFeedbackItem(validateProperty.GetFullName(), error);
                    if (!errs.Contains(feedbackItem))
                    {
                        errs.Add(feedbackItem);
                    }
                });
            }
        }

        /// <summary>
        /// An empty name throws, and a detached object returns no errors. Name is checked with the
        /// script name function, except for system objects, which always pass. Other names are
        /// resolved as dotted property paths, and a path that matches nothing yields no errors.
        /// SkipValidation is recorded after each attached check.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var errors = new List<IFeedbackItem>();
            var root = this.RootScreen;
            if (root != null)
            {
                if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
                {
                    if (!this.IsSystem)
                    {
                        errors.AddRange(ValidationHelper.ValidateName(
                            this.ValidateNameFunc,
                            this.Name,
                            x => new ScreenFeedbackItem(x, root.Id, 0, this.Name, propertyName, root.Type)));
                    }
                }
                else
                {
                    var property = this.Properties?.GetProperty(propertyName.Split('.'));
                    if (property != null)
                    {
                        var parameter = this.InitializeParameterProperty(property);
                        this.UpdatePropertyErrors(this, errors, property, parameter);
                    }

                }

                this.SkipValidation(propertyName);
            }

            return errors;
        }

        /// <summary>
        /// Forwards to the publisher supplied at construction. Nothing happens when it is null.
        /// </summary>
        public void Publish<TEvent>(TEvent eventObj)
            where TEvent : IEventSubscribeBase
        {
            this.EventPublisher?.Publish(eventObj);
        }

        /// <summary>
        /// Assigns the value and validates it right away. Returns true only when the value was
        /// assigned and produced no errors. It returns false without assigning when no script table
        /// is loaded, when the value equals the current one, or when the object is detached. On
        /// validation errors the new value stays assigned and the errors are stored.
        /// </summary>
        public bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            if (!(this.Script is IScriptTable))
            {
                return false;
            }

            if (object.Equals(property.Value, value))
            {
                return false;
            }

            var dict = new Dictionary<string, object>();
            dict.Add("PropertyObject", this);
            dict.Add("Property", property);
            // TargetService is dereferenced here, before the root check, so a missing target
            // service fails even for detached objects.
            dict.Add("Target", this.TargetService.Target);
            var errors = new List<IFeedbackItem>();

            var root = this.RootScreen;
            if (root == null)
            {
                return false;
            }

            property.Value = value;
            this.UpdatePropertyErrors(this, errors, property, dict);
            this.UpdateValidationResults(property?.GetFullName(), errors);

            return !errors.Any();
        }

        /// <summary>
        /// Subscribing works only when the publisher also acts as an event handler. Otherwise no
        /// subscription is made and null is returned, which Unsubscribe then ignores.
        /// </summary>
        public IEventSubscriptionToken Subscribe<TEvent>(Action<TEvent> action)
            where TEvent : IEventSubscribeBase
        {
            if (this.EventPublisher is IServiceEventHandler eventHandler)
            {
                return eventHandler.Subscribe(action);
            }

            return null;
        }

        public void Unsubscribe(IEventSubscriptionToken subscriptionToken)
        {
            if (this.EventPublisher is IServiceEventHandler eventHandler)
            {
                eventHandler.Unsubscribe(subscriptionToken);
            }
        }

        /// <summary>
        /// After a rename, stored feedback still carries the old model name. Each entry is replaced
        /// by a clone stamped with the current Name, e.g. entries for "Button1" become "OK" after
        /// that rename. A key whose list yields no clones keeps its old list.
        /// </summary>
        public void UpdateValidationIdentifierName()
        {
            foreach (var key in this.errors)
            {
                var renamedErrors = new List<IFeedbackItem>();
                foreach (var error in this.errors[key.Key].Cast<ScreenFeedbackItem>())
                {
                    var validationError = error.Clone() as ScreenFeedbackItem;
                    if (validationError != null)
                    {
                        validationError.ModelName = this.Name;
                        renamedErrors.Add(validationError);
                    }
                }

                if (renamedErrors.Any())
                {
                    this.errors[key.Key] = renamedErrors;
                }
            }
        }

        [SuppressMessage("ReSharper", "UseNullPropagation", Justification = "Reviewed.")]
        protected static string GetName(IDictionary<string, object> data)
        {
            return propFactory.GetName(data);
        }

#pragma warning disable S3237 // "value" contextual keywords should be used correctly
        protected void AddProperties(IList<IProperty> props)
        {
        }
#pragma warning restore S3237 // "value" contextual keywords should be used correctly

        /// <summary>
        /// Restores saved properties by starting from clones of the defaults named in the data. The
        /// saved values are merged into those clones, property objects are built from the result
        /// and added to Properties, and IsDefault is then recomputed for edited properties. Each
        /// saved property entry must carry a Name key. Names with no default are dropped from the
        /// rebuilt list before the merge.
        /// </summary>
        protected void FromDictionary(IDictionary<string, object> data)
        {
            var dstList = new List<object>();
            IList<object> propList = null;
            if (data.TryGetValue("Properties", out var propsObj))
            {
                propList = propsObj as IList<object>;
                if (propList != null)
                {
                    foreach (var p in propList)
                    {
                        if (p is IDictionary<string, object> property)
                        {
                            var propName = property["Name"].ToString();
                            var prop = this.Properties.GetDefaultProperty(propName)?.Clone();
                            if (prop != null)
                            {
                                // Clones are first marked non-default throughout, so everything
                                // loaded from saved data starts as edited until SetDefault
                                // compares it again at the end.
                                this.SetIsDefaultValue(prop);
                                dstList.Add(prop.GetSaveDictionary());
                            }
                        }
                    }
                }
            }

            if (data.ContainsKey("Description"))
            {
                this.Description = data["Description"] as string;
            }

            this.SetSystemProperties(data);

            if (data.ContainsKey("Properties") && propList != null)
            {
                // The saved entries are merged into the default-based list. Saved values replace
                // defaults, and unknown entries are inserted.
                this.MergeData(dstList, propList);
            }

            var translateData = new Dictionary<string, object>();
            translateData.Add("Properties", dstList);

            var bindingInfo = new Dictionary<string, object>();
            // Binding details are gathered only when both PanelId and ScreenDesignItemType are
            // present. The object's saved Name becomes TargetName.
            if (data.ContainsKey("PanelId") && data.ContainsKey("ScreenDesignItemType"))
            {
                bindingInfo.Add("PanelId", data["PanelId"]);
                bindingInfo.Add("ScreenDesignItemType", data["ScreenDesignItemType"]);
            }

            if (data.ContainsKey("Name"))
            {
                bindingInfo.Add("TargetName", data["Name"]);
            }

            this.AddPanelInformationForBinding(dstList, bindingInfo);

            var props = GetPropertiesFromData(translateData);
            props?.ForEach(p => this.Properties.Add(p));

            this.UpdatePropertyFromMetaData();

            if (props is IDisposable disposable)
            {
                disposable.Dispose();
            }

            // Runs last, after all properties and metadata are in place, so IsDefault reflects the
            // final values.
            this.SetDefault(properties.GetEditedProperties());
        }

        /// <summary>
        /// Pairs each script definition with the matching property by walking both trees in
        /// parallel from a throwaway root property that wraps the collection. For each pair whose
        /// definition has a Validation entry, a ValidationAddedEvent carrying that mapping is
        /// published. A null definitions table throws.
        /// </summary>
        protected virtual async Task InitializeValidationAsync(IScriptTable definitionsTable, IPropertyCollectionCore collection)
        {
            if (definitionsTable == null)
            {
                throw new ArgumentNullException(nameof(definitionsTable));
            }

            DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();
            var dummy = new Property("Dummy");
            // The wrapper gives GetChildren a single root with the real properties as children, so
            // the top level can be matched like any nested level.
            dummy.Value = new PropertyCollectionCore(collection.ToArray(), true);
            var containers = new LocalContainer { Item1 = definitionsTable, Item2 = dummy }.Descendants(x => GetChildren(x));
            await containers.Where(x => x.Item1.ContainsKey("Validation")).ToArray().ForEachAsync(
                async x =>
                {
                    await Task.Run(() =>
                    {
                        this.eventPublisher.Publish(new ValidationAddedEvent(
                            this,
                            x.Item2,
                            new ReadOnlyDictionary<string, object>(x.Item1["Validation"].Mapping())));
                    });
                },
                8,
                default(CancellationToken),
                false);
        }

        /// <summary>
        /// Registers validations once per type and theme. The dictionary is keyed by theme name and
        /// lists the types already handled, e.g. a second Button under "Flat" returns early. The
        /// type is recorded before the work is done, so a failure afterwards is not retried.
        /// </summary>
        protected void InitializeValidations(IDictionary<string, IList<string>> _registeredObjectName)
        {
            if (!_registeredObjectName.ContainsKey(this.Theme))
            {
                _registeredObjectName.Add(this.Theme, new List<string>());
            }

            var registered = _registeredObjectName[this.Theme];
            if (registered.Contains(this.Type))
            {
                return;
            }

            registered.Add(this.Type);

            // GlobalPropertyDefinition is read as a stored table, while PropertyDefinition is
            // invoked as a function. Each pass blocks until its publishing is finished.
            if (this.Script.ContainsKey("GlobalPropertyDefinition"))
            {
                IScriptTable globaldefinition = this.Script["GlobalPropertyDefinition"] as IScriptTable;
                Task.Run(() => this.InitializeValidationAsync(globaldefinition, this.Properties)).Wait();
            }

            if (this.Script.ContainsKey("PropertyDefinition"))
            {
                IScriptTable definition = (this.Script as IScriptTable)?.Invoke("PropertyDefinition");
                Task.Run(() => this.InitializeValidationAsync(definition, this.Properties)).Wait();
            }
        }

        /// <summary>
        /// Applies the script's CategoryDefinition to global defaults, defaults and current
        /// properties for this Type. Requires Properties to be set. Nothing happens when no
        /// metadata service is resolved.
        /// </summary>
        protected void UpdatePropertyFromMetaData()
        {
            this.designTimeMetadata?.Update(new ScriptAccessInformation(this.Script, "CategoryDefinition"), this.Properties.GlobalDefaults, this.Type);
            this.designTimeMetadata?.Update(new ScriptAccessInformation(this.Script, "CategoryDefinition"), this.Properties.Defaults, this.Type);
            this.designTimeMetadata?.Update(new ScriptAccessInformation(this.Script, "CategoryDefinition"), this.Properties, this.Type);
        }

        /// <summary>
        /// Adds panel id, target name and item type to every Binding value in the saved property
        /// list that has none of the three yet. Only entries with a Value key are handled, and
        /// nothing is added unless all three binding keys are available. List-valued entries are
        /// searched recursively.
        /// </summary>
        private void AddPanelInformationForBinding(IList<object> data, IDictionary<string, object> bindingDict)
        {
            if (data != null)
            {
                foreach (var d in data)
                {
                    if (!(d is IDictionary<string, object> tmpDict))
                    {
                        continue;
                    }

                    if (!tmpDict.ContainsKey("Value")
                        || !bindingDict.ContainsKey("PanelId")
                        || !bindingDict.ContainsKey("TargetName")
                        || !bindingDict.ContainsKey("ScreenDesignItemType"))
                    {
                        continue;
                    }

                    var valueDict = tmpDict["Value"] as IDictionary<string, object>;
                    if (valueDict != null
                        && valueDict.ContainsKey("Type")
                        && valueDict["Type"].Equals("Binding")
                        && !valueDict.ContainsKey("PanelId")
                        && !valueDict.ContainsKey("TargetName")
                        && !valueDict.ContainsKey("ScreenDesignItemType"))
                    {
                        valueDict.Add("PanelId", bindingDict["PanelId"]);
                        valueDict.Add("TargetName", bindingDict["TargetName"]);
                        valueDict.Add("ScreenDesignItemType", bindingDict["ScreenDesignItemType"]);
                    }

                    if (tmpDict["Value"] is IList<object> value)
                    {
                        this.AddPanelInformationForBinding(tmpDict["Value"] as IList<object>, bindingDict);
                    }
                }
            }
        }

        /// <summary>
        /// Produces the next level of the parallel walk. Each child property is paired with the
        /// script child of the same Name, and the first match is taken. Properties without a
        /// matching script child are dropped, and an empty or missing side yields an empty list.
        /// </summary>
        private static IEnumerable<LocalContainer> GetChildren(LocalContainer table)
        {
            if (table == null || table.Item1 == null || table.Item2 == null || table.Item2.Children == null || !table.Item2.Children.Any())
            {
                return new List<LocalContainer>();
            }

            Func<IScriptTable, IProperty, bool> isSameName = (IScriptTable s, IProperty p) =>
            {
                var scriptName = s["Name"].ToValue<string>();
                return string.Equals(scriptName, p.Name, StringComparison.Ordinal);
            };

            var script = table.Item1;
            var prop = table.Item2;
            // For Struct, StructList and ClickTrigger properties, child definitions are read from
            // the Default entry when it exists. Lists read them from ValidationDefinition.
            if (prop.Type == "Struct" || prop.Type == "StructList" || prop.Type == "ClickTrigger")
            {
                if (script.ContainsKey("Default"))
                {
                    script = script["Default"];
                }
            }

            if (prop.Type == "List" && script.ContainsKey("ValidationDefinition"))
            {
                script = script["ValidationDefinition"];
            }

            if (prop.Type == "StructList")
            {
                return GetPropertyList(prop, script);
            }

            return prop.Children.Where(x => script.Children.Any(s => isSameName(s, x)))
                .Select(x => new LocalContainer { Item1 = script.Children.First(s => isSameName(s, x)), Item2 = x }).ToArray();
        }

        private static IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data)
        {
            return propFactory.GetPropertiesFromData(data);
        }

        /// <summary>
        /// For each script list item, pairs the property's children with that item's same-named
        /// children. Every item is matched against the same property children, so one property can
        /// appear in several pairs.
        /// </summary>
        static IEnumerable<LocalContainer> GetPropertyList(IProperty property, IScriptTable script)
        {
            var result = new List<LocalContainer>();
            Func<IScriptTable, IProperty, bool> isSameName = (IScriptTable s, IProperty p) =>
            {
                var scriptName = s["Name"].ToValue<string>();
                return string.Equals(scriptName, p.Name, StringComparison.Ordinal);
            };

            foreach (var item in script.Children)
            {
                var add = property.Children.Where(x => item.Children.Any(s => isSameName(s, x)))
                    .Select(x => new LocalContainer { Item1 = item.Children.First(s => isSameName(s, x)), Item2 = x }).ToList();

                result.AddRange(add);
            }

            return result;
        }

        private void CreateGlobalProperties()
        {
        }

        /// <summary>
        /// Same merge as MergeData for a list item's children. Its differences: a new entry is
        /// inserted at the source entry's own position, and the value keys come from
        /// Common.ValueKeyName. A "Columns" list is also trimmed of columns the source does not
        /// have.
        /// </summary>
        private void MergeChildElements(IList<object> destinationList, IList<object> sourceList)
        {
            if (destinationList == null || sourceList == null)
            {
                return;
            }

            foreach (var srcPropObj in sourceList)
            {
                if (!(srcPropObj is IDictionary<string, object> src))
                {
                    continue;
                }

                var aName = src["Name"].ToString();
                var propType = src["Type"].ToString();

                var destProperty = destinationList.OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString() == aName);
                if (destProperty == null)
                {
                    destinationList.Insert(sourceList.IndexOf(srcPropObj), src);
                }
                else
                {
                    var valueName = Bellero.DomainLayer.Helpers.Common.ValueKeyName(src, destProperty, out var dstValueName);

                    if (propType == "StructList" || propType == "List")
                    {
                        if (src.TryGetValue("Sort", out var srcSort))
                        {
                            destProperty["Sort"] = srcSort;
                        }

                        this.MergeListData(destProperty[dstValueName] as IList<object>, src[valueName] as IList<object>, srcSort);
                        if (!string.IsNullOrEmpty(aName) && aName.Equals("Columns"))
                        {
                            RemoveExtraColumnProperty(destProperty[dstValueName] as IList<object>, src[dstValueName] as IList<object>);
                        }
                    }
                    else
                    {
                        if (destProperty[dstValueName] is IList<object> dstValue)
                        {
                            this.MergeData(dstValue, src[valueName] as IList<object>);
                        }
                        else
                        {
                            destProperty[dstValueName] = src[valueName];
                            if (src.TryGetValue<bool>("Hidden", out var isHidden))
                            {
                                destProperty["Hidden"] = isHidden;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges saved property entries into the default-based list by Name. New entries are
        /// inserted at the front in source order, e.g. dst [A, B] with src [C, D, A] becomes [C, D,
        /// A, B], and then A is merged. Lists go to MergeListData, nested property lists recurse,
        /// and scalar values are overwritten together with any Hidden flag.
        /// </summary>
        private void MergeData(IList<object> dst, IList<object> src)
        {
            if (dst == null || src == null)
            {
                return;
            }

            var insertIndexWithSameProperty = 0;
            foreach (var sou in src)
            {
                if (!(sou is IDictionary<string, object> s))
                {
                    continue;
                }

                var aName = s["Name"].ToString();
                var type = s["Type"].ToString();

                // 同じ名前のプロパティが含まれているかどうかを判別する処理
                var hasSamePropertyName = dst.OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString() == aName);

                // 含まれていない場合、インデックスを基準に追加
                if (hasSamePropertyName == null)
                {
                    dst.Insert(insertIndexWithSameProperty, s);
                    insertIndexWithSameProperty++;
                    continue;
                }

                // Each side stores its payload under "Default" when that key exists and under
                // "Value" otherwise, and the two sides may differ.
                var valueName = s.ContainsKey("Default") ? "Default" : "Value";
                var dstValueName = hasSamePropertyName.ContainsKey("Default") ? "Default" : "Value";

                // Listの場合は親を持たない場合はSort要素を基準に追加
                if (type == "StructList" || type == "List")
                {
                    if (s.TryGetValue("Sort", out var srcSort))
                    {
                        hasSamePropertyName["Sort"] = srcSort;
                    }

                    this.MergeListData(hasSamePropertyName[dstValueName] as IList<object>, s[valueName] as IList<object>, srcSort);
                    continue;
                }

                if (hasSamePropertyName[dstValueName] is IList<object> data)
                {
                    this.MergeData(data, s[valueName] as IList<object>);
                }
                else
                {
                    hasSamePropertyName[dstValueName] = s[valueName];
                    if (s.TryGetValue<bool>("Hidden", out var isHidden))
                    {
                        hasSamePropertyName["Hidden"] = isHidden;
                    }
                }
            }
        }

        /// <summary>
        /// With a Sort list, the destination is reordered by it first. Otherwise it is trimmed to
        /// the source length. The source is then walked from the end, and each missing index is
        /// inserted at the original end position, e.g. dst of 2 with src of 4 inserts s3 at index 2
        /// and then s2 at index 2, giving [d0, d1, s2, s3]. Indices present on both sides merge
        /// their children.
        /// </summary>
        private void MergeListData(IList<object> dst, IList<object> src, object srcSort)
        {
            if (dst == null || src == null)
            {
                return;
            }

            if (srcSort is IList<object> sortList)
            {
                this.SortListData(dst, src, sortList);
            }
            else
            {
                while (dst.Count > src.Count)
                {
                    dst.RemoveAt(dst.Count - 1);
                }
            }

            var upper = dst.Count;

            // dstは右側がスタックの先頭
            for (var i = src.Count - 1; i >= 0; i--)
            {
                if (!(src[i] is IDictionary<string, object> item))
                {
                    continue;
                }

                var srcChildren = item["Value"] as IList<object>;

                // 要素数が足りない場合
                if (upper < i + 1)
                {
                    // A missing item whose source has fewer children than the first destination
                    // item is rebuilt from a deep clone of that first item. Properties absent from
                    // the saved entry then keep the template's values.
                    var dstCache = (dst.FirstOrDefault() as IDictionary<string, object>)?.DeepClone();

                    if (srcChildren != null)
                    {
                        if (dstCache?["Value"] is IList<object> mergedList && srcChildren.Count < mergedList.Count)
                        {
                            this.MergeChildElements(mergedList, srcChildren);
                            dst.Insert(upper, dstCache);
                            continue;
                        }
                    }

                    dst.Insert(upper, item);
                    continue;
                }

                if (!(dst[i] is IDictionary<string, object> dstItem))
                {
                    continue;
                }

                var dstChildren = dstItem["Value"] as IList<object>;
                this.MergeData(dstChildren, srcChildren);
            }
        }

        /// <summary>
        /// Runs only when both column lists have the same length. In each column pair whose child
        /// counts differ, destination children whose Value text does not appear among the source
        /// children are removed. The index steps back after each removal so the next child is not
        /// skipped.
        /// </summary>
        private void RemoveExtraColumnProperty(IList<object> dst, IList<object> src)
        {
            if (src.Count != dst.Count)
            {
                return;
            }

            for (var i = 0; i < src.Count; i++)
            {
                var srcValue = (src[i] as IDictionary<string, object>)["Value"] as IList<object>;
                var dstValue = (dst[i] as IDictionary<string, object>)["Value"] as IList<object>;

                if (dstValue.Count != srcValue.Count)
                {
                    for (var j = 0; j < dstValue.Count; j++)
                    {
                        var item = dstValue[j] as IDictionary<string, object>;
                        var ColumnName = item["Value"].ToString();

                        if (!srcValue.OfType<IDictionary<string, object>>()
                            .Any(x => x.ContainsKey("Value") && x["Value"].ToString() == ColumnName))
                        {
                            dstValue.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes IsDefault by value equality with the default, leaving the flag unchanged when
        /// the default value is null. It then descends into list items and nested property
        /// collections.
        /// </summary>
        private void SetDefault(IEnumerable<IProperty> props)
        {
            props.ForEach(p =>
            {
                var def = PropertyExtensions.DefaultOf(this, p);
                if (def?.Value != null)
                {
                    p.IsDefault = def.Value.Equals(p.Value);
                }

                if (p.Value as IListProperty is IListProperty list)
                {
                    foreach (IPropertyCollectionValue item in list)
                    {
                        this.SetDefault(item);
                    }
                }
                else if (p.Value as IEnumerable<IProperty> is IEnumerable<IProperty> col)
                {
                    this.SetDefault(col);
                }
            });
        }

        private void SetIsDefault(IPropertyCollectionValue collectionValue, bool isDefault)
        {
            foreach (var property in collectionValue)
            {
                property.IsDefault = isDefault;
                this.SetPropertyDefault(isDefault, property);
            }
        }

        private void SetIsDefault(IEnumerable<IProperty> collectionValue, bool isDefault)
        {
            foreach (var property in collectionValue)
            {
                property.IsDefault = isDefault;
                this.SetPropertyDefault(isDefault, property);
            }
        }

        /// <summary>
        /// Marks the property non-default along with every nested property, inside list items and
        /// nested collections alike.
        /// </summary>
        private void SetIsDefaultValue(IProperty property)
        {
            property.IsDefault = false;
            if (property.Value as IListProperty is IListProperty list)
            {
                foreach (var collectionValue in list)
                {
                    this.SetIsDefault(collectionValue, false);
                }
            }
            else if (property.Value as IEnumerable<IProperty> is IEnumerable<IProperty> col)
            {
                this.SetIsDefault(col, false);
            }
        }

        /// <summary>
        /// Recurses only into values that are property collections. List values are not descended
        /// here.
        /// </summary>
        private void SetPropertyDefault(bool isDefault, IProperty property)
        {
            if (property.Value as IEnumerable<IProperty> is IEnumerable<IProperty> col)
            {
                this.SetIsDefault(col, isDefault);
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notifications are raised. Each key,
        /// when present, must hold a boolean, because the cast throws otherwise.
        /// </summary>
        private void SetSystemProperties(IDictionary<string, object> data)
        {
            if (data.ContainsKey("IsMovable"))
            {
                this.isMovable = (bool)data["IsMovable"];
            }

            if (data.ContainsKey("IsRemovable"))
            {
                this.isRemovable = (bool)data["IsRemovable"];
            }

            if (data.ContainsKey("IsSystem"))
            {
                this.isSystem = (bool)data["IsSystem"];
            }
        }

        /// <summary>
        /// The Sort entries are indices into the current list, and the list is rebuilt in that
        /// order, e.g. [a, b, c] with sort ["2", "0"] gives [c, a]. Entries that are not integers
        /// or are out of range are dropped. A repeated index repeats its item.
        /// </summary>
        private void SortListData(IList<object> dst, IList<object> src, IList<object> srcSort)
        {
            var cache = new List<object>();
            foreach (var sortValue in srcSort)
            {
                if (int.TryParse(sortValue.ToString(), out var index))
                {
                    if (index < dst.Count)
                    {
                        cache.Add(dst[index]);
                    }
                }
            }

            dst.Clear();
            cache.ForEach(x =>
            {
                dst.Add(x);
            });
        }

        /// <summary>
        /// Pairs a script definition table with the property it describes for the parallel walk in
        /// InitializeValidationAsync.
        /// </summary>
        internal class LocalContainer
        {
            public IScriptTable Item1;
            public IProperty Item2;
        }
    }
}
