/*
 * Migrates an ellipse. The common properties come from the base Migrate, and the type becomes
 * Ellipse. The only shape-specific entry, Fill, is then appended to the base Properties list
 * through AddIfNotNull.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Ellipse : BaseGraphicObject
    {
        public Ellipse(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Ellipse";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
           
            return x;
        }

        #endregion
    }
}
