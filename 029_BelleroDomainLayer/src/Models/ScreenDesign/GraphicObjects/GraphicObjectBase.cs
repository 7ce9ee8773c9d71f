/*
 * Provides the base model for a screen-design graphic object. It assembles a script table on first
 * access from the object's type scripts and the bellero defaults, and theme changes discard that
 * table so the next access rebuilds it. Validation setup reads property definitions from the table
 * once per theme and type, tracked in a static map that all instances share, and then attaches
 * validation functions to the matching properties. Changes in the property collection are
 * republished as data-changed events, and dependent properties come from global script functions
 * named after the script type.
 */
using System;
using Bellero.SharedInterfaces.Extensions;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.ScriptServices;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Task = System.Threading.Tasks.Task;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    internal abstract class GraphicObjectBase : AbstractGraphicObjectModel
    {
        /// <summary>
        /// Cached script table; null means the next read of Script rebuilds it, which the Theme
        /// setter and HandleThemeChanged rely on by clearing it.
        /// </summary>
        private dynamic script = null;
        private IScriptAccessService scriptService;

        /// <summary>
        /// Static map from theme to the Types whose validation is already set up, shared by every
        /// instance of every subclass.
        /// </summary>
        private static IDictionary<string, IList<string>> _registeredObjectName = new Dictionary<string, IList<string>>();

        public GraphicObjectBase(string type,
            IPropertyFactory _propFactory,
            IScriptAccessService _scriptAccessService,
            IEventPublisher publisher,
            IThemeManager themeManager,
            string[] belleroScriptFolder,
            IDefaultPropertyStore defaultPropertyStore)
            : base(_propFactory, _scriptAccessService, publisher, themeManager, type, belleroScriptFolder, defaultPropertyStore)
        {
            // Only this constructor sets Type and BaseType here; the data constructor hands
            // data["Type"] to the base instead.
            Type = type;
            BaseType = type;
            // Every change in the property collection becomes a data-changed event through this
            // handler, and Dispose removes it again.
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
            this.scriptService = _scriptAccessService;
        }

        /// <summary>
        /// data must contain a "Type" key, or the indexer throws before the base constructor runs;
        /// a non-string value reaches the base as null.
        /// </summary>
        public GraphicObjectBase(IDictionary<string, object> data,
            IPropertyFactory _propFactory,
            IScriptAccessService _scriptAccessService,
            IEventPublisher publisher,
            IThemeManager themeManager,
            string[] belleroScriptFolder,
            IDefaultPropertyStore defaultPropertyStore)
            : base(data, _propFactory, _scriptAccessService, publisher, themeManager, data["Type"] as string, belleroScriptFolder, defaultPropertyStore)
        {
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
            this.scriptService = _scriptAccessService;
        }

        public override dynamic Script
        {
            get
            {
                // The table is built lazily, so the first read after a theme change triggers a
                // full reload.
                if (script == null)
                {
                    CreateScript();
                }
                return script;
            }
        }

        public override string Theme
        {
            get => theme ?? DefaultTheme;
            set
            {
                // The steps below run only when SetProperty reports a change. The script is
                // cleared first so that the Script read for the CategoryDefinition metadata loads
                // the scripts for the new theme; the properties are reset afterwards.
                if (SetProperty(ref theme, value, nameof(Theme)))
                {
                    script = null;
                    UpdatePropertiesDefaults();
                    designTimeMetadata.Update(new ScriptAccessInformation(Script, "CategoryDefinition"), Properties, this.ScriptType);
                    ResetAllProperties();
                }
            }
        }

        protected override IScriptTable BelleroScript
        {
            get
            {
                // The path is resolved again on every read; with no path the property returns
                // null, which CreateScript checks.
                var path = Bellero.DomainLayer.Helpers.ScriptFilePathHelper.GetBelleroScriptFilePath(this.ScriptType, this.BelleroScriptFolder);
                if (path == null)
                {
                    return null;
                }
                return scriptAccessService.Get(path, false);
            }
        }

        /// <summary>
        /// Subclasses may override this so that several types load one shared script while keeping
        /// their own Type.
        /// </summary>
        protected virtual string ScriptType => Type;

        protected override void HandleThemeChanged(ThemeChangedEvent obj)
        {
            // Cleared before the base handler runs, so anything it reads through Script sees a
            // rebuilt table.
            script = null;
            base.HandleThemeChanged(obj);
        }

        private void CreateScript()
        {
            // Definitions load from the default directory only, View and BTViewModel from both the
            // object's directory and the default one, and values and Settings from the object's
            // directory only.
            script = NeoLuaHelper.CreateTable();
            SetScript("PropertyDefinition", ScriptType, script, this.DefaultDirectoryName);
            SetScript("PrivatePropertyDefinition", ScriptType, script, this.DefaultDirectoryName);
            SetScript("View", ScriptType, script, this.DirectoryName, this.DefaultDirectoryName);
            (script as IScriptTable)?.SetMemberValue("BTViewModel", null);
            SetScript("BTViewModel", ScriptType, script, this.DirectoryName, this.DefaultDirectoryName);
            SetScript("PropertyValues", ScriptType, script, this.DirectoryName);
            SetScript("PrivatePropertyValues", ScriptType, script, this.DirectoryName);
            SetScript("Settings", ScriptType, script, this.DirectoryName);
            SetGlobalScript(script);

            // The bellero script is merged only when one is found; without it the table holds just
            // the scripts loaded above.
            IScriptTable tScript = this.BelleroScript;
            // Merges the bellero defaults into the loaded scripts. Settings is merged again on
            // its own so nested settings from both sources are combined rather than one table
            // replacing the other.
            if (tScript != null && script != null)
            {
                ((IScriptTable)script).Merge(tScript);
                if (script.ContainsKey("Settings") && tScript.ContainsKey("Settings"))
                {
                    script["Settings"].Merge(tScript["Settings"]);
                }
            }
        }

        public override void InitializeSimulationValidationProperties()
        {
            // With no Validator this does nothing.
            Validator?.InitializeSimulationValidationProperties(this.Type, this.Script);
        }

        public override void InitializeValidation()
        {
            // The first call for a theme creates its empty list.
            if (!_registeredObjectName.ContainsKey(this.Theme))
                _registeredObjectName.Add(this.Theme, new List<string>());

            var registeredObjectNames = _registeredObjectName[this.Theme];
            // Validators are kept by Type (the Identifier), so one registration per Type serves
            // every instance of it; types that share a script, such as cliparts, each register.
            // Marks the type as registered before the definitions are read. If setup below throws,
            // later calls for this theme and type still skip it.
            if (registeredObjectNames.Contains(this.Type))
                return;
            registeredObjectNames.Add(this.Type);

            // The global definition is read as a table member, while PropertyDefinition and
            // BelleroPropertyDefinition below are invoked as script functions.
            if (Script.ContainsKey("GlobalPropertyDefinition"))
            {
                var globaldefinition = Script["GlobalPropertyDefinition"] as IScriptTable;
                // Each definition is processed on a pool thread, and the call blocks until it
                // finishes. The definitions are applied one after another in this order: global,
                // then type, then bellero.
                Task.Run(() => InitializeValidationAsync(globaldefinition, Properties)).Wait();
            }

            if (Script.ContainsKey("PropertyDefinition"))
            {
                var definition = Script.Invoke("PropertyDefinition") as IScriptTable;
                Task.Run(() => InitializeValidationAsync(definition, Properties)).Wait();
            }

            if (Script.ContainsKey("BelleroPropertyDefinition"))
            {
                var belleroPropertyDefinition = Script.Invoke("BelleroPropertyDefinition") as IScriptTable;
                Task.Run(() => InitializeValidationAsync(belleroPropertyDefinition, Properties)).Wait();
            }

            // Runs after all definitions are applied, so validators are added to the properties as
            // they stand then.
            UpdateValidationFunctions(Properties);

        }

        public override void ValidateProperties()
        {
            ValidatePropertiesCollection(this.Properties);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handler added in the constructors before base disposal.
            if (Properties != null)
            {
                Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            }
            base.Dispose(disposing);
        }

        protected override List<string> GetDependentProperties(string propertyName)
        {
            var global = this.scriptService?.GetGlobal(String.Empty);
            // A dotted name is split into a path, for example "Border.Color" becomes ["Border",
            // "Color"].
            IProperty p = this.Properties?.GetProperty(propertyName.Split('.'));
            // Dashes are dropped to form the function names, for example ScriptType "Push-Button"
            // gives "PushButtonGetDependentProperties" and
            // "PushButtonGetStructDependentProperties".
            string baseType = ScriptType?.Replace("-", String.Empty);

            string methodName = baseType + "GetDependentProperties";
            string structMethodName = baseType + "GetStructDependentProperties";

            if (global != null)
            {
                // For a property inside a Struct or StructList without a struct function, the
                // plain type function is not tried; the result falls through to the single-name
                // default.
                if (p?.Parent?.Type == "Struct" || p?.Parent?.Type == "StructList")
                {
                    if (global.ContainsKey(structMethodName))
                    {

                        var dependentProperties = global.Invoke(structMethodName, new object[] {
                            propertyName,
                            p?.Parent?.GetFullName(),
                            this }).ToValue<List<string>>();

                        // A null result from the script is replaced by a list holding only the
                        // changed property.
                        if (dependentProperties == null)
                        {
                            dependentProperties = new List<string>();
                            dependentProperties.Add(propertyName);
                        }

                        return dependentProperties;
                    }
                }
                else if (p?.Parent?.Type == "ClickTrigger")
                {
                    // This function name is fixed and does not depend on the script type.
                    string clickTriggerStructMethodName = "ClickTriggerGetStructDependentProperties";
                    if (global.ContainsKey(clickTriggerStructMethodName))
                    {

                        var dependentProperties = global.Invoke(clickTriggerStructMethodName, new object[] {
                            propertyName,
                            p?.Parent?.GetFullName(),
                            this }).ToValue<List<string>>();

                        if (dependentProperties == null)
                        {
                            dependentProperties = new List<string>();
                            dependentProperties.Add(propertyName);
                        }

                        return dependentProperties;
                    }
                }
                else if (global.ContainsKey(methodName))
                {
                    // Top-level properties receive only the property name and this object, without
                    // a parent name.
                    var dependentProperties = global.Invoke(methodName, new object[] {
                        propertyName,
                        this }).ToValue<List<string>>();

                    if (dependentProperties == null)
                    {
                        dependentProperties = new List<string>();
                        dependentProperties.Add(propertyName);
                    }

                    return dependentProperties;
                }
            }

            // The fallback when there is no global table or no matching function: the property
            // depends only on itself.
            return new List<string>() { propertyName };
        }

        protected override IScriptAccessService GetScriptAccess()
        {
            return this.scriptService;
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher is resolved from the service locator on each call, not taken from the
            // constructor argument.
            var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            IScreen screen = this.RootScreen();
            if (screen != null && eventPublisher != null)
            {
                // A screen-scoped event is published only when the object has a root screen; the
                // unscoped event below follows whenever a publisher exists, and then the base is
                // called.
                eventPublisher.Publish(new ScreenServiceDataChangedArgs(screen.Id, screen.Identifier, propertyName));
            }

            if (eventPublisher != null)
            {
                eventPublisher.Publish(new ScreenServiceDataChangedArgs());
            }
            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Empty here, so the Theme setter's call to it changes nothing.
        /// </summary>
        protected void UpdatePropertiesDefaults()
        {
        }

        void OnPropertiesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var args = e as PropertyChangedWithNameEventArgs;
            // The extended event args carry ActualPropertyName, which is preferred over
            // PropertyName.
            string propertyName = args == null ? e.PropertyName : args.ActualPropertyName;
            RaiseDataChanged(propertyName);
        }

        private void UpdateValidationFunctions(IEnumerable<IProperty> properties)
        {
            // Nothing happens for a null or empty collection.
            if (properties != null && properties.Any())
            {
                // Flattens the property tree so that each top-level property is followed by all of
                // its descendants through Children.
                var orderedProperties = properties.SelectMany(x => x.DescendantsAndSelf(y => y.Children));
                foreach (var item in GraphicObjectValidator.GetAllValidationFunctions())
                {
                    // Each validation function, keyed by property name, is added to every property
                    // of that name at any depth, with an empty read-only options dictionary; the
                    // lazy sequence is enumerated again for each function.
                    foreach (var prop in orderedProperties?.Where(prop => prop.Name == item.Key))
                    {
                        Validator.AddValidator(this, prop, item.Value, new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(new Dictionary<string, object>()));
                    }
                }
            }
        }
    }
}
