using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Height of an object. If the object is a container or a group, the size is dependent on the contained objects.
    /// </summary>
    internal class Height : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Height(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            if (PropertyNavigator.GetStringValueFromProperty("Type").Equals("Line",
                    StringComparison.InvariantCulture))
            {
                // calculate height for line element
                var y1 = PropertyNavigator.GetIntValueFromProperty("Y1");
                var y2 = PropertyNavigator.GetIntValueFromProperty("Y2");
                // A line's height is the vertical extent of its endpoints. For example, Y1=5 and
                // Y2=30 give 25.
                return Utility.GetDictionary("Height", PropertyValueType.Int, Math.Abs(y1 - y2));
            }

            // This returns null only for a Grid element whose Name property is "Container".
            if ((PropertyNavigator.GetStringValueFromProperty("Name") == "Container") &&
                    (PropertyNavigator.Name == "Grid"))
            {
                // Skip the Height property for the background asset (Container)
                return null;
            }

            return MigrateProperty(Utility.CreatePropertyQuery("Height"), "Height", PropertyValueType.Int);
        }
    }
}
