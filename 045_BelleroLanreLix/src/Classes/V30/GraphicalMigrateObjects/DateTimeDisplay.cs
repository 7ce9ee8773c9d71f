/*
 * Migrates a date/time display element. After the base Migrate produces the common entries, the
 * type becomes DateTimeDisplay. Fill, text and its styling, input and range settings, the
 * date/time format and value, and the image options are then appended to the base Properties list
 * in a fixed order.
 */
#region

using System.Collections.Generic;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class DateTimeDisplay : BaseGraphicObject
    {
        public DateTimeDisplay(System.Xml.XPath.XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "DateTimeDisplay";
            // Each entry is fetched by name from the shared property factory and passed through
            // AddIfNotNull. The order of these calls is the order the entries take in the output,
            // after the base entries.
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Text").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TextLayout").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Font").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DisplayTextAsAsterisk").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("InputMode").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("OutOfRange").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DateTimeFormat").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ValueDateTime").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowImage").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ImageID").Migrate());
            return x;
        }

        #endregion
    }
}
