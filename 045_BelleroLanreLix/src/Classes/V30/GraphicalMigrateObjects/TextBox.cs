/*
 * Migrates a text box. After the base dictionary is built, Type is set to TextBox. Text, Font and
 * TextLayout are always requested, while TextColor and Fill are requested only when the source has
 * the matching node.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    class TextBox : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public TextBox(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        public override IDictionary<string, object> Migrate()
        {
            var migrateObject = base.Migrate();

            migrateObject["Type"] = "TextBox";

            var migratedProperties = migrateObject["Properties"] as List<object>;

            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Text").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Font").Migrate());
            migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextLayout").Migrate());

            // TextColor is looked up under the Text node; without a TextColor node there, no
            // TextColor entry is added.
            if (_objectNavigator.SelectNode("{Text}/Text/{TextColor}") != null)
            {
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            }

            // Fill is checked with a property query on the object itself, not under Text, and is
            // skipped when that query finds nothing.
            if (_objectNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Fill")) != null)
            {
                migratedProperties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            }

            return migrateObject;
        }
    }
}
