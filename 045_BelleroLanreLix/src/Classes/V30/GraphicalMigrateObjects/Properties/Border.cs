using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Border color of an object
    /// </summary>
    internal class Border : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Border(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // The source stores the border colour at a different path depending on the element
            // name: SpreadSheet, Grid, or the default Line style. All three paths are emitted
            // under the single name "Border".
            if (PropertyNavigator.Name.Equals("SpreadSheet"))
            {
                return MigrateColor("{SpreadSheetGrid}/SpreadSheetGrid/{GridBorder}/LineStyle/{LineColor}", "Border");
            }

            return PropertyNavigator.Name.Equals("Grid") ? MigrateColor("{GridBorder}/LineStyle/{LineColor}", "Border")
                    : MigrateColor("{Line}/LineStyle/{LineColor}", "Border");
        }
    }
}
