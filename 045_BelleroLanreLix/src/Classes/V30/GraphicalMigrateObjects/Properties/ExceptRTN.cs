/*
 * Sets ExceptRTN to true when the column filter holds at least one Criteria directly under an
 * AndCriteria node. The content of that criterion is not examined.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ExceptRTN : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ExceptRTN(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // A Criteria placed directly under Filter, with no AndCriteria around it, leaves the
            // flag false.
            bool exceptRTN = PropertyNavigator.SelectSingleNode("Property[@ID='Columns']/SpreadSheetColumns/Property[@ID='Filter']/AndCriteria/Criteria") != null;

            return Utility.GetDictionary("ExceptRTN", PropertyValueType.Bool, exceptRTN);

        }
    }
}
