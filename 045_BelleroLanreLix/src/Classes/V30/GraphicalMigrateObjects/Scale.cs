/*
 * Migrates a scale object, choosing between a bar scale and a circle scale from its ScaleType.
 * After the base dictionary is built, Migrate reads ScaleType and sets Type. It then appends the
 * scale and label properties, the angle properties for circle scales only, and the line properties
 * only when a Line node exists.
 */
namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
    using Bellero.LanreLix.Common;
    using Bellero.SharedInterfaces.Interfaces;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.XPath;

    class Scale : BaseGraphicObject
    {
        /// <summary>
        /// Holds the object's navigator so that Migrate can read ScaleType and check for the Line
        /// node.
        /// </summary>
        private readonly XPathNavigator _objectNavigator;

        public Scale(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        public override IDictionary<string, object> Migrate()
        {
            var migrateObject = base.Migrate();

            var scaleType = _objectNavigator.GetIntValueFromProperty("{Scale}/ScaleAttribute/{ScaleType}");

            // A ScaleType of 0 or 1 gives BarScale and 2 gives CircleScale. Any other value, such
            // as 3, throws, so nothing is returned for this object.
            if(scaleType == 1 || scaleType == 0)
            {
                migrateObject["Type"] = "BarScale";
            }
            else if(scaleType == 2)
            {
                migrateObject["Type"] = "CircleScale";
            }
            else
            {
                throw new Exception("Invalid scale type");
            }

            var migratedProperties = migrateObject["Properties"] as List<object>;

            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ScaleAttribute").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("IsScaleLabel").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("LabelAttribute").Migrate());
           
            // Only circle scales get StartAngle and EndAngle.
            if(scaleType == 2)
            {
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("StartAngle").Migrate());
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("EndAngle").Migrate());
            }


            // Stroke, StrokeArrow and Cap are requested only when the object has a Line node.
            if (_objectNavigator.SelectNode("{Line}") != null)
            {
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Stroke").Migrate());
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("StrokeArrow").Migrate());
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Cap").Migrate());
            }

            return migrateObject;
        }
    }
}
