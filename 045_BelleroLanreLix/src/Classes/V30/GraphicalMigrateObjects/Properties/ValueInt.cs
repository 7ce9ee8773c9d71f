/*
 * Migrates the object's Value setting into a CurrentValue entry of type IntProperty, the integer
 * counterpart of ValueDateTime and ValueString, which share its query and target name.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ValueInt : BaseProperty, IMigrateProperty
    {
        public ValueInt(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{Value}", "CurrentValue", PropertyValueType.IntProperty);
        }
    }
}
