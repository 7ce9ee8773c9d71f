/*
 * Collects text layout values into a TextLayout Struct. It takes line spacing, direction, wrap and
 * rich-text flags from the Text element, the two alignments from HorizontalAlignment and
 * VerticalAlignment, and the four paddings when a Layout element is found. A missing Text element
 * yields null; missing individual values are simply omitted.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Layout of the text in an object.
    /// </summary>
    internal class TextLayout : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public TextLayout(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            if (!AssignNavigator("{Text}/Text"))
            {
                return null;
            }

            var properties = new List<object>();
            properties.AddIfNotNull(MigrateProperty("{LineSpacing}", "LineSpacing", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Direction}", "Direction", PropertyValueType.Enum));
            properties.AddIfNotNull(MigrateProperty("{Wrap}", "Wrap", PropertyValueType.Bool));
            properties.AddIfNotNull(MigrateProperty("{RichText}", "RichText", PropertyValueType.Bool));
            // Both alignment migrations are built from the current PropertyNavigator and return
            // the default value 4 when their Layout alignment element is absent, so an entry is
            // added even without one.
            properties.AddIfNotNull(new HorizontalAlignment(PropertyNavigator).Migrate());
            properties.AddIfNotNull(new VerticalAlignment(PropertyNavigator).Migrate());

            // Padding is optional: without a Layout element the struct is still returned, just
            // without the four padding entries.
            if (AssignNavigator(Utility.CreatePropertyQuery("Layout") + "/Layout"))
            {
                properties.AddIfNotNull(MigrateProperty("{PaddingLeft}", "PaddingLeft", PropertyValueType.Int));
                properties.AddIfNotNull(MigrateProperty("{PaddingTop}", "PaddingTop", PropertyValueType.Int));
                properties.AddIfNotNull(MigrateProperty("{PaddingRight}", "PaddingRight", PropertyValueType.Int));
                properties.AddIfNotNull(MigrateProperty("{PaddingBottom}", "PaddingBottom", PropertyValueType.Int));
            }

            return Utility.GetDictionary("TextLayout", PropertyValueType.Struct, properties);
        }
    }
}
