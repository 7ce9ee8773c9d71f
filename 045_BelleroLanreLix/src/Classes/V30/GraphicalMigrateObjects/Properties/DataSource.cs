/*
 * Maps the text of the DataSource property onto an integer entry, renamed AlarmMode in the output.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DataSource : BaseProperty, Interfaces.V30.IMigrateProperty
    {

        public DataSource(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            // AlarmDB gives 0. Any other text gives 1, as does a missing navigator or node, since
            // the null-conditional chain then compares null.
            int alarmMode = PropertyNavigator?.SelectSingleNode(Utility.CreatePropertyQuery("DataSource"))?.Value == "AlarmDB" ? 0 : 1;

            return Utility.GetDictionary("AlarmMode", PropertyValueType.Int, alarmMode);

        }
    }
}
