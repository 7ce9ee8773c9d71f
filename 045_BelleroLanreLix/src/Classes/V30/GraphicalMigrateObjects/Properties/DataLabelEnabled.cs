/*
 * Copies the DataLabelEnabled property into an entry of the same name typed as Bool, locating the
 * source node with the property-ID query that Utility.CreatePropertyQuery builds.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DataLabelEnabled : BaseProperty, IMigrateProperty
    {
        public DataLabelEnabled(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("DataLabelEnabled"), "DataLabelEnabled", PropertyValueType.Bool);
        }
    }
}
