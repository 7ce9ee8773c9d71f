/*
 * Migrates a path node: base properties, Type "Path", then Fill and Path appended in that order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Path : BaseGraphicObject
    {
        public Path(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }
        public override IDictionary<string, object> Migrate()
        {
            // Must come first, because it creates the dictionary whose Properties list receives
            // the two entries.
            var newObject = base.Migrate();
            newObject["Type"] = "Path";
            var properties = newObject["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Path").Migrate());
            return newObject;
        }
    }
}
