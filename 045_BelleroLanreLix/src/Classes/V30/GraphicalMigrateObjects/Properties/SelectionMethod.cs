/*
 * Copies the SelectionMethod property into an integer entry renamed SelectionMode. It passes the
 * property query, output name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class SelectionMethod : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public SelectionMethod(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("SelectionMethod"), "SelectionMode", PropertyValueType.Int);
        }
    }
}
