/*
 * Migrates a dropdown list element. The base Migrate builds the common properties, and this
 * override renames the type to DropdownList. It then appends fill, selection index and value,
 * visible line count, list items, corner radius, text color and font to the base Properties list,
 * in that order.
 */
#region

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class DropdownList : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public DropdownList(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "DropdownList";
            // The list comes from the base result, so these entries follow the base ones. Each is
            // fetched by name from the factory that the base constructor built for this element.
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectedIndex").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectedValue").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("NumberOfDisplayLine").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ListItems").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("CornerRadius").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Font").Migrate());

            return x;
        }

        #endregion
    }
}
