/*
 * Migrates a Bezier shape node. It runs the base migration, sets Type, and appends the Path
 * property. It adds the stroke properties only when the source node carries a Line property.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Bezier : BaseGraphicObject
    {
        /// <summary>
        /// Kept so Migrate can query the source node for the Line property after construction.
        /// </summary>
        private readonly XPathNavigator _objectNavigator;
        public Bezier(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            newObject["Type"] = "Bezier";
            var properties = newObject["Properties"] as List<object>;
            var pathDict = PropertyFactory.GetProperty("Path").Migrate();
            properties.AddIfNotNull(pathDict);
            // handle the bezier line arrow, only when bezier type is Line
            if (_objectNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Line")) != null)
            {
                // Stroke, StrokeArrow and Cap are appended in this order, after Path. A curve
                // without a Line node ends with Path as its last entry.
                properties.AddIfNotNull(PropertyFactory.GetProperty("Stroke").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("StrokeArrow").Migrate());
                properties.AddIfNotNull(PropertyFactory.GetProperty("Cap").Migrate());
            }
            return newObject;
        }
    }
}
