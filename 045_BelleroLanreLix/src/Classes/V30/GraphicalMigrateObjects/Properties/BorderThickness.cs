/*
 * Migrates a border thickness as an integer BorderThickness entry. The source path depends on the
 * name of the element the navigator sits on.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class BorderThickness : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public BorderThickness(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // An element named Grid reads the border path directly. Any other element reads it
            // under the nested SpreadSheetGrid path.
            if (PropertyNavigator.Name.Equals("Grid"))
            {
                return MigrateProperty("{GridBorder}/LineStyle/{Thickness}", "BorderThickness", PropertyValueType.Int);
            }

            return MigrateProperty("{SpreadSheetGrid}/SpreadSheetGrid/{GridBorder}/LineStyle/{Thickness}", "BorderThickness", PropertyValueType.Int);
        }
    }
}
