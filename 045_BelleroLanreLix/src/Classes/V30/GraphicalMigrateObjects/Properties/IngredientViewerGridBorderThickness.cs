/*
 * Migrates the thickness of the spreadsheet grid's GridBorder style into an entry named Thickness
 * typed as Int; it reads the same LineStyle node whose color IngredientViewerGridBorder migrates
 * as Border.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class IngredientViewerGridBorderThickness : BaseProperty, IMigrateProperty
    {
        public IngredientViewerGridBorderThickness(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{SpreadSheetGrid}/SpreadSheetGrid/{GridBorder}/LineStyle/{Thickness}", "Thickness", PropertyValueType.Int);
        }
    }
}
