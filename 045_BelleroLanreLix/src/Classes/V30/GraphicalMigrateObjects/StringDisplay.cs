/*
 * Migrates a string display. The base builds the common dictionary, Type is set to StringDisplay,
 * and the display properties are appended in a fixed order, skipping nulls. Last, SetTextMode
 * looks at the font type and may add a TextMode enum entry.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    class StringDisplay : BaseGraphicObject
    {
        /// <summary>
        /// Stored for SetTextMode, which reads the font type through it.
        /// </summary>
        private XPathNavigator _objectNavigator;

        public StringDisplay(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        public override IDictionary<string, object> Migrate()
        {
            var migrateObject = base.Migrate();

            migrateObject["Type"] = "StringDisplay";

            var migratedProperties = migrateObject["Properties"] as List<object>;

            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Font").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextLayout").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DisplayTextAsAsterisk").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DisplayLength").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("InputMode").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("OutOfRange").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ValueString").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ShowImage").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ImageID").Migrate());
            // Added last, so when TextMode is present it follows all the other properties.
            migratedProperties.AddIfNotNull(SetTextMode(_objectNavigator));

            return migrateObject;
        }

        /// <summary>
        /// Returns TextMode 1 only when the font's Type is bound and the binding's source field is
        /// named FontType, in any letter case. A fixed font type, a missing node or any other field
        /// gives null, so nothing is added.
        /// </summary>
        private static IDictionary<string, object> SetTextMode(XPathNavigator objectNavigator)
        {
            var fontType = objectNavigator.SelectNode("{Text}/Text/{Font}/Font/{Type}");

            // The OuterXml test is a plain text search, so anything in the Type node containing
            // "Binding" passes it; the field check below makes the final decision.
            if (fontType != null && fontType.OuterXml.Contains("Binding"))
            {
                var field = fontType.SelectNode("Binding/{Source}/PropertyBinding/{Field}");

                // With "?? false", a missing field node counts as no match instead of raising an
                // exception.
                if (field?.Value.Equals("FontType", System.StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    return Utility.GetDictionary("TextMode", PropertyValueType.Enum, 1);
                }
            }

            return null;
        }
    }
}
