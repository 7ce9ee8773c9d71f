/*
 * Migrates the ImageIndex property into an integer entry named ImageNumber.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ImageIndex : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ImageIndex(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            int intIndex = PropertyNavigator.GetIntValueFromProperty("ImageIndex");
            // A zero index becomes 1, so both 0 and 1 give 1. Other values, such as 3, pass
            // through unchanged.
            return Utility.GetDictionary("ImageNumber", PropertyValueType.Int, (intIndex == 0) ? 1 : intIndex);
        }
    }
}
