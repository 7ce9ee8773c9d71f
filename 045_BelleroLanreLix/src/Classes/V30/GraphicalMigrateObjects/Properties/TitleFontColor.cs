/*
 * Migrates the object's Foreground color into a TitleFontColor entry through MigrateColor, reading
 * the braced Foreground query relative to the property navigator.
 */
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class TitleFontColor : BaseProperty, IMigrateProperty
    {
        public TitleFontColor(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateColor("{Foreground}", "TitleFontColor");
        }
    }
}
