/*
 * Migrates an ingredient viewer node. It runs the base migration, sets Type to "IngredientViewer"
 * and appends twenty-five viewer properties through PropertyFactory in a fixed order. A final
 * "Angle" pass then runs over the complete list. Every added value is produced by a property
 * object's own Migrate call.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class IngredientViewer : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;
        public IngredientViewer(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        public override IDictionary<string, object> Migrate()
        {
            // Builds the dictionary and its Properties list. The Type assignment that follows
            // replaces whatever Type the base wrote.
            var newObject = base.Migrate();
            newObject["Type"] = "IngredientViewer";
            var properties = newObject["Properties"] as List<object>;
            // Entries go into the list in call order. Width and visibility flags come first, then
            // grid, border, fill and font settings, then the viewer grid border pair and Columns.
            // The alternating body colours and the Same/Different comparison colours come last.
            properties.AddIfNotNull(PropertyFactory.GetProperty("ActualWidth").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowTitle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowSort").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowComparedValue").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowComparedResult").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColumnGridThickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColumnGridColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Border").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BorderThickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TitleFontColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TitleFontSize").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFontSize").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TextFontType").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("IngredientViewerGridBorderThickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("IngredientViewerGridBorder").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Columns").Migrate());
            // The two body colour sets are appended as pairs, each fill immediately before its
            // matching font colour. The Same and Different pairs below follow the same pattern.
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFill1").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFontColor1").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFill2").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFontColor2").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SameFill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SameFontColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DifferentFill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DifferentFontColor").Migrate());
            
            // Runs after every append, so it acts on the base entries and all twenty-five added
            // above. The list goes by ref, which lets the method replace the local reference.
            Utility.RemoveSpecificPropertyFromProperties(ref properties, "Angle");
            
            return newObject;
        }
    }
}
