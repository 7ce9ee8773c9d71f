using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Touch beep type
    /// </summary>
    internal class TouchBeepType : BaseProperty, IMigrateProperty
    {
        public TouchBeepType(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            int beepType = 0;

            // Check if "EnableTouchBeep" exists and xml will have this only if it is False.
            // Validate this property only if this option is set to true
            if ((PropertyNavigator.SelectNode("{EnableTouchBeep}") == null) ||
                    PropertyNavigator.GetBooleanValueFromProperty("EnableTouchBeep"))
            {
                // The beep type is read only when touch beep is enabled, or when the enable flag
                // is absent.
                var beepValue = this.PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("TouchBeepType"));

                if (beepValue == null)
                {
                    // With beep enabled but no type present, nothing is emitted.
                    return null;
                }

                // Add +1 for enum since migration needs to support None as well
                beepType = int.Parse(beepValue.Value) + 1;
                // Because the source value is shifted by one, source 0 becomes 1. int.Parse throws
                // an exception on non-numeric text.
                return Utility.GetDictionary("TouchBeepType", PropertyValueType.Enum, beepType);
            }
            else
            {
                // None The button will not be beep
                return null;
            }
        }
    }
}
