/*
 * Reads the Thickness of the grid's vertical line style and emits it as the integer property
 * VerticalThickness, through the base class's MigrateProperty.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class VerticalThickness : BaseProperty, IMigrateProperty
    {
        public VerticalThickness(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{GridVerticalLine}/LineStyle/{Thickness}", "VerticalThickness", PropertyValueType.Int);
        }
    }
}
