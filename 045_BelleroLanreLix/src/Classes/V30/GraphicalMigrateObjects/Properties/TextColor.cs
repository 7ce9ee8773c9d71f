using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// The text color property
    /// </summary>
    internal class TextColor : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public TextColor(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Reads the text colour from the nested Text element, not from a top-level property.
            return MigrateColor("{Text}/Text/{TextColor}", "TextColor");
        }
    }
}
