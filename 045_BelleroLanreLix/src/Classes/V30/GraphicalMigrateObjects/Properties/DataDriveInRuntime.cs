/*
 * Copies the DataDriveInRuntime property into an integer entry of the same name. It passes the
 * property query, output name and type to the base MigrateProperty helper and returns that
 * helper's result.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DataDriveInRuntime : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DataDriveInRuntime(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("DataDriveInRuntime"), "DataDriveInRuntime", PropertyValueType.Int);
        }
    }
}
