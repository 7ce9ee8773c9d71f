/*
 * Migrates the font size nested under the spreadsheet column header setting into a TitleFontSize
 * entry typed as Int; BodyFontSize reads the matching value under the spreadsheet row.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class TitleFontSize : BaseProperty, IMigrateProperty
    {
        public TitleFontSize(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{SpreadSheetColumnHeader}/SpreadSheetColumnHeader/{FontSize}", "TitleFontSize", PropertyValueType.Int);
        }
    }
}
