/*
 * Builds the migrated form of an arch shape from the base dictionary. The type is renamed to Arch,
 * and start and end angles, inside radius and fill are appended to the Properties list the base
 * created.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Arch : BaseGraphicObject
    {
        public Arch(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }
        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Arch";
            // The cast relies on the base Migrate storing Properties as a List<object>, so the
            // entries added here follow every base entry.
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("StartAngle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("EndAngle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("InsideRadius").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());

            return x;
        }
        #endregion
    }
}
