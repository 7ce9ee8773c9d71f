/*
 * Migrates a pie shape. After the base Migrate builds the common properties, the type is set to
 * Pie. Start angle, end angle and fill are then appended in that order to the same Properties
 * list, each through AddIfNotNull.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Pie : BaseGraphicObject
    {
        public Pie(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Pie";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("StartAngle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("EndAngle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());

            return x;
        }

        #endregion
    }
}
