/*
 * Copies the ShowImage property into a Boolean entry of the same name. It passes the property
 * query, name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ShowImage : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ShowImage(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ShowImage"), "ShowImage", PropertyValueType.Bool);
        }
    }
}
