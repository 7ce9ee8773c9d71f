/*
 * Sets ShowComparedValue to true when any spreadsheet column has a ColumnName property equal to
 * ComparedValue. When no such column exists, the flag is false.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ShowComparedValue : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ShowComparedValue(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            // The XPath predicate compares the column name exactly and with case sensitivity.
            bool showComparedValue = PropertyNavigator.SelectSingleNode("Property[@ID='Columns']/SpreadSheetColumns/SpreadSheetColumn[Property[@ID='ColumnName']='ComparedValue']") != null;

            return Utility.GetDictionary("ShowComparedValue", PropertyValueType.Bool, showComparedValue);
        }
    }
}
