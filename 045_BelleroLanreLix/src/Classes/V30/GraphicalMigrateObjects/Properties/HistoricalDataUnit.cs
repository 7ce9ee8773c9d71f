/*
 * Emits the HistoricalUnit setting as the enum property HistoricalDataUnit, but only when
 * DisplayHistoricalData is present and true.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class HistoricalDataUnit : BaseProperty, IMigrateProperty
    {
        public HistoricalDataUnit(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var displayhistory = Extensions.GetNullableBooleanValueFromProperty(PropertyNavigator, "DisplayHistoricalData");

            // A flag with no value, or a false flag, skips the unit, so the object gets no
            // HistoricalDataUnit entry.
            if (displayhistory.HasValue && displayhistory.GetValueOrDefault())
            {
                return MigrateProperty(
                    Utility.CreatePropertyQuery("HistoricalUnit"),
                    "HistoricalDataUnit",
                    PropertyValueType.Enum);
            }

            return null;
        }
    }
}
