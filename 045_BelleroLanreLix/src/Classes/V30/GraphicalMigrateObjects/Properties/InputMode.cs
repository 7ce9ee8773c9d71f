using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Input mode numeric field property
    /// </summary>
    internal class InputMode : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public InputMode(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // The source stores this flag under the name IsInputModeEnabled, so the literal path
            // is used instead of a query built from the class name. The output keeps the source
            // name and is typed as Bool.
            return MigrateProperty("{IsInputModeEnabled}", "IsInputModeEnabled", PropertyValueType.Bool);
        }
    }
}
