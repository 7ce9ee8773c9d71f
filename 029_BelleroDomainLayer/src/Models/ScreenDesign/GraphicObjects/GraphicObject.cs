using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.ScriptServices.Interfaces;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    /// <summary>
    /// Represents a graphic object that has no child components.  Examples include a single
    /// image or a text field.  It cannot contain child graphic objects.
    /// </summary>
    internal sealed class GraphicObject : GraphicObjectBase
    {
        /// <summary>
        /// The script folder list is Theme, Default and then the component type.
        /// </summary>
        public GraphicObject(string type, IPropertyFactory _propFactory, IScriptAccessService _scriptAccessService, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(type, _propFactory, _scriptAccessService, publisher, themeManager, new[] { @"Theme", @"Default", type }, defaultPropertyStore)
        {
        }

        /// <summary>
        /// The script folder type comes from data["Type"]; a missing entry makes indexing the
        /// dictionary throw KeyNotFoundException.
        /// </summary>
        public GraphicObject(IDictionary<string, object> data, IPropertyFactory _propFactory, IScriptAccessService _scriptAccessService, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
            : base(data, _propFactory, _scriptAccessService, publisher, themeManager, new[] { @"Theme", @"Default", data["Type"] as string }, defaultPropertyStore)
        {
            this.FromDictionary(data);
        }
    }
}
