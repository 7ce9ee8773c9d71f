/*
 * Builds a Font Struct from the Text element: the size, a font type dictionary from
 * Utility.GetFontTypeDictionary, and an Attribute Struct holding Bold, Italic, Underline and
 * Shadow. Size and the three flags go through MigrateProperty with a further argument, 16 for Size
 * and false for the flags, while Shadow is read and parsed directly. The Attribute Struct and its
 * Shadow entry are always added. Shadow always carries the fixed colour from
 * GetDefaultColorDictionary.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Font information
    /// </summary>
    internal class Font : BaseProperty, IMigrateProperty
    {
        private readonly XPathNavigator _propertyNavigator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Font(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
            _propertyNavigator = propertyNavigator;
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Every later query is written below the Text element; without it the whole Font
            // property is dropped with null.
            if (!AssignNavigator("{Text}/Text"))
            {
                return null;
            }

            var properties = new List<object>();

            properties.AddIfNotNull(MigrateProperty("{Size}", "Size", PropertyValueType.Int,
                16));
            // The font type number is read from Font/Type and turned into a dictionary by the
            // utility; AddIfNotNull skips it if that gives null.
            properties.AddIfNotNull(
                Utility.GetFontTypeDictionary(PropertyNavigator.GetIntValueFromProperty("{Font}/Font/{Type}")));

            var attributeQuery = "{Attribute}/Attribute/";
            var attributeProperties = new List<object>();
            attributeProperties.AddIfNotNull(MigrateProperty(attributeQuery + "{Bold}",
                "Bold", PropertyValueType.Bool, false));
            attributeProperties.AddIfNotNull(MigrateProperty(attributeQuery + "{Italic}",
                "Italic", PropertyValueType.Bool, false));
            attributeProperties.AddIfNotNull(MigrateProperty(
                attributeQuery + "{Underline}",
                "Underline", PropertyValueType.Bool, false));
            // Shadow is fetched by hand, so a missing node gives a null string, which
            // bool.TryParse rejects. Text such as 1 is rejected too; only true or false, in any
            // letter case, parse, and everything else falls back to false.
            var shadowPropertyValue = PropertyNavigator?.SelectSingleNode(Utility.ConvertToXmlQuery(attributeQuery + "{Shadow}"))?.Value;
            if (!bool.TryParse(shadowPropertyValue, out var shadowEnabled))
            {
                shadowEnabled = false;
            }

            attributeProperties.Add("Shadow", PropertyValueType.Struct,
                new List<object>
                {
                    Utility.GetDictionary("Enabled", PropertyValueType.Bool, shadowEnabled), GetDefaultColorDictionary()
                });
            properties.Add(Utility.GetDictionary("Attribute", PropertyValueType.Struct,
                attributeProperties));
            return Utility.GetDictionary("Font", PropertyValueType.Struct, properties);
        }

        /// <summary>
        /// Fixed colour for the shadow: colour index 22 with index mode on and transparency 50, the
        /// same for every font.
        /// </summary>
        private Dictionary<string, object> GetDefaultColorDictionary()
        {
            return Utility.GetDictionary("Color", PropertyValueType.Color, new List<object>
            {
                Utility.GetDictionary("ColorIndexEnabled", PropertyValueType.Bool, true),
                Utility.GetDictionary("Value", PropertyValueType.Int, 22),
                Utility.GetDictionary("Transparency", PropertyValueType.Int, 50)
            });
        }
    }
}
