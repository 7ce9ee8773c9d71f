using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Integer Digits Numeric Field property
    /// </summary>
    internal class IntegerDigits : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property Element</param>
        public IntegerDigits(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Reads the IntegerDigits value through the standard property query and emits it as an
            // Int named "IntegerDigits". MigrateProperty returns null when the value cannot be
            // converted, so callers must tolerate a missing entry.
            return MigrateProperty(Utility.CreatePropertyQuery("IntegerDigits"), "IntegerDigits",
                    PropertyValueType.Int);
        }
    }
}
