/*
 * Converts the horizontal alignment of a layout into the Horizontal enum property, either by
 * migrating its binding or by remapping a fixed numeric value.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class Horizontal : BaseProperty, IMigrateProperty
    {
        public Horizontal(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Without an alignment node the result is 4, the same value the default branch below
            // produces.
            if (!AssignNavigator("{Layout}/Layout/{HorizontalAlignment}"))
            {
                return Utility.GetDictionary("Horizontal", PropertyValueType.Enum, 4);
            }

            // A bound alignment goes through MigrateProperty, so the binding is migrated instead
            // of a fixed value.
            if (PropertyNavigator.InnerXml.Contains("Binding"))
            {
                return MigrateProperty("{Layout}/Layout/{HorizontalAlignment}", "Horizontal", PropertyValueType.Enum);
            }

            // Text that is not numeric leaves valueType at 0. Trace: 0 or non-numeric gives 1, 2
            // stays 2, 3 stays 3, and 1 or any other number gives 4.
            int.TryParse(PropertyNavigator.Value, out int valueType);

            switch (valueType)
            {
                case 0:
                    valueType = 1;
                    break;

                case 2:
                    valueType = 2;
                    break;

                case 3:
                    valueType = 3;
                    break;

                default:
                    valueType = 4;
                    break;
            };

            return Utility.GetDictionary("Horizontal", PropertyValueType.Enum, valueType);
        }
    }
}
