/*
 * Copies the ProportionalMode property into an entry of the same name, typed as an enum. It passes
 * the property query, name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ProportionalMode : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ProportionalMode(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ProportionalMode"), "ProportionalMode", PropertyValueType.Enum);
        }
    }
}
