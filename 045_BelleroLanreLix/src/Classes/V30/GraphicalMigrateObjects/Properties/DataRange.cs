/*
 * Copies the lower and upper bounds of a data range into the migrated object's global range
 * settings as integers. Each class makes one MigrateProperty call on the navigator passed to its
 * constructor, so the two are independent and can run in any order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DataRangeMin : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DataRangeMin(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // The Min value is read from below the DataRange element, not from a top-level
            // property.
            return MigrateProperty("{DataRange}/DataRange/{Min}", "GlobalRangeMin", PropertyValueType.Int,
                null);
        }
    }

    internal class DataRangeMax : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DataRangeMax(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{DataRange}/DataRange/{Max}", "GlobalRangeMax", PropertyValueType.Int,
                null);
        }
    }
}
