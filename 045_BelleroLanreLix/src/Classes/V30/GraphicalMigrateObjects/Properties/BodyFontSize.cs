/*
 * Migrates the font size nested under the spreadsheet row setting into a BodyFontSize entry typed
 * as Int, following the braced path relative to the property navigator.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class BodyFontSize : BaseProperty, IMigrateProperty
    {
        public BodyFontSize(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{SpreadSheetRow}/SpreadSheetRow/{FontSize}", "BodyFontSize", PropertyValueType.Int);
        }
    }
}
