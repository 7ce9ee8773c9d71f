/*
 * Migrates the ControlID property into a ControlID entry typed as Int; the bare Int comes from the
 * static import of PropertyValueType rather than from a qualified name.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Common.PropertyValueType;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ControlID : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ControlID(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ControlID"), "ControlID", Int);
        }
    }
}
