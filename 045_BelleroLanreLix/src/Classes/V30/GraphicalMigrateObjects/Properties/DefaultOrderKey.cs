/*
 * Builds a Sort struct from two properties. The DefaultOrderKey property supplies the column name,
 * and the DefaultOrderValue property supplies the direction.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DefaultOrderKey : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DefaultOrderKey(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }
        public IDictionary<string, object> Migrate()
        {
            string strDefaultOrderKey = PropertyNavigator.GetStringValueFromProperty("DefaultOrderValue");
            string strColumnName = PropertyNavigator.GetStringValueFromProperty("DefaultOrderKey");

            // Direction codes are ASC → 1 and DESC → 2. Any other text, a null value or different
            // casing such as asc stays 0, because a string switch matches exactly.
            int intOrder = 0;

            switch (strDefaultOrderKey)
            {
                case "ASC":
                    intOrder = 1;
                    break;
                case "DESC":
                    intOrder = 2;
                    break;
            }

            // The column name comes first, then the direction code tagged as an enum.
            List<object> contents = new List<object>
            {
                Utility.GetDictionary("ColumnName", PropertyValueType.String, strColumnName),
                Utility.GetDictionary("Order", PropertyValueType.Enum, intOrder)
            };
            return Utility.GetDictionary("Sort", PropertyValueType.Struct, contents);
        }
    }
}
