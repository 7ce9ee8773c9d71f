/*
 * Copies the NumberOfData property into an integer entry of the same name. It passes the property
 * query, name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class NumberOfData : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public NumberOfData(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("NumberOfData"), "NumberOfData", PropertyValueType.Int);
        }
    }
}
