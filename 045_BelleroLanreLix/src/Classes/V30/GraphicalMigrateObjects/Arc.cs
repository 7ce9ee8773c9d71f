/*
 * Turns one arc element into the shared migrated dictionary. The base Migrate builds the common
 * property list, then the type is set to Arc and start and end angles are appended to that same
 * list. Stroke, arrow and cap settings follow only when the source element has a Line property
 * node, and an Arc Type also makes the base skip Border.
 */
#region

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Arc : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Arc(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Arc";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("StartAngle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("EndAngle").Migrate());
            // The stroke group depends only on the Line node being present; without it the arc
            // keeps just its angles and the base properties.
            if (_objectNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Line")) != null)
            {
                properties.AddIfNotNull(PropertyFactory.GetProperty("Stroke").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("StrokeArrow").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("Cap").Migrate());
            }

            return x;
        }

        #endregion
    }
}
