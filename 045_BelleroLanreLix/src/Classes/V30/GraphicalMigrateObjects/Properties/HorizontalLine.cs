/*
 * Migrates the grid's horizontal line colour from the nested LineColor path into an entry named
 * HorizontalLine, using the base MigrateColor helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class HorizontalLine : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public HorizontalLine(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateColor("{GridHorizontalLine}/LineStyle/{LineColor}", "HorizontalLine");
        }
    }
}
