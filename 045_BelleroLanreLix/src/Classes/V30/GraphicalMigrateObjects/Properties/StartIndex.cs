/*
 * Copies the StartIndex property into an integer entry renamed StartElement. It passes the
 * property query, output name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class StartIndex : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public StartIndex(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("StartIndex"), "StartElement", PropertyValueType.Int);
        }
    }
}
