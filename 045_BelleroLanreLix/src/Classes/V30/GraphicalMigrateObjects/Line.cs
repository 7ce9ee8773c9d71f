/*
 * Migrates a line element. The base properties come first and the type becomes Line. Stroke, arrow
 * and cap are appended only when the element has a Line property node, and Shadow and Path are
 * appended after them.
 */
#region

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Line : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Line(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Line";
            var properties = x["Properties"] as List<object>;
            // Without a Line property node, the output has no Stroke, StrokeArrow or Cap entries,
            // but Shadow and Path are still requested. A Line Type also makes the base skip
            // Border.
            if (_objectNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Line")) != null)
            {
                properties.AddIfNotNull(PropertyFactory.GetProperty("Stroke").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("StrokeArrow").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("Cap").Migrate());
            }

            properties.AddIfNotNull(PropertyFactory.GetProperty("Shadow").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Path").Migrate());
            return x;
        }

        #endregion
    }
}
