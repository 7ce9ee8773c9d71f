/*
 * Migrates an element's Visibility as an enumeration value by building the property query for
 * "Visibility" and passing it to the shared base-class MigrateProperty, which determines the
 * resulting dictionary and any null result.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Visibility : BaseProperty, IMigrateProperty
    {
        public Visibility(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        { }

        public IDictionary<string, object> Migrate()
        {
            string viewNavigatorQuery = Utility.CreatePropertyQuery("Visibility");
            return this.MigrateProperty(viewNavigatorQuery, "Visibility", Common.PropertyValueType.Enum);
        }
    }
}
