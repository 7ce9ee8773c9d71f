/*
 * Migrates a radio switch node into a RadioButton object. After the base properties it adds
 * GroupID and Selected. It then appends each state that has a trigger value and a property set,
 * named "Select" or "Unselect" by that value.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class RadioSwitch : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public RadioSwitch(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            newObject["Type"] = "RadioButton";
            var properties = newObject["Properties"] as List<object>;

            properties.AddIfNotNull(PropertyFactory.GetProperty("GroupID").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Selected").Migrate());
            // The query is built from CreatePropertyQuery("States") plus the fixed child path.
            // States are visited in document order, and incomplete ones are skipped without ending
            // the loop.
            var stateList = _objectNavigator.Select($"{Utility.CreatePropertyQuery("States")}/States/State");
            while (stateList.MoveNext())
            {
                var state = stateList.Current;
                if (state == null)
                {
                    continue;
                }
                var triggerNavigator = state.SelectNode("{Trigger}/PropertyTrigger/{Value}");
                if (triggerNavigator == null)
                {
                    continue;
                }
                // Convert.ToBoolean takes "True" or "False" in any letter case and throws
                // FormatException on other text. For example, "False" yields "Unselect".
                var isOn = Convert.ToBoolean(triggerNavigator.Value);
                var value = isOn ? "Select" : "Unselect";
                var stateProperty = state.SelectNode("{Properties}/PropertiesSet");
                if (stateProperty == null)
                {
                    continue;
                }

                var stateDict = new StateProperties(stateProperty) { CurrentScreen = _currentScreen }.Migrate();
                if (stateDict != null)
                {
                    stateDict["Name"] = value;
                    // The ?. drops state entries when Properties is not a List<object>. Names come
                    // only from the trigger, so two states triggered on true both appear as
                    // "Select".
                    properties?.Add(stateDict);
                }
            }
            return newObject;
        }
    }
}
