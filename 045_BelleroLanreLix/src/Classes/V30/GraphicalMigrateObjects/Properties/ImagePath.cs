/*
 * Reads the image ID nested under the Image property's ImageAttribute and turns it into an image
 * entry through Utility.GetImageDictionary.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ImagePath : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ImagePath(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            XPathNavigator navigator = PropertyNavigator.SelectNode("{Image}/ImageAttribute/{ImageID}");
            // Returns null instead of an entry when the nested ImageID node is absent.
            if (navigator == null)
            {
                return null;
            }
            return Utility.GetImageDictionary(navigator.Value, "");

        }
    }
}
