/*
 * Emits Priority for bit-type states: 1 when the state's converter binding is a high bit position
 * converter, and 0 otherwise.
 */
namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    using Bellero.LanreLix.Common;
    using Bellero.LanreLix.Interfaces.V30;
    using System.Collections.Generic;
    using System.Xml.XPath;

    class Priority : BaseProperty, IMigrateProperty
    {
        public Priority(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Any StateType other than "Bit" returns null, so no Priority entry is added.
            if (!PropertyNavigator.GetStringValueFromProperty("StateType").Equals("Bit"))
            {
                return null;
            }

            var isNavigated = AssignNavigator("{State}/Binding/{Converter}/HighBitPositionConverter");
            // Any other converter, including the low bit position form, gives 0.
            var value = isNavigated ? 1 : 0;

            return Utility.GetDictionary("Priority", PropertyValueType.Enum, value);
        }
    }
}
