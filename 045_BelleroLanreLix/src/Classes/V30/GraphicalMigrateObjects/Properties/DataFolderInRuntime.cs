/*
 * Copies the DataFolderInRuntime property into a string entry of the same name. It passes the
 * property query, output name and type to the base MigrateProperty helper and returns its result.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DataFolderInRuntime : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DataFolderInRuntime(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("DataFolderInRuntime"), "DataFolderInRuntime", PropertyValueType.String);
        }
    }
}
