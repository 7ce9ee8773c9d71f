/*
 * Migrates a toggle switch by converting its source states into named On and Off entries. The base
 * properties and the On property come first. Each State node under the States property is then
 * read. A node with both a trigger value and a properties set contributes its StateProperties
 * migration, renamed by whether the trigger parses as true.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class ToggleSwitch : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public ToggleSwitch(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "ToggleSwitch";
            var properties = x["Properties"] as List<object>;
            properties?.AddIfNotNull(PropertyFactory.GetProperty("On").Migrate()); // Automatically changed to States
            // The query is the States property query followed by /States/State, so it selects
            // State nodes inside that property. If there are no State nodes, no state entries are
            // added.
            var states = _objectNavigator.Select(Utility.CreatePropertyQuery("States") + "/States/State");

            foreach (XPathNavigator state in states)
            {
                var stateValueNode = state.SelectNode("{Trigger}/PropertyTrigger/{Value}");
                if (stateValueNode != null)
                {
                    // A value that is not a boolean literal makes Convert.ToBoolean throw
                    // FormatException. Case is ignored, so True and true both give On.
                    string stateName = Convert.ToBoolean(stateValueNode.Value) ? "On" : "Off";
                    var propertiesNode = state.SelectNode("{Properties}/PropertiesSet");
                    if (propertiesNode != null)
                    {
                        var propertyValue =
                            new StateProperties(propertiesNode) {CurrentScreen = _currentScreen}.Migrate();
                        if (propertyValue != null)
                        {
                            propertyValue["Name"] = stateName;
                            properties?.Add(propertyValue);
                        }
                    }
                }
            }
            return x;
        }

        #endregion
    }
}
