using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Horizontal alignment of the text in the available space.
    /// </summary>
    internal class HorizontalAlignment : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public HorizontalAlignment(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            if (!AssignNavigator("{Layout}/Layout/{HorizontalAlignment}"))
            {
                // When no alignment is present, the result is 4, the same value the switch below
                // uses for any unrecognised input.
                return Utility.GetDictionary("HorizontalAlignment", PropertyValueType.Enum, 4);
            }

            // A bound value is passed through as-is, without remapping.
            if (PropertyNavigator.InnerXml.Contains("Binding"))
            {
                return MigrateProperty("{Layout}/Layout/{HorizontalAlignment}", "HorizontalAlignment", PropertyValueType.Enum);
            }

            int alignment;
            // A parse failure leaves 0, which maps to 1. Source values 0→1 and 2→2; everything
            // else, including 1, maps to 4.
            int.TryParse(PropertyNavigator.Value, out alignment);
            switch (alignment)
            {
                case 0:
                    alignment = 1;
                    break;
                case 2:
                    alignment = 2;
                    break;
                default:
                    alignment = 4;
                    break;
            }

            return Utility.GetDictionary("HorizontalAlignment", PropertyValueType.Enum, alignment);
        }
    }
}
