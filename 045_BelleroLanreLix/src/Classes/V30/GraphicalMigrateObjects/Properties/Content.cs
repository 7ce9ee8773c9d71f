/*
 * Migrates the source object's Content property into a Content entry typed as Enum, locating it
 * with the property-ID query from Utility.CreatePropertyQuery; its value is not remapped here.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Content : BaseProperty, IMigrateProperty
    {
        public Content(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("Content"), "Content", PropertyValueType.Enum);
        }
    }
}
