using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// End angle property for arcs and ellipses
    /// </summary>
    internal class EndAngle : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public EndAngle(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Emits EndAngle as an Int. No normalisation of the angle range is applied.
            return MigrateProperty(Utility.CreatePropertyQuery("EndAngle"), "EndAngle", PropertyValueType.Int);
        }
    }
}
