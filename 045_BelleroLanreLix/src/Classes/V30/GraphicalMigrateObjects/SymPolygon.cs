/*
 * Migrates a symmetric polygon. The base Migrate gives the common properties and the type is
 * renamed to SymPolygon. Fill and then Symmetric are appended to the base Properties list through
 * AddIfNotNull.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class SymPolygon : BaseGraphicObject
    {
        public SymPolygon(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "SymPolygon";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Symmetric").Migrate());
            return x;
        }

        #endregion
    }
}
