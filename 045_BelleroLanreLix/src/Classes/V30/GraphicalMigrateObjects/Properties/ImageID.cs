/*
 * Reads the ImageID property as a string and passes it, with an empty second argument, to
 * Utility.GetImageDictionary. The result is returned unchanged.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ImageID : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ImageID(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            string strImageID = PropertyNavigator.GetStringValueFromProperty("ImageID");
            return Utility.GetImageDictionary(strImageID, "");
        }
    }
}
