/*
 * Migrates a block trend node. It runs the base migration, sets Type to "BlockTrend" and appends
 * thirteen trend properties in a fixed order. A final "Angle" pass then runs over the finished
 * list.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class BlockTrend : BaseGraphicObject
    {
        public BlockTrend(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }
        public override IDictionary<string, object> Migrate()
        {
            // Must run first, because it builds the dictionary whose Properties list receives
            // every entry appended below.
            var newObject = base.Migrate();
            newObject["Type"] = "BlockTrend";
            // The as cast yields null if Properties is not a List<object>. The IDictionary indexer
            // throws KeyNotFoundException if the key is absent.
            var properties = newObject["Properties"] as List<object>;
            // Entries follow the base entries in call order. The sequence written here is the
            // sequence in the output list.
            properties.AddIfNotNull(PropertyFactory.GetProperty("DisplayMode").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DrawOnlyChannels").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("NumberOfDataPoints").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataRangeMax").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataRangeMin").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("HScaleEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("HGridEnabled").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("HScale").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Channels").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesFullCommon").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesFull").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesDivideCommon").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataScalesDivide").Migrate());
            
            // Runs after every append, so it sees the base entries and all thirteen added above.
            // The list is passed by ref, so the method may replace the local reference.
            Utility.RemoveSpecificPropertyFromProperties(ref properties, "Angle");

            return newObject;
        }
    }
}
