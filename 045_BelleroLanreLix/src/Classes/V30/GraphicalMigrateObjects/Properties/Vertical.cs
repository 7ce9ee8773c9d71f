/*
 * Converts the vertical alignment of a layout into the Vertical enum property, either by migrating
 * its binding or by remapping a fixed numeric value to its own output codes.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class Vertical : BaseProperty, IMigrateProperty
    {
        public Vertical(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Without an alignment node the result is 4.
            if (!AssignNavigator("{Layout}/Layout/{VerticalAlignment}"))
            {
                return Utility.GetDictionary("Vertical", PropertyValueType.Enum, 4);
            }

            // A bound alignment is passed to MigrateProperty, so the binding is carried over
            // rather than a fixed value.
            if (PropertyNavigator.InnerXml.Contains("Binding"))
            {
                return MigrateProperty("{Layout}/Layout/{VerticalAlignment}", "Vertical", PropertyValueType.Enum);
            }

            // Text that is not numeric leaves valueType at 0. Trace: 0 or non-numeric gives 32, 2
            // gives 64, 3 stays 3, and 1 or any other number gives 128.
            int.TryParse(PropertyNavigator.Value, out int valueType);

            switch (valueType)
            {
                case 0:
                    valueType = 32;
                    break;

                case 2:
                    valueType = 64;
                    break;

                case 3:
                    valueType = 3;
                    break;

                default:
                    valueType = 128;
                    break;
            };

            return Utility.GetDictionary("Vertical", PropertyValueType.Enum, valueType);
        }
    }
}
