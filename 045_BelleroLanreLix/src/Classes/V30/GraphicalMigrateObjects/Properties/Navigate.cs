/*
 * Copies the Navigate property into a string entry renamed URLPath. It passes the property query,
 * output name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Navigate : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Navigate(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("Navigate"), "URLPath", PropertyValueType.String);
        }
    }
}
