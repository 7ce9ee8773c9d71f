/*
 * Models a frame component whose property defaults and PropertyDefinition script entry both come
 * from the global "FramePropertyDefinition" set. Both constructors set Type and BaseType, load
 * those defaults and apply metadata, then subscribe to the property collection. Each change
 * notification is passed to RaiseDataChanged, which publishes data-changed events and then calls
 * the base. The Lua script table is built on first read and cached until a theme change clears it,
 * and the subscription is removed on Dispose. A new frame gains an IsSystem property if it lacks
 * one, while a frame loaded from data loses any "Page" property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services;
using Bellero.Infrastructure.Events;
using Bellero.Logging;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    /// <summary>
    /// represents the content display component (frame)
    /// </summary>
    internal sealed class ContentDisplay : AbstractGraphicObjectModel
    {
        #region Constants
        /// <summary>
        /// Global key shared by the property defaults in IntializeContentDisplay and the
        /// PropertyDefinition member of the script table.
        /// </summary>
        private const string PROPERTYDEFINITION_KEY = @"FramePropertyDefinition";

        #endregion
        #region Fields
        /// <summary>
        /// Static, so one registry is shared by every ContentDisplay and handed to
        /// InitializeValidations; SlideContentDisplay keeps its own.
        /// </summary>
        private static IDictionary<string, IList<string>> _registeredObjectName = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Cached script table; null means it is rebuilt on the next Script read.
        /// </summary>
        private dynamic script;

        #endregion
        /// <summary>
        /// initializes a new instance of the ContentDisplay class
        /// </summary>
        /// <param name="type"></param>
        public ContentDisplay(string type, IScriptAccessService scriptAccessService, IPropertyFactory propertyFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(propertyFactory, scriptAccessService, publisher, themeManager, type, new[] { "Layout" }, defaultPropertyStore)
        {
            IntializeContentDisplay(type, propertyFactory);
            if (Properties != null)
            {
                // Adds IsSystem as a false bool only when no property of that name exists, so an
                // existing value is never overwritten or duplicated.
                var frameProperty = Properties.FirstOrDefault(x => x.Name == "IsSystem");
                if (frameProperty == null)
                {
                    var property = new Property("IsSystem") { Type = "BoolProperty" };
                    property.Value = new DomainLayer.Models.ScreenDesign.PropertyValues.BoolValue(false);
                    Properties.Add(property);
                }
                Properties.PropertyChanged += OnPropertiesPropertyChanged;
            }
        }

        public ContentDisplay(IDictionary<string, object> data, string type, IScriptAccessService scriptAccessService, IPropertyFactory propertyFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(data, propertyFactory, scriptAccessService, publisher, themeManager, type, new[] { "Layout" }, defaultPropertyStore)
        {
            IntializeContentDisplay(type, propertyFactory);
            // Saved data is applied after the defaults and metadata, and any "Page" property it
            // brought in is then removed.
            FromDictionary(data);
            InitializeFrameProperty();
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
        }

        /// <summary>
        /// gets the script
        /// </summary>
        public override object Script
        {
            get
            {
                // Returns the cached table; within this class only HandleThemeChanged clears it.
                if (script != null)
                    return script;
                IScriptTable bindingScript = NeoLuaHelper.CreateTable();
                IScriptTable propertydefinition = scriptAccessService.GetGlobal(PROPERTYDEFINITION_KEY);
                bindingScript.SetMemberValue(@"PropertyDefinition", propertydefinition.ToValue());
#pragma warning disable 618
                // Global script values are set before the bellero script is merged, so on a key
                // clash the bellero script's value is the one kept.
                SetGlobalScript(bindingScript);
#pragma warning restore 618
                IScriptTable table = BelleroScript;
                // A component with no bellero script keeps just the global table and
                // PropertyDefinition.
                if (table != null)
                {
                    bindingScript.Merge(table);
                }
                this.script = bindingScript;
                return script;
            }
        }

        public override string Theme
        {
            get
            {
                // An unset theme reads as DefaultTheme, while the field itself stays null until
                // assigned.
                if (this.theme == null)
                    return DefaultTheme;
                return theme;
            }
            set
            {
                // Only a real change, as reported by SetProperty, resets all properties and then
                // reapplies metadata, in that order.
                if (SetProperty(ref this.theme, value, "Theme"))
                {
                    this.ResetAllProperties();
                    this.UpdatePropertyFromMetaData();
                }
            }
        }

        /// <summary>
        /// Initializes validations
        /// </summary>
        public override void InitializeValidation()
        {
            InitializeValidations(_registeredObjectName);
        }

        /// <summary>
        /// Performs a validation on all properties in the component
        /// </summary>
        public override void ValidateProperties()
        {
            ValidatePropertiesCollection(Properties);
        }

        /// <summary>
        /// Disposes resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Unhooks the handler added by both constructors before the base disposes.
            if (Properties != null)
                Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the theme changed event
        /// </summary>
        /// <param name="obj"></param>
        protected override void HandleThemeChanged(ThemeChangedEvent obj)
        {
            // Dropping the cache before the base handler runs makes the next Script read rebuild
            // the table for the new theme.
            this.script = null;
            base.HandleThemeChanged(obj);
        }

        /// <summary>
        /// raise data changed event for this component
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher comes from the service locator, not the one given to the constructor.
            // An edit on a frame inside a screen publishes two events: one carrying the screen's
            // Id, Identifier and the property name, and one with no arguments. With no root screen
            // only the argument-free event goes out, and with no publisher neither does. The base
            // call runs in every case.
            var publisher = DomainServiceLocator.Default.Resolve<Bellero.DomainLayer.Interface.IEventPublisher>();
            var screen = this.RootScreen();
            if (screen != null && publisher != null)
            {
                publisher.Publish(new DomainLayer.Interface.EventHandlers.ScreenServiceDataChangedArgs(screen.Id, screen.Identifier, propertyName));
            }
            if (publisher != null)
            {
                publisher.Publish(new DomainLayer.Interface.EventHandlers.ScreenServiceDataChangedArgs());
            }
            base.RaiseDataChanged(propertyName);
        }

        private void InitializeFrameProperty()
        {
            // remove "page" which is from perfab screen's property
            var pageProperty = Properties.FirstOrDefault(x => x.Name == "Page");
            if (pageProperty != null)
            {
                Properties.Remove(pageProperty);
            }

        }

        /// <summary>
        /// Sets the type and base type of the component
        /// </summary>
        private void InitializeType(string type)
        {
            // A null type throws before Type or BaseType is touched.
            if (type == null) throw new ArgumentNullException(@"type");
            Type = type;
            BaseType = type;
        }

        private void IntializeContentDisplay(string type, IPropertyFactory propertyFactory)
        {
            // The type is set before the defaults are loaded and metadata is applied.
            this.InitializeType(type);
            this.BelleroScriptFolder = new[] { @"Layout" };
            this.Properties.Defaults = propertyFactory.GetGlobalProperties(PROPERTYDEFINITION_KEY);
            this.UpdatePropertyFromMetaData();
        }

        private void OnPropertiesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var properyArgs = e as PropertyChangedWithNameEventArgs;
            // When the args are PropertyChangedWithNameEventArgs, ActualPropertyName is reported
            // instead of PropertyName.
            var propertyName = (properyArgs == null ? e.PropertyName : properyArgs.ActualPropertyName);
            RaiseDataChanged(propertyName);
        }

    }
}
