/*
 * Copies the ShowFilter property into a Boolean entry of the same name. It passes the property
 * query, name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ShowFilter : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ShowFilter(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ShowFilter"), "ShowFilter", PropertyValueType.Bool);
        }
    }
}
