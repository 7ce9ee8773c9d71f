/*
 * Migrates a switch by turning each of its states that has a trigger value and a property set into
 * a StateProperties entry. Each entry is named Press when the trigger value is true and Release
 * otherwise. The entries are appended to the base dictionary's Properties list in state order.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    class Switch : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Switch(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        public override IDictionary<string, object> Migrate()
        {
            var migrateObject = base.Migrate();

            migrateObject["Type"] = "Switch";

            var migratedProperties = migrateObject["Properties"] as List<object>;

            foreach (XPathNavigator state in _objectNavigator.Select(Utility.ConvertToXmlQuery("{States}/States/State")))
            {
                var triggerNav = state.SelectNode("{Trigger}/PropertyTrigger/{Value}");

                // States without a trigger value are skipped entirely, as are states without a
                // property set below.
                if (triggerNav != null)
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; other text,
                    // such as "1", throws a FormatException.
                    string triggerValue = Convert.ToBoolean(triggerNav.Value) ? "Press" : "Release";

                    var propertyNavigator = state.SelectNode("{Properties}/PropertiesSet");
                    
                    if (propertyNavigator != null)
                    {
                        // The switch's current screen is passed on to StateProperties through its
                        // CurrentScreen property.
                        var properties = new StateProperties(propertyNavigator) { CurrentScreen = _currentScreen }.Migrate();

                        if (properties != null)
                        {
                            properties["Name"] = triggerValue;

                            migratedProperties.Add(properties);
                        }
                    }
                }
            }

            return migrateObject;
        }
    }
}
