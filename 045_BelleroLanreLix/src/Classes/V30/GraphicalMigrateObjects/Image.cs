/*
 * Migrates an image element. The base Migrate gives the common properties, and the type is renamed
 * to Image. The image path, proportional mode and fill are then appended in that order to the base
 * Properties list.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Image : BaseGraphicObject
    {
        public Image(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Image";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("ImagePath").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ProportionalMode").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            return x;
        }

        #endregion
    }
}
