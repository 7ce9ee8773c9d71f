/*
 * Copies the transparency level found inside the object transparency colour setting and emits it
 * as an integer under the key Transparency.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Transparency : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Transparency(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{ObjectTransparency}/Color/{Transparency}", "Transparency", PropertyValueType.Int, null);
        }
    }
}
