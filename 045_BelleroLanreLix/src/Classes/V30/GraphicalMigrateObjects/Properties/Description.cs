/*
 * Copies the Description property into a Description entry typed as String, locating the source
 * node with the property-ID query that Utility.CreatePropertyQuery builds.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Description : BaseProperty, IMigrateProperty
    {
        public Description(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("Description"), "Description", PropertyValueType.String);
        }
    }
}
