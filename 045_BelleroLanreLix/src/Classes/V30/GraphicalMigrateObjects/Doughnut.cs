/*
 * Migrates a doughnut shape. The base Migrate supplies the common properties and the type is
 * renamed to Doughnut. Fill and then InsideRadius are fetched from the shared property factory and
 * appended to that same Properties list.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Doughnut : BaseGraphicObject
    {
        public Doughnut(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Doughnut";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("InsideRadius").Migrate());
            return x;
        }

        #endregion
    }
}
