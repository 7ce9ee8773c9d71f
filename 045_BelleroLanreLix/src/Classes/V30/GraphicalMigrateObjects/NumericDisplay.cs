/*
 * Converts a numeric display object into the dictionary form the migration produces. The base
 * class builds the common object dictionary, including a "Properties" list. Migrate then sets the
 * type name and appends each display-specific property that PropertyFactory yields, in a fixed
 * order. A property's Migrate may return null, and AddIfNotNull drops those, so a missing setting
 * leaves no entry rather than an empty one.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    class NumericDisplay : BaseGraphicObject
    {
        public NumericDisplay(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }

        public override IDictionary<string, object> Migrate()
        {
            // The base call must come first, because it creates the dictionary and its
            // "Properties" list that every later step writes into.
            var migrateObject = base.Migrate();

            migrateObject["Type"] = "NumericDisplay";

            // The list is the same object held in migrateObject, so items added here appear in the
            // returned dictionary without being stored back.
            var migratedProperties = migrateObject["Properties"] as List<object>;

            // Output order follows these calls; a property with no source data adds nothing and
            // the ones after it are still added.
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Text").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextLayout").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Font").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DisplayTextAsAsterisk").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DisplayLength").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("InputMode").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("OutOfRange").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Format").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ZeroSuppress").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DigitGrouping").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("IntegerDigits").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("FloatDigits").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("DisplayZero").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("OverwriteInputRange").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("InputMin").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("InputMax").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("CornerRadius").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ValueInt").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ShowImage").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("ImageID").Migrate());

            return migrateObject;
        }
    }
}
