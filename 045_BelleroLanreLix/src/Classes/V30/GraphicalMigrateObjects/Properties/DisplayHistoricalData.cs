/*
 * Copies the DisplayHistoricalData setting from the source as a boolean under the same name, using
 * the query and conversion in the base class's MigrateProperty.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class DisplayHistoricalData : BaseProperty, IMigrateProperty
    {
        public DisplayHistoricalData(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(
                  Utility.CreatePropertyQuery("DisplayHistoricalData"),
                  "DisplayHistoricalData",
                  PropertyValueType.Bool);
        }
    }
}
