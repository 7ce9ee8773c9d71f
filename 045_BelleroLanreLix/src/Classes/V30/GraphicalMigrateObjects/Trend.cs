/*
 * Migrates a trend element into a TrendGraph. The base properties come first. Cursor,
 * historical-data, display, data-range, time-axis and time-scale settings are appended next,
 * followed by the channel list and the data scale settings. Last, the Angle entry that the base
 * Migrate added is removed.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Trend : BaseGraphicObject
    {
        public Trend(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }


        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "TrendGraph";
            var properties = x["Properties"] as List<object>;
            // Each entry is fetched by name from the shared factory and added through
            // AddIfNotNull. The order of these calls is the order the entries take in the output,
            // after the base entries.
            properties.AddIfNotNull(PropertyFactory.GetProperty("CursorDateTime").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("CursorEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("CursorLabelsEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DisplayHistoricalData").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("HistoricalDataPeriod").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("HistoricalDataUnit").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DisplayMode").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DrawOnlyChannels").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("GraphType").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("GroupName").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ScrollPercentage").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataRangeMax").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataRangeMin").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Time").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Unit").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TimeScaleEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TimeLabelEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TimeGridEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TimeScale").Migrate());

            // Channels and the four data scale properties come after the time-axis settings, in
            // the order of these calls.
            properties.AddIfNotNull(PropertyFactory.GetProperty("Channels").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesFullCommon").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesFull").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesDivideCommon").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesDivide").Migrate());
            // The base Migrate appends Angle for every object, so Angle is removed here by name
            // once every other entry is in place.
            Utility.RemoveSpecificPropertyFromProperties(ref properties, "Angle");
            return x;
        }

        #endregion
    }
}
