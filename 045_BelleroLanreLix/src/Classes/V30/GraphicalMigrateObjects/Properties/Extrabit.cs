/*
 * Emits the Extrabit enum flag for bit-type states only. It returns null unless StateType is "Bit"
 * and the state's converter binding uses either a high or a low bit position converter.
 */
namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    using Bellero.LanreLix.Common;
    using Bellero.LanreLix.Interfaces.V30;
    using System.Collections.Generic;
    using System.Xml.XPath;

    class Extrabit : BaseProperty, IMigrateProperty
    {
        public Extrabit(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            if (!PropertyNavigator.GetStringValueFromProperty("StateType").Equals("Bit"))
            {
                return null;
            }

            // The high-bit form is tried first, and the low-bit form only if that fails; either
            // one lets the flag through.
            var isNavigated = AssignNavigator("{State}/Binding/{Converter}/HighBitPositionConverter");

            if (!isNavigated)
            {
                isNavigated = AssignNavigator("{State}/Binding/{Converter}/LowBitPositionConverter");
            }

            if (!isNavigated)
            {
                return null;
            }

            // An EnableExtraBit value of true gives 1, and anything else gives 0.
            var value = PropertyNavigator.GetBooleanValueFromProperty("EnableExtraBit") ? 1 : 0;

            return Utility.GetDictionary("Extrabit", PropertyValueType.Enum, value);
        }
    }
}
