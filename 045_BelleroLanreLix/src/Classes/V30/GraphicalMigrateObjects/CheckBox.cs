/*
 * Migrates a check box node. After the base properties and the On property, it migrates each state
 * under States through StateProperties. A state is used only if both its trigger value and its
 * property set are present, and it is named "On" or "Off" by that trigger.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class CheckBox : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public CheckBox(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            newObject["Type"] = "CheckBox";
            var properties = newObject["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("On").Migrate());
            // State elements are visited in document order. A state missing its trigger or
            // property set is skipped without ending the loop.
            var stateList = _objectNavigator.Select(Utility.ConvertToXmlQuery("{States}/States/State"));
            while (stateList.MoveNext())
            {
                var state = stateList.Current;
                if (state == null)
                {
                    continue;
                }
                var triggerNavigator = state.SelectSingleNode(Utility.ConvertToXmlQuery("{Trigger}/PropertyTrigger/{Value}"));
                if (triggerNavigator == null)
                {
                    continue;
                }
                // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
                // FormatException on other text, which aborts the whole migration. For example,
                // "true" yields the name "On".
                var isOn = Convert.ToBoolean(triggerNavigator.Value);
                var value = isOn ? "On" : "Off";
                var stateProperty = state.SelectSingleNode(Utility.ConvertToXmlQuery("{Properties}/PropertiesSet"));
                if (stateProperty == null)
                {
                    continue;
                }

                // The screen held by the base class is set before Migrate runs. The Name written
                // afterwards overwrites any name the state dictionary carries. Two states with the
                // same trigger value are both appended under the same name.
                var stateDict = new StateProperties(stateProperty) { CurrentScreen = _currentScreen }.Migrate();
                if (stateDict != null)
                {
                    stateDict["Name"] = value;
                    properties.Add(stateDict);
                }
            }
            return newObject;
        }
    }
}
