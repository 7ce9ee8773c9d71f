/*
 * Migrates the object's Value setting into a CurrentValue entry of type StringProperty, the text
 * counterpart of ValueDateTime and ValueInt, which share its query and target name.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ValueString : BaseProperty, IMigrateProperty
    {
        public ValueString(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{Value}", "CurrentValue", PropertyValueType.StringProperty);
        }
    }
}
