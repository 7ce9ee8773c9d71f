using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Numeric field property
    /// </summary>
    internal class DisplayLength : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public DisplayLength(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Emits DisplayLength as an Int under the same name it has in the source. No range
            // check is applied here, so any integer the source holds passes through unchanged.
            return MigrateProperty(Utility.CreatePropertyQuery("DisplayLength"), "DisplayLength",
                    PropertyValueType.Int);
        }
    }
}
