/*
 * Builds a DisplaySettings struct from the nested ZoomLevel integer. The zoom level is paired with
 * a DisplayMode flag that is always false.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DisplaySettings : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DisplaySettings(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            // The selected node is used without a null check, so this path must be present.
            // ValueAsInt throws if the node's text is not an integer.
            int zoomLevel = PropertyNavigator.SelectNode("{DisplaySettings}/DisplaySettings/{ZoomLevel}").ValueAsInt;

            List<object> contents = new List<object>
            {
                Utility.GetDictionary("ZoomLevel", PropertyValueType.Int, zoomLevel),
                Utility.GetDictionary("DisplayMode", PropertyValueType.Bool, false)
            };
            return Utility.GetDictionary("DisplaySettings", PropertyValueType.Struct, contents);

        }
    }
}
