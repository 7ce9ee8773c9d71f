/*
 * Migrates a recipe list box node into a RecipeDropdownList object. After the base properties it
 * appends text colour, fill, display line count, corner radius, content and control ID.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class RecipeListBox : BaseGraphicObject
    {
        public RecipeListBox(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            // Assigned after base.Migrate, so it replaces any Type the base wrote.
            newObject["Type"] = "RecipeDropdownList";
            var properties = newObject["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("TextColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("NumberOfDisplayLine").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("CornerRadius").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Content").Migrate());
            // ControlID is added last, and the entries keep this call order in the list.
            properties.AddIfNotNull(PropertyFactory.GetProperty("ControlID").Migrate());
            return newObject;
        }
    }
}
