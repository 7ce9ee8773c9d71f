/*
 * Copies the IsScaleLabel property into a Boolean entry renamed ScaleLabel. It passes the property
 * query, output name and type to the base MigrateProperty helper.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class IsScaleLabel : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public IsScaleLabel(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("IsScaleLabel"), "ScaleLabel", PropertyValueType.Bool);
        }
    }
}
