/*
 * Migrates a polyline and writes its type as PolyLine. Path is appended right after the base
 * properties. Stroke, arrow and cap follow only when the element has a Line property node. A
 * Polyline Type also makes the base skip Border.
 */
#region

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Polyline : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Polyline(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "PolyLine";
            var properties = x["Properties"] as List<object>;
            var path = PropertyFactory.GetProperty("Path").Migrate();
            properties.AddIfNotNull(path);
            // The stroke group depends only on the Line node existing, not on what it contains.
            // Path is added either way.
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
