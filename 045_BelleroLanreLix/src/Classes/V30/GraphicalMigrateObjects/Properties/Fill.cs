using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Fill property
    /// </summary>
    internal class Fill : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Fill(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Spreadsheets take their fill from the column header fill, while every other element
            // uses the top-level Fill property.
            if (PropertyNavigator.Name.Equals("SpreadSheet"))
            {
                return MigrateColor("{SpreadSheetColumnHeader}/SpreadSheetColumnHeader/{Fill}", "Fill");
            }

            return MigrateColor(Utility.CreatePropertyQuery("Fill"), "Fill");
        }
    }
}
