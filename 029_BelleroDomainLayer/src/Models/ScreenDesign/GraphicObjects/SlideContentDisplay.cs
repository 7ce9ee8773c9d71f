/*
 * Models a slide content display component whose property definitions come from the global
 * "SliderPropertyDefinition" entry and whose Lua script table is built lazily and cached until a
 * theme change. Both constructors set Type and BaseType, apply metadata and then subscribe to the
 * property collection. Each change notification reaches RaiseDataChanged, which publishes
 * data-changed events before calling the base. The class also links NumberOfContent to
 * SlideNumber: a change to NumberOfContent names SlideNumber as dependent. SlideNumber is
 * validated here against NumberOfContent unless the component is a system one or the value is a
 * binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Services;
using Bellero.Infrastructure.Events;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    /// <summary>
    /// represents the slide content display component
    /// </summary>
    internal sealed class SlideContentDisplay : AbstractGraphicObjectModel
    {
        #region Constants
        /// <summary>
        /// Global key read for the PropertyDefinition member of the script table; unlike
        /// ContentDisplay, no property defaults are loaded from it here.
        /// </summary>
        private const string PROPERTYDEFINITION_KEY = @"SliderPropertyDefinition";

        #endregion
        #region Fields
        /// <summary>
        /// Static validation registry shared by every SlideContentDisplay, separate from the one in
        /// ContentDisplay.
        /// </summary>
        private static IDictionary<string, IList<string>> _registeredObjectName = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Cached script table; null until the first Script read and again after a theme change.
        /// </summary>
        private dynamic script;

        #endregion
        /// <summary>
        /// initializes a new instance of the SlideContentDisplay class
        /// </summary>
        /// <param name="type"></param>
        public SlideContentDisplay(string type, IScriptAccessService scriptAccessService, IPropertyFactory propertyFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(propertyFactory, scriptAccessService, publisher, themeManager, type, new[] { "Layout" }, defaultPropertyStore)
        {
            this.InitializeType(type);
            this.UpdatePropertyFromMetaData();
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
        }

        public SlideContentDisplay(IDictionary<string, object> data, string type, IScriptAccessService scriptAccessService, IPropertyFactory propertyFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(data, propertyFactory, scriptAccessService, publisher, themeManager, type, new string[] { "Layout" }, defaultPropertyStore)
        {
            // Type and metadata are set up before FromDictionary loads the saved values. The
            // handler is attached last, so loading raises no data-changed events through this
            // class.
            this.InitializeType(type);
            this.UpdatePropertyFromMetaData();
            FromDictionary(data);
            Properties.PropertyChanged += OnPropertiesPropertyChanged;
        }

        /// <summary>
        /// gets the script
        /// </summary>
        public override object Script
        {
            get
            {
                // Rebuilds only when the cache is null. The table receives PropertyDefinition,
                // then the global values, then the bellero script if there is one.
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
                if (this.theme == null)
                    return DefaultTheme;
                return theme;
            }
            set
            {
                // On a real change metadata is reapplied before all properties are reset, the
                // reverse of the order ContentDisplay uses.
                if (base.SetProperty<string>(ref this.theme, value, "Theme"))
                {
                    this.UpdatePropertyFromMetaData();
                    ResetAllProperties();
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
            // Unhooks the handler added by the constructors before base disposal.
            if (Properties != null)
                Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps a changed property to the ones to refresh. "NumberOfContent" yields only
        /// ["SlideNumber"], since the slide number is checked against the content count; any other
        /// name, such as "Width", yields just itself.
        /// </summary>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            var properties = new List<string>();
            if( propertyName == "NumberOfContent")
            {
                properties.Add("SlideNumber");
            }
            else
            {
                properties.Add(propertyName);
            }

            return properties;
        }

        /// <summary>
        /// Handles the theme changed event
        /// </summary>
        /// <param name="obj"></param>
        protected override void HandleThemeChanged(ThemeChangedEvent obj)
        {
            // Clearing the cache first makes the next Script read rebuild the table for the new
            // theme.
            this.script = null;
            base.HandleThemeChanged(obj);
        }

        /// <summary>
        /// raise data changed event for this component
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // Publishes the screen-scoped event only when the component has a root screen, and the
            // argument-free event whenever the locator returns a publisher. The base call always
            // follows.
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

        /// <summary>
        /// Sets the type and base type of the component
        /// </summary>
        private void InitializeType(string type)
        {
            // Throws on null before Type or BaseType is set.
            if (type == null) throw new ArgumentNullException(@"type");
            Type = type;
            BaseType = type;
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // SlideNumber gets custom checking against NumberOfContent; every other name goes
            // straight to the base.
            if ((propertyName == "SlideNumber"))
            {
                var errors = new List<IFeedbackItem>();
                // A system component reports no SlideNumber errors and skips the base check too.
                if (this.IsSystem)
                    return errors;
                var property = Properties.FirstOrDefault(prop => prop.Name == propertyName);
                // A missing property or a bound value falls through to the base validation.
                if (property != null && !(property.Value is Interface.Models.Binding.IBinding))
                {
                    Dictionary<string, object> propName = new Dictionary<string, object>();
                    // Passes the current NumberOfContent property as context for
                    // UpdatePropertyErrors.
                    propName.Add("NumberOfContent", Properties["NumberOfContent"]);
                    UpdatePropertyErrors(this, errors, property, propName);
                    // SkipValidation is called for SlideNumber, and the collected errors are
                    // returned without the base check.
                    SkipValidation(propertyName);
                    return errors;
                }
            }
            return base.ValidateProperty(propertyName);
        }
        private void OnPropertiesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var properyArgs = e as PropertyChangedWithNameEventArgs;
            // ActualPropertyName from PropertyChangedWithNameEventArgs takes precedence over
            // PropertyName.
            var propertyName = (properyArgs == null ? e.PropertyName : properyArgs.ActualPropertyName);
            RaiseDataChanged(propertyName);
        }
    }

}
