/*
 * Copies the ShowTitle property into a ShowTitle entry typed as Bool, locating the source node
 * with the property-ID query that Utility.CreatePropertyQuery builds.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ShowTitle : BaseProperty, IMigrateProperty
    {
        public ShowTitle(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ShowTitle"), "ShowTitle", PropertyValueType.Bool);
        }
    }
}
