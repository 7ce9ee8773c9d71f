/*
 * Maps the text of the ColorMode property onto an integer ColorMode entry.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ColorMode : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ColorMode(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            // Status gives 0. Any other text gives 1, as does a missing navigator or node, because
            // the null-conditional chain yields null and null never equals Status.
            int phase = PropertyNavigator?.SelectSingleNode(Utility.CreatePropertyQuery("ColorMode"))?.Value == "Status" ? 0 : 1;

            return Utility.GetDictionary("ColorMode", PropertyValueType.Int, phase);
        }
    }
}
