/*
 * Models a layout container: a graphic object that holds child property objects, builds its
 * behaviour from Lua script files, and keeps its children consistent with its own rules. The data
 * constructor restores properties and then creates children through a factory shared by all
 * instances. Each child is routed through Add or Insert, which reconciles its Location with this
 * container's LocationDefinition and hooks a name check that rejects names already used in the
 * enclosing screen. Collection-change handlers publish added and deleted events, update folder
 * references and screen-content validation, and validate or clear the errors of the whole child
 * subtree. Script-driven validation setup runs once per theme and type pair, tracked in a static
 * dictionary.
 */
using System;
using StringConstants = Bellero.DomainLayer.Constants.StringConstants;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.Logging;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.ScriptServices.Interfaces;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using System.Globalization;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;


namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    internal sealed class Container : AbstractGraphicObjectModel, IContainerValidate
    {
        #region Data Members

        /// <summary>
        /// Shared by all containers and overwritten by each data constructor. InitChildren reads it
        /// right after its own constructor assigns it, so children are built by the most recently
        /// supplied factory.
        /// </summary>
        private static IGraphicObjectModelFactory modelFactory;
        /// <summary>
        /// Maps a theme to the container types whose validation setup has already run under it, so
        /// InitializeValidation does its script work once per theme and type pair across every
        /// instance. Nothing here removes entries.
        /// </summary>
        private static IDictionary<string, IList<string>> _registeredObjectName = new Dictionary<string, IList<string>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds an empty container of the given type with no children; it leaves the shared
        /// factory untouched. Type and BaseType start equal, and only Type changes later through
        /// TypeTransform.
        /// </summary>
        public Container(
            string type,
            IScriptAccessService _scriptAccessService,
            IPropertyFactory _propFactory,
            IEventPublisher publisher,
            IThemeManager themeManager,
            IDefaultPropertyStore defaultPropertyStore
           )
            : base(_propFactory, _scriptAccessService, publisher, themeManager, type, new[] { GraphicObjectsDirectoryNames.Layout }, defaultPropertyStore)
        {
            this.Type = type;
            this.BaseType = type;
            // These handlers forward property edits and child add/remove to data-changed
            // notifications; Dispose detaches both.
            this.Properties.PropertyChanged += OnPropertiesPropertyChanged;
            this.PropertyObjects.CollectionChanged += OnPropertyObjectsCollectionChanged;
        }

        /// <summary>
        /// The indexer on data["Type"] throws KeyNotFoundException when the key is absent, and a
        /// non-string value yields a null type.
        /// </summary>
        public Container(
            IDictionary<string, object> data,
            IScriptAccessService _scriptAccessService,
            IGraphicObjectModelFactory _modelFactory,
            IPropertyFactory _propFactory,
            IEventPublisher publisher,
            IThemeManager themeManager,
            IDefaultPropertyStore defaultPropertyStore
            )
            : base(data, _propFactory, _scriptAccessService, publisher, themeManager, data["Type"] as string, new[] { GraphicObjectsDirectoryNames.Layout }, defaultPropertyStore)
        {
            modelFactory = _modelFactory;

            // Properties are read before children are created because Add, via AddDefaultLocation,
            // reads this container's location definition for each child.
            FromDictionary(data);
            InitChildren(data);

            // The handlers are attached after InitChildren, so children loaded from data do not
            // pass through OnPropertyObjectsCollectionChanged: no added events, folder reference
            // updates or subtree validation for them.
            this.Properties.PropertyChanged += OnPropertiesPropertyChanged;
            this.PropertyObjects.CollectionChanged += OnPropertyObjectsCollectionChanged;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Cached script table behind Script; null means it must be rebuilt on the next read.
        /// </summary>
        private dynamic script;

        #endregion

        #region Public Properties

        public IFolderReferenceManager FolderReferenceManager
        {
            get
            {
                // Resolved from the service locator on every read rather than stored.
                return DomainServiceLocator.Default.Resolve<IFolderReferenceManager>();
            }
        }

        /// <summary>
        /// Built once and cached. Setting the field to null, as TypeTransform and theme changes do,
        /// forces a rebuild on the next read. The order matters: the script files are loaded first,
        /// then the view and global parts, then the bellero script is merged over the result.
        /// </summary>
        public override dynamic Script
        {
            get
            {
                if (script == null)
                {
                    script = NeoLuaHelper.CreateTable();
                    SetScript("PropertyDefinition", this.Type, script, this.DirectoryName);
                    SetScript("PropertyValues", this.Type, script, this.DirectoryName);
                    SetScript("LocationDefinition", this.Type, script, this.DirectoryName);
                    SetScript("LocationValues", this.Type, script, this.DirectoryName);
                    SetScript("Settings", this.Type, script, this.DirectoryName);
                    SetViewScript(this.Type, script, this.DirectoryName);
                    SetGlobalScript(script);
                    var belleRoScript = this.BelleroScript;
                    if (belleRoScript != null)
                    {
                        script.Merge(belleRoScript);
                        // Settings gets a merge of its own, and only when both tables carry it.
                        if (script.ContainsKey("Settings") && belleRoScript.ContainsKey("Settings"))
                        {
                            script["Settings"].Merge(belleRoScript["Settings"]);
                        }
                    }
                }

                return script;
            }
        }

        public override string Theme
        {
            get { return this.theme; }
            set
            {
                // The children and property state are touched only when the value actually
                // changes.
                if (this.SetProperty(ref this.theme, value, StringConstants.Theme))
                {
                    // Only direct children are set here; deeper levels are reached when a child's
                    // own Theme setter passes the value on.
                    foreach (IPropertyObject pO in this.PropertyObjects)
                    {
                        pO.Theme = this.theme;
                    }

                    // Private property state is dropped before metadata is reapplied and
                    // properties are reset, so the reset sees the new theme's metadata.
                    this.PrivateProperties.Clear();
                    this.UpdatePropertyFromMetaData();
                    this.ResetAllProperties();
                }
            }
        }

        protected override string DirectoryName
        {
            get
            {
                // The folder is rebuilt on each read as CommonScriptsRootPath combined with
                // LayoutObjects.
                var env = DomainServiceLocator.Default.Resolve<IApplicationEnvService>();
                return Path.Combine(env.CommonScriptsRootPath, "LayoutObjects");
            }
        }

        #endregion

        #region Public Methods

        public override void Add(IPropertyObject model)
        {
            // A null model is ignored without error.
            if (model == null)
            {
                return;
            }

            // The location is reconciled and Parent set before the collection add, so the
            // CollectionChanged handler already sees the final location and parent. If
            // PropertyObjects is null, the model is still changed and subscribed but not stored.
            this.AddDefaultLocation(model);
            model.Parent = this;
            SubscribeToNameCancelEvent(model);
            PropertyObjects?.Add(model);
        }

        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            // Returns an empty list when CanValidateModel is false; otherwise the result gathers
            // the stored errors for every checked name.
            var result = new List<IFeedbackItem>();
            if (CanValidateModel())
            {
                foreach (var target in ValidateTargets)
                {
                    if (target is IProperty property)
                    {
                        // Each target is validated with all of its children unless its name may be
                        // skipped.
                        if (!CanSkipValidation(property?.Name))
                            Validate(result, property);
                    }
                }

                // Four fixed names are validated as well, whether or not they appear among the
                // targets.
                Validate(result, StringConstants.PropertyObjects);
                Validate(result, StringConstants.WebBrowser);
                Validate(result, StringConstants.PictureDisplay);
                Validate(result, StringConstants.FileManager);
            }
            return result;
        }

        public override void InitializeValidation()
        {
            // Theme is used as a dictionary key, so it must not be null here or Dictionary throws
            // ArgumentNullException.
            if (!_registeredObjectName.ContainsKey(this.Theme))
            {
                _registeredObjectName.Add(this.Theme, new List<string>());
            }

            var properties = _registeredObjectName[this.Theme];
                     
            if (properties.Contains(this.Type))
            {
                return;
            }

            // The pair is recorded before any script runs, so if a script call below throws, this
            // theme and type are not tried again.
            properties.Add(this.Type);

            // validations
            if (this.Script.ContainsKey("GlobalPropertyDefinition"))
            {
                var globaldefinition = this.Script["GlobalPropertyDefinition"] as IScriptTable;
                // Wait blocks the calling thread until the async setup finishes; a failure
                // surfaces as an AggregateException.
                Task.Run(() => this.InitializeValidationAsync(globaldefinition, this.Properties)).Wait();
            }

            if (this.Script.ContainsKey("PropertyDefinition"))
            {
                // PropertyDefinition and BelleroValidationDefinition are called as script
                // functions, while GlobalPropertyDefinition is read as a table.
                var definition = this.Script.Invoke("PropertyDefinition") as IScriptTable;
                Task.Run(() => this.InitializeValidationAsync(definition, this.Properties)).Wait();
            }

            if (this.Script.ContainsKey("BelleroValidationDefinition"))
            {
                var belleroValidationDefinition = this.Script.Invoke("BelleroValidationDefinition") as IScriptTable;
                Task.Run(() => this.InitializeValidationAsync(belleroValidationDefinition, this.Properties)).Wait();
            }
        }

        /// <summary>
        /// Unlike Add, the name check is hooked only when the collection exists.
        /// </summary>
        public override void Insert(int index, IPropertyObject model)
        {
            if (model == null)
            {
                return;
            }

            this.AddDefaultLocation(model);
            model.Parent = this;

            // A null collection leaves the model with its location adjusted and this container as
            // its parent, but not inserted.
            if (PropertyObjects != null)
            {
                SubscribeToNameCancelEvent(model);
                PropertyObjects.Insert(index, model);
            }
        }

        public void TypeTransform(string newType)
        {
            // BaseType keeps the type the container was created with.
            var oldType = Type;
            Type = newType;
            // Clearing the cache makes the Script reads below rebuild from the new type's files.
            script = null;
            // Subscribers receive the old type; this container already reports the new one.
            eventPublisher.Publish(new PropertyObjectTypeChanged(new PropertyObjectTypeChangedArgs(this, oldType)));
            if (this.Script.ContainsKey("UpdateRelativeProperties"))
            {
                this.Script.Invoke("UpdateRelativeProperties", this.Properties);
            }

            // Design-time categories are refreshed last, after UpdateRelativeProperties has
            // adjusted the properties.
            designTimeMetadata?.Update(
                    new ScriptAccessInformation(this.Script, "CategoryDefinition"),
                    this.Properties,
                    Identifier);
        }

        /// <summary>
        /// Validates every property except Name and ignored ones, without waiting for the screen to
        /// be loaded.
        /// </summary>
        public void ValidateAllProperties()
        {
            this.ValidatePropertiesList(this.Properties);
        }

        public override void ValidateProperties()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The disposing flag does not change what is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.Properties != null)
            {
                // Handlers are removed first so the Clear below raises no data-changed or deletion
                // work for a container being torn down.
                this.Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            }

            this.PropertyObjects.CollectionChanged -= OnPropertyObjectsCollectionChanged;

            // Each child is disposed before the list is emptied.
            foreach (IPropertyObject item in this.PropertyObjects)
            {
                item.Dispose();
            }

            this.PropertyObjects.Clear();

            base.Dispose(disposing);
        }

        protected override void HandleThemeChanged(ThemeChangedEvent obj)
        {
            // The cache is dropped before the base handler runs so any script read it makes is
            // rebuilt for the new theme.
            script = null;
            base.HandleThemeChanged(obj);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // When the container sits inside a screen, a screen-level event with the screen Id,
            // Identifier and property name goes out before the base notification.
            var screen = this.RootScreen();

            if (screen != null)
            {
                DomainServiceLocator.Default.Resolve<IEventPublisher>()?
                .Publish<ScreenServiceDataChangedArgs>(new ScreenServiceDataChangedArgs(screen.Id, screen.Identifier, propertyName));
            }

            base.RaiseDataChanged(propertyName);
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // Passing true skips validation until the root screen reports it is loaded.
            return ValidateByPropertyName(propertyName, true);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies up to four entries from the type's view script into the table, each only when
        /// present. The view entry is looked up under its lower-case key but stored as View. A
        /// missing file path leaves the table unchanged.
        /// </summary>
        private static void SetViewScript(string type, IScriptTable table, params string[] dirs)
        {
            var path = CommonHelper.GetScriptPath($"{FileTypes.ViewFileType}.lua", type, dirs);

            if (path == null)
            {
                return;
            }

            var view = scriptAccessService.Get(path, false);

            if (view != null)
            {
                if (view.ContainsKey(ScriptNames.ArrangeObject))
                {
                    table.SetMemberValue(ScriptNames.ArrangeObject, view[ScriptNames.ArrangeObject].ToValue());
                }

                if (view.ContainsKey(ScriptNames.Arrange))
                {
                    table.SetMemberValue(ScriptNames.Arrange, view[ScriptNames.Arrange].ToValue());
                }

                if (view.ContainsKey("View".ToLower(CultureInfo.InvariantCulture)))
                {
                    table.SetMemberValue("View", view["View".ToLower(CultureInfo.InvariantCulture)].ToValue());
                }

                if (view.ContainsKey(ScriptNames.PostPaint))
                {
                    table.SetMemberValue(ScriptNames.PostPaint, view[ScriptNames.PostPaint].ToValue());
                }
            }
        }

        /// <summary>
        /// Makes the child's Location hold exactly the fields named by this container's
        /// LocationDefinition. For example, with definition {Row, Column, RowSpan} and value {Row,
        /// Column, Width}, the value is rebuilt as Row and Column cloned from the value plus
        /// RowSpan cloned from the definition, and Width is dropped. With definition {Row, Column}
        /// and value {Row, Column, Width}, only Width is removed.
        /// </summary>
        private void AddDefaultLocation(IPropertyObject model)
        {
            //Get LocationDefinition from lua
            IList<IProperty> locationDefinition = this.GetPropertiesFromDefinition("LocationDefinition", "LocationValues") ?? new List<IProperty>();

            //Get Location property from screen template
            var concreteProperties = model.Properties as IPropertyCollectionConcrete;
            // When the properties are not a concrete collection, First throws
            // InvalidOperationException if the model has no Location property.
            var locationProperty = concreteProperties != null
                ? concreteProperties.GetUpdatedProperty(StringConstants.Location)
                : model.Properties.First(x => x.Name == StringConstants.Location);

            //Create Location property with LocationDefinition properties
            if (model.Properties[StringConstants.Location] == null)
            {
                locationProperty.Value = propFactory.GetStructProperty(StringConstants.Location, locationDefinition).Value;
            }
            else
            {
                //Get current model value
                var locationValue = model.Properties[StringConstants.Location] as IPropertyCollectionCore;
                // A value that is not a property collection is left as it is.
                if (locationValue == null)
                {
                    return;
                }

                //Get names from LocationDefinition
                var locationDefinitionNames = locationDefinition.Select(x => x.Name).ToArray();

                //Get names from Location value
                var locationValueNames = locationValue.Select(x => x.Name).ToArray();

                //Unmatched names comparison
                if (!locationDefinitionNames.Union(locationValueNames).Except(
                   locationDefinitionNames.Intersect(locationValueNames)).Any())
                {
                    return;
                }

                //Overwrite if location definition in lua has more properties than current location.
                if (locationDefinitionNames.Except(locationValueNames).Any())
                {
                    var overwritedLocation = locationDefinition.Select(x => locationValue.FirstOrDefault(y => x.Name == y.Name)?.Clone() ?? x.Clone()).ToList();
                    // The old value is disposed once its entries are cloned, since the rebuilt
                    // struct replaces it.
                    locationValue.Dispose();

                    //If locationDefinition has more properties than location, it is overwritten.
                    locationProperty.Value = propFactory.GetStructProperty(StringConstants.Location, overwritedLocation).Value;
                }
                else
                {
                    // Reached only when the value has every definition field, so extra fields are
                    // removed in place and each is disposed.
                    if (locationValueNames.Except(locationDefinitionNames).Any())
                    {
                        //If location has more properties than locationDefinition, those properties are removed.
                        locationValueNames.Except(locationDefinitionNames).ForEach(name =>
                        {
                            var property = locationValue.FirstOrDefault(x => x.Name == name);
                            if (property != null)
                            {
                                locationValue.Remove(property);
                                (property as IDisposable)?.Dispose();
                            }
                        });
                    }
                }
            }
        }

        private void AddPropertyObjectValidationForScreenContent(IPropertyObject propertyObject)
        {
            if (propertyObject != null)
            {
                // Only web browser, picture display and file manager objects are reported, and
                // only when the container belongs to a root screen.
                if (propertyObject.Type == StringConstants.WebBrowser || propertyObject.Type == StringConstants.PictureDisplay ||
                    propertyObject.Type == StringConstants.FileManager)
                {
                    if (this.RootScreen != null)
                    {
                        ScreenGeneratorHelper.Instance.PropertyObjectAddForScreenContent(this.RootScreen.Id,
                            this.RootScreen.Type, propertyObject.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the object's parent, not the object itself, and climbs until the first
        /// IScreen ancestor; it returns null when the chain ends without one.
        /// </summary>
        private IScreen GetScreen(IPropertyObject obj)
        {
            if (obj != null)
            {
                if (obj.Parent is IScreen parent)
                {
                    return parent;
                }
                return GetScreen(obj.Parent);
            }

            return null;
        }

        private void InitChildren(IDictionary<string, object> data)
        {
            // Data without a children list, or with one that is not an enumerable of objects, adds
            // no children.
            if (!data.ContainsKey(FileTypes.ChildrenFileType))
            {
                return;
            }

            if (!(data[FileTypes.ChildrenFileType] is IEnumerable<object> children))
            {
                return;
            }

            var models = children.Select(x =>
            {
                // An entry that is a dictionary with a Type key becomes that dictionary and type.
                // A dictionary without Type keeps its data with an empty type, and a
                // non-dictionary entry becomes an empty dictionary with an empty type.
                if ((x as IDictionary<string, object>)?.TryGetValue(StringConstants.Type, out object value) == true)
                {
                    return new { Data = x as IDictionary<string, object>, Type = value.ToString() };
                }

                return new { Data = x as IDictionary<string, object> ?? new Dictionary<string, object>(), Type = string.Empty };
            });

            foreach (var model in models)
            {
                // Children inherit PanelId and ScreenDesignItemType from this data unless they
                // carry their own; the child's dictionary in the input is modified in place.
                if (data.TryGetValue(StringConstants.PanelId, out object value) && !model.Data.ContainsKey(StringConstants.PanelId))
                {
                    model.Data.Add(StringConstants.PanelId, value);
                }

                if (data.TryGetValue(StringConstants.ScreenDesignItemType, out object sType) && !model.Data.ContainsKey(StringConstants.ScreenDesignItemType))
                {
                    model.Data.Add(StringConstants.ScreenDesignItemType, sType);
                }

                var item = modelFactory.CreateModelFromData(model.Type, model.Data);
                // Going through Add gives each child the same location reconciliation and name
                // check as later additions.
                this.Add(item);
            }
        }

        private void NameCancelledEvent(object sender, PropertyChangedCancelEventArgs e)
        {
            // Reacts only to changes of the Name property.
            if (e?.Name != StringConstants.Name)
            {
                return;
            }

            var screen = GetScreen(sender as IPropertyObject);
            if (screen == null)
            {
                return;
            }

            // The change is cancelled when any object in the screen, the screen included, already
            // has the proposed name, compared with current-culture, case-sensitive rules.
            string name = e.Value.ToString();
            e.Cancel = (screen.DescendantsAndSelf().FirstOrDefault(o => o.Name.Equals(name, StringComparison.CurrentCulture))) != null;
        }

        private void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var eventArgs = e as PropertyChangedWithNameEventArgs;
            // The named-args subtype carries the real property name, which is preferred over
            // PropertyName.
            var propertyName = eventArgs == null ? e.PropertyName : eventArgs.ActualPropertyName;
            this.RaiseDataChanged(propertyName);
        }

        private void OnPropertyObjectsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove do work of their own; other actions such as Replace or Reset
            // only reach the data-changed call at the end.
            var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var newItems = e.NewItems.OfType<IPropertyObject>();
                foreach (var item in newItems)
                {
                    if (FolderReferenceManager.CanUpdateFolderReference)
                    {
                        UpdateFolderReferences(item, isAddObject: true);
                    }
                    this.AddPropertyObjectValidationForScreenContent(item);

                    eventPublisher?.Publish(new ScreenServiceObjectAddedArgs(item));

                    // Objects added without going through Add or Insert still get this container
                    // as their parent.
                    if (item.Parent == null)
                    {
                        item.Parent = this;
                    }

                    // Each descendant is registered for screen content and has its Name and then
                    // its whole property collection validated.
                    foreach (var propertyObject in item.Descendants())
                    {
                        this.AddPropertyObjectValidationForScreenContent(propertyObject);

                        if (propertyObject is IModelValidate propObjValidateListener)
                        {
                            propObjValidateListener.Validate(StringConstants.Name);
                            propObjValidateListener.ValidatePropertiesCollection(propertyObject.Properties);
                        }
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();
                var oldItems = e.OldItems.OfType<IPropertyObject>();
                foreach (var item in oldItems)
                {
                    if (FolderReferenceManager.CanUpdateFolderReference)
                    {
                        UpdateFolderReferences(item, isAddObject: false);
                    }
                    this.RemovePropertyObjectValidationForScreenContent(item);
                    // The resource update runs while the item still points to this container; its
                    // parent is cleared after.
                    resourceService?.UpdateResource(item);
                    item.Parent = null;
                    foreach (var propertyObject in item.Descendants())
                    {
                        this.RemovePropertyObjectValidationForScreenContent(propertyObject);
                        if (propertyObject is IModelValidate propObjValidateListener)
                        {
                            // Removed descendants drop all their errors so stale feedback does not
                            // remain.
                            propObjValidateListener.ClearAllErrors();
                        }
                    }

                    // The deleted event carries the screen of this container, since the removed
                    // item has just been detached.
                    var screen = this.RootScreen();
                    if (screen != null && eventPublisher != null)
                    {
                        eventPublisher.Publish(new ScreenServiceObjectDeletedArgs(screen.Id, item.Name, screen.Type, item));
                    }
                }
            }

            this.RaiseDataChanged(StringConstants.PropertyObjects);
        }

        /// <summary>
        /// Mirrors the add method for the same three types, undoing their screen content
        /// registration.
        /// </summary>
        private void RemovePropertyObjectValidationForScreenContent(IPropertyObject propertyObject)
        {
            if (propertyObject != null)
            {
                if (propertyObject.Type == StringConstants.WebBrowser || propertyObject.Type == StringConstants.PictureDisplay ||
                    propertyObject.Type == StringConstants.FileManager)
                {
                    if (this.RootScreen != null)
                    {
                        ScreenGeneratorHelper.Instance.PropertyObjectRemoveForScreenContent(this.RootScreen.Id,
                            this.RootScreen.Type, propertyObject.Type);
                    }
                }
            }
        }

        private void SubscribeToNameCancelEvent(IPropertyObject propertyObject)
        {
            if (propertyObject is IPropertyCancelEvents cancelEventTarget)
            {
                // Removing before adding keeps a single handler when the same object is added or
                // inserted more than once. The weak event manager does not let the child keep this
                // container alive through the handler.
                WeakEventManager<IPropertyCancelEvents, PropertyChangedCancelEventArgs>.RemoveHandler(cancelEventTarget, StringConstants.NameChangedCancelEvent, NameCancelledEvent);
                WeakEventManager<IPropertyCancelEvents, PropertyChangedCancelEventArgs>.AddHandler(cancelEventTarget, StringConstants.NameChangedCancelEvent, NameCancelledEvent);
            }
        }

        private void UpdateFolderReferenceForPictureDisplay(IPropertyObject graphicObject, bool isAddObject)
        {
            string oldValue = null;
            string newValue = null;
            var targetDataFolderProperty = graphicObject.Properties.FirstOrDefault(prop => prop.Name == StringConstants.DataFolderInPC);
            // Only one side is filled: adding reports (null, folder), removing reports (folder,
            // null). A missing DataFolderInPC property or a non-string value passes null.
            if (isAddObject)
            {
                newValue = (targetDataFolderProperty?.Value as StringValue)?.Value;
            }
            else
            {
                oldValue = (targetDataFolderProperty?.Value as StringValue)?.Value;
            }
            FolderReferenceManager.UpdateFolderReference(oldValue, newValue);
        }

        private void UpdateFolderReferences(IPropertyObject graphicObject, bool isAddObject)
        {
            // The constant pattern compares the type string by value, just like ==.
            if (graphicObject.Type is StringConstants.PictureDisplay)
            {
                UpdateFolderReferenceForPictureDisplay(graphicObject, isAddObject);
            }

            if (graphicObject.Type is StringConstants.GroupObjectType)
            {
                // Only the group's direct children are checked; picture displays in nested groups
                // are not reached here.
                foreach (var childObject in graphicObject.PropertyObjects)
                {
                    if (childObject.Type == StringConstants.PictureDisplay)
                    {
                        UpdateFolderReferenceForPictureDisplay(childObject, isAddObject);
                    }
                }
            }
        }

        private void Validate(List<IFeedbackItem> list, string propertyName)
        {
            // A null result is stored as an empty list, and then whatever errors are stored under
            // that name are appended to the caller's list.
            var result = this.ValidateProperty(propertyName);
            this.UpdateValidationResults(propertyName, result ?? new List<IFeedbackItem>(), true);

            List<IFeedbackItem> items = new List<IFeedbackItem>();
            if (this.errors.TryGetValue(propertyName, out items))
            {
                list.AddRange(items);
            }
        }

        private void Validate(List<IFeedbackItem> list, IProperty property)
        {
            // Uses the full name, so child properties are stored under their path, and recurses
            // through every level of children.
            this.Validate(list, property.GetFullName());

            if (property.Children != null && property.Children.Any())
            {
                foreach (var child in property.Children)
                {
                    this.Validate(list, child);
                }
            }
        }

        private IEnumerable<IFeedbackItem> ValidateByPropertyName(string propertyName, bool canCheckLoad)
        {
            var result = new List<IFeedbackItem>();

            // System objects always return an empty list.
            if (!IsSystem)
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }

                // The dotted full name is split into a path to find nested properties.
                var property = this.Properties?.GetProperty(propertyName.Split('.'));
                // When canCheckLoad is true, a root screen that is not an IScreenModel counts as
                // not loaded, so nothing is validated.
                var isScreenLoaded = canCheckLoad ? (this.RootScreen as IScreenModel)?.IsLoaded ?? false : true;

                // A missing property or root screen also yields an empty result.
                if (property != null && this.RootScreen != null && isScreenLoaded)
                {
                    var parameterDictionary = this.InitializeParameterProperty(property);
                    this.UpdatePropertyErrors(this, result, property, parameterDictionary);
                }
            }

            return result;
        }

        private void ValidatePropertiesList(IEnumerable<IProperty> collection)
        {
            if (collection != null)
            {
                foreach (var property in collection)
                {
                    // Name and ignored properties are skipped along with their children, since the
                    // recursion sits inside this check.
                    if (property != null && property.Name != StringConstants.Name && !GetIgnoredProperties().Contains(property.Name))
                    {
                        var propertyFullName = property.GetFullName();
                        // Passing false validates even before the screen is loaded.
                        var result = this.ValidateByPropertyName(propertyFullName, false);
                        this.UpdateValidationResults(propertyFullName, result ?? new List<IFeedbackItem>(), true);

                        if (property.Children != null && property.Children.Any())
                        {
                            this.ValidatePropertiesList(property.Children);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
