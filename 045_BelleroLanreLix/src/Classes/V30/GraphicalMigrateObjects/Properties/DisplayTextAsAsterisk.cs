using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Display text as asterisks property.
    /// </summary>
    internal class DisplayTextAsAsterisk : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public DisplayTextAsAsterisk(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // The source flag is named AsteriskEnabled, but the output uses the name
            // DisplayTextAsAsterisk. A maintainer renaming either side must update this mapping,
            // because the two names are deliberately different.
            return MigrateProperty("{AsteriskEnabled}", "DisplayTextAsAsterisk", PropertyValueType.Bool);
        }
    }
}
