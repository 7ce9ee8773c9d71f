/*
 * Migrates the grid's horizontal line thickness from the nested Thickness path into an integer
 * HorizontalThickness entry, using the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class HorizontalThickness : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public HorizontalThickness(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{GridHorizontalLine}/LineStyle/{Thickness}", "HorizontalThickness", PropertyValueType.Int);
        }
    }
}
