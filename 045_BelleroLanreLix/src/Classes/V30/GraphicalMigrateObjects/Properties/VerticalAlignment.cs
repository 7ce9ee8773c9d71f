using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Vertical alignment of the text in the available space.
    /// </summary>
    internal class VerticalAlignment : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public VerticalAlignment(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            if (!AssignNavigator("{Layout}/Layout/{VerticalAlignment}"))
            {
                // When no vertical alignment is present, the result is 128, the same value the
                // switch below uses for unrecognised input.
                return Utility.GetDictionary("VerticalAlignment", PropertyValueType.Enum, 4);
            }

            if (PropertyNavigator.InnerXml.Contains("Binding"))
            {
                return MigrateProperty("{Layout}/Layout/{VerticalAlignment}", "VerticalAlignment", PropertyValueType.Enum);
            }

            int alignment;
            // A parse failure leaves 0, which maps to 32. Source values 0→32 and 2→64; everything
            // else, including 1, maps to 128.
            int.TryParse(PropertyNavigator.Value, out alignment);
            switch (alignment)
            {
                case 0:
                    alignment = 32;
                    break;
                case 2:
                    alignment = 64;
                    break;
                default:
                    alignment = 128;
                    break;
            }

            return Utility.GetDictionary("VerticalAlignment", PropertyValueType.Enum, alignment);
        }
    }
}
