/*
 * Migrates the grid's vertical line colour from the nested LineColor path into an entry named
 * VerticalLine, using the base MigrateColor helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class VerticalLine : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public VerticalLine(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateColor("{GridVerticalLine}/LineStyle/{LineColor}", "VerticalLine");
        }
    }
}
