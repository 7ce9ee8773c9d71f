/*
 * Produces a Location Struct of Left and Top, plus grid placement when no canvas position exists.
 * Lines take their position from the smaller endpoint coordinates via GetLineCoordinates. Other
 * objects read Canvas.Left and Canvas.Top, with 0 for a missing one. Only when neither canvas
 * attached value is present are Grid.Row, Grid.Column and the two spans added, alongside Left and
 * Top of 0.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// The location of the object. The location is relative to the widget parent.
    /// </summary>
    internal class Location : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Location(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // Line objects are placed from their X1, Y1, X2 and Y2 endpoints alone and never reach
            // the canvas or grid lookups below.
            if (PropertyNavigator.GetStringValueFromProperty("Type").Equals("Line", StringComparison.InvariantCulture))
            {
                return Utility.GetDictionary("Location", PropertyValueType.Struct,
                    GetLineCoordinates());
            }

            var properties = new List<object>();

            // Find the position based on canvas left/top
            bool isLeftProvided = false;
            // If the node exists but MigrateProperty cannot convert it, Left is left out rather
            // than set to 0, yet the canvas flag is still set.
            if (PropertyNavigator.SelectNode("{Canvas.Left}") != null)
            {
                properties.AddIfNotNull(MigrateProperty("{Canvas.Left}", "Left", PropertyValueType.Int));
                isLeftProvided = true;
            }
            else
            {
                properties.Add("Left", PropertyValueType.Int, 0);
            }

            if (PropertyNavigator.SelectNode("{Canvas.Top}") != null)
            {
                properties.AddIfNotNull(MigrateProperty("{Canvas.Top}", "Top", PropertyValueType.Int));
                // The flag is set by Top as well, so it means that either canvas coordinate was
                // present, not only Left.
                isLeftProvided = true;
            }
            else
            {
                properties.Add("Top", PropertyValueType.Int, 0);
            }

            // If we did not find a canvas left/top, try grid layout
            if (!isLeftProvided)
            {
                IDictionary<string, object> row = MigrateProperty("{Grid.Row}", "Row", PropertyValueType.Int);
                properties.AddIfNotNull(row);
                IDictionary<string, object> column = MigrateProperty("{Grid.Column}", "Column", PropertyValueType.Int);
                properties.AddIfNotNull(column);
                IDictionary<string, object> rowSpan = MigrateProperty("{Grid.RowSpan}", "RowSpan", PropertyValueType.Int);
                IDictionary<string, object> columnSpan = MigrateProperty("{Grid.ColumnSpan}", "ColumnSpan", PropertyValueType.Int);
                // Row and Column are dropped when absent, but the spans fall back to 1, so a
                // grid-placed object always carries RowSpan and ColumnSpan.
                properties.Add(rowSpan ?? Utility.GetDictionary("RowSpan", PropertyValueType.Int, 1));
                properties.Add(columnSpan ?? Utility.GetDictionary("ColumnSpan", PropertyValueType.Int, 1));
            }

            return Utility.GetDictionary("Location", PropertyValueType.Struct, properties);
        }

        private List<object> GetLineCoordinates()
        {
            var x1 = PropertyNavigator.GetIntValueFromProperty("X1");
            var y1 = PropertyNavigator.GetIntValueFromProperty("Y1");
            var x2 = PropertyNavigator.GetIntValueFromProperty("X2");
            var y2 = PropertyNavigator.GetIntValueFromProperty("Y2");

            var properties = new List<object>();

            // Takes the smaller of each pair, so a line from (40, 30) to (10, 50) gets Left 10 and
            // Top 30, the top-left corner of its bounding box.
            properties.Add("Left", PropertyValueType.Int, x1 < x2 ? x1 : x2);
            properties.Add("Top", PropertyValueType.Int, y1 < y2 ? y1 : y2);

            return properties;
        }
    }
}
