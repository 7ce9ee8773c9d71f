/*
 * Maps the Dock setting of the source onto the DockLocation enum and emits its integer value as
 * the DataScalePosition enum property.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class DataScalePosition : BaseProperty, IMigrateProperty
    {
        public DataScalePosition(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            DockLocation dataScalePosition;
            // If the text does not name a DockLocation member, TryParse leaves the enum at its
            // default value 0, and 0 is emitted.
            Enum.TryParse(PropertyNavigator.SelectSingleNode("Property[@ID='Dock']").Value, out dataScalePosition);
            var value = (int)dataScalePosition;
            return Utility.GetDictionary("DataScalePosition", PropertyValueType.Enum, value);
        }
    }
}
