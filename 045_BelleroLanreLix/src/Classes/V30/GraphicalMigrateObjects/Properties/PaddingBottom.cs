using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Padding value.
    /// </summary>
    internal class PaddingBottom : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public PaddingBottom(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // This reads the padding from the Layout element of the object itself. TextLayout
            // reads its padding under Text instead.
            return MigrateProperty("{Layout}/Layout/{PaddingBottom}", "PaddingBottom",
                PropertyValueType.Int);
        }
    }
}
