/*
 * Gathers an object's per-state appearance into one StateProperties struct. A new
 * MigratePropertyFactory over the same navigator and current screen supplies each sub-property.
 * Their results are added in a fixed order: Fill, Border, Thickness, Font, Text, TextColor,
 * TextLayout, ShowImage and ImageID.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class StateProperties : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public StateProperties(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            MigratePropertyFactory propertyFactory = new MigratePropertyFactory(PropertyNavigator, CurrentScreen);
            List<object> values = new List<object>();
            // The result of GetProperty is called directly, so each of these names must resolve to
            // a property object; the fields appear in the order of these calls.
            values.AddIfNotNull(propertyFactory.GetProperty("Fill").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("Border").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("Thickness").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("Font").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("Text").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("TextColor").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("TextLayout").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("ShowImage").Migrate());
            values.AddIfNotNull(propertyFactory.GetProperty("ImageID").Migrate());
            return Utility.GetDictionary("StateProperties", PropertyValueType.Struct, values);
        }
    }
}
