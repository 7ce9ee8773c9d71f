/*
 * Derives a ScrollDirection enum from the panel-level ScrollH and ScrollV flags, which are read by
 * absolute paths from the document root and must both parse as booleans.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Common.PropertyValueType;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ScrollDirection : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ScrollDirection(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var scrollH = bool.Parse(PropertyNavigator.SelectNode("/SoImagine/Services/Panel/Property[@ID='ScrollH']").Value);
            var scrollV = bool.Parse(PropertyNavigator.SelectNode("/SoImagine/Services/Panel/Property[@ID='ScrollV']").Value);
            int value = 0;

            if (!scrollH)
                value = 2;

            // The vertical check runs last and wins. Both flags enabled gives 0, only vertical
            // gives 2, only horizontal gives 1, and neither gives 1.
            if (!scrollV)
                value = 1;

            return Utility.GetDictionary("ScrollDirection", Enum, value);
        }
    }
}
