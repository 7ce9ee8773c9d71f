/*
 * Migrates the source object's ActualWidth property into a TotalWidth entry typed as Int, locating
 * the source node with the property-ID query that Utility.CreatePropertyQuery builds.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ActualWidth : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ActualWidth(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ActualWidth"), "TotalWidth", Common.PropertyValueType.Int);
        }
    }
}
