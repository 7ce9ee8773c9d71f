/*
 * Reads the Selected setting and emits it as a BoolProperty named CurrentValue, so the output name
 * differs from the source property name.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    class Selected : BaseProperty, IMigrateProperty
    {
        public Selected(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("Selected"), "CurrentValue", PropertyValueType.BoolProperty);
        }
    }
}
