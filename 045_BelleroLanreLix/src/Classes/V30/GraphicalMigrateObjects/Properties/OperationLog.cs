/*
 * Copies the OperationLog property into an OperationLog entry typed as Bool, locating the source
 * node with the property-ID query that Utility.CreatePropertyQuery builds.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class OperationLog : BaseProperty, IMigrateProperty
    {
        public OperationLog(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("OperationLog"), "OperationLog", PropertyValueType.Bool);
        }
    }
}
