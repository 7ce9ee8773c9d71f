/*
 * Produces the Width property for a graphical element. A line derives its width from its end
 * points, a Grid named Container gets no width, and every other element migrates its own Width
 * value as an integer through the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Width : BaseProperty, IMigrateProperty
    {
        public Width(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        { }

        public IDictionary<string, object> Migrate()
        {
            // For lines, the width is the horizontal distance between X1 and X2, so the order of
            // the points does not matter; for example, X1 120 and X2 40 give 80.
            if (this.PropertyNavigator.GetStringValueFromProperty("Type").Equals("Line", StringComparison.InvariantCulture))
            {
                var startX = this.PropertyNavigator.GetIntValueFromProperty("X1");
                var endX = this.PropertyNavigator.GetIntValueFromProperty("X2");
                return Utility.GetDictionary("Width", PropertyValueType.Int, Math.Abs(startX - endX));
            }
            else if (this.PropertyNavigator.GetStringValueFromProperty("Name") == "Container" && this.PropertyNavigator.Name == "Grid")
            {
                // Returning null leaves this container without a Width entry.
                return null;
            }
            return this.MigrateProperty(Utility.CreatePropertyQuery("Width"), "Width", PropertyValueType.Int);
        }
    }
}
