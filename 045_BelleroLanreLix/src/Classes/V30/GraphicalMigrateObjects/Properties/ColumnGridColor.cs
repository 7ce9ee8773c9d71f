/*
 * Migrates the line color of the spreadsheet grid's GridLine style into a ColumnGridColor entry
 * through MigrateColor, following the nested braced path from the property navigator.
 */
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ColumnGridColor : BaseProperty, IMigrateProperty
    {
        public ColumnGridColor(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateColor("{SpreadSheetGrid}/SpreadSheetGrid/{GridLine}/LineStyle/{LineColor}", "ColumnGridColor");
        }
    }
}
