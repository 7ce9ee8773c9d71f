/*
 * Migrates the line color of the spreadsheet grid's GridBorder style through MigrateColor into an
 * entry named Border, following the nested braced path from the property navigator.
 */
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class IngredientViewerGridBorder : BaseProperty, IMigrateProperty
    {
        public IngredientViewerGridBorder(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateColor("{SpreadSheetGrid}/SpreadSheetGrid/{GridBorder}/LineStyle/{LineColor}", "Border");
        }
    }
}
