using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Out of range numeric field property
    /// </summary>
    internal class OutOfRange : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public OutOfRange(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Emits OutOfRange as a Bool under the same name it has in the source. A null result
            // means the element was absent or unconvertible, and callers skip it rather than
            // writing a default.
            return MigrateProperty(Utility.CreatePropertyQuery("OutOfRange"), "OutOfRange",
                    PropertyValueType.Bool);
        }
    }
}
