/*
 * Turns the numeric PressState setting into a PressState struct with a single Shift member, and
 * returns null when the setting has no value, so that no entry is produced.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Classes.V30.Extensions;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class PressState : BaseProperty, IMigrateProperty
    {
        public PressState(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var pressState = PropertyNavigator.GetNullableIntValueFromProperty("{PressState}");
            if (pressState.HasValue)
            {
                // Only the value 1 sets Shift to true; 0, 2 or any other number gives false.
                var pressStateProperties = new List<object>
                {
                    Utility.GetDictionary("Shift", PropertyValueType.Bool, pressState.Value == 1)
                };
                return Utility.GetDictionary("PressState", PropertyValueType.Struct, pressStateProperties);
            }

            return null;
        }
    }
}
