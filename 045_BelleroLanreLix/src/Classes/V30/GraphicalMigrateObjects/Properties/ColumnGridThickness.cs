/*
 * Migrates the thickness of the spreadsheet grid's GridLine style into a ColumnGridThickness entry
 * typed as Int; it reads the same LineStyle node whose color ColumnGridColor migrates.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ColumnGridThickness : BaseProperty, IMigrateProperty
    {
        public ColumnGridThickness(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{SpreadSheetGrid}/SpreadSheetGrid/{GridLine}/LineStyle/{Thickness}", "ColumnGridThickness", PropertyValueType.Int);
      
        }
    }
}
