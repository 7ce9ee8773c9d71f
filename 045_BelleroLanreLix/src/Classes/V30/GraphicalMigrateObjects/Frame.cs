/*
 * Migrates a frame node into a ContentDisplay object. It appends a fixed IsSystem flag of false
 * and the Panel property to the base properties.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Frame : BaseGraphicObject
    {
        public Frame(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            newObject["Type"] = "ContentDisplay";
            var properties = newObject["Properties"] as List<object>;
            // IsSystem is always false, whatever the source holds. The ?. skips it when Properties
            // is not a List<object>.
            properties?.Add(Utility.GetDictionary("IsSystem", PropertyValueType.Bool, false));
            properties.AddIfNotNull(PropertyFactory.GetProperty("Panel").Migrate());
            return newObject;
        }
    }
}
