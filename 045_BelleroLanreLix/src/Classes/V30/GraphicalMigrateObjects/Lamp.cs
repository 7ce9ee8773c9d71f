/*
 * Migrates a lamp by turning each of its source states into a named property. The base properties
 * come first, then the On property. After that comes one entry for each State node that has both a
 * trigger value and a properties set. Each such entry is the StateProperties migration of that
 * set, renamed On or Off by the trigger's boolean value.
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
    internal class Lamp : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Lamp(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Lamp";
            var properties = x["Properties"] as List<object>;
            properties?.AddIfNotNull(PropertyFactory.GetProperty("On").Migrate()); // Automatically to States
            var states = _objectNavigator.Select(Utility.ConvertToXmlQuery("{States}/States/State"));

            foreach (XPathNavigator state in states)
            {
                var stateValueNode = state.SelectNode("{Trigger}/PropertyTrigger/{Value}");
                if (stateValueNode != null)
                {
                    // Convert.ToBoolean reads the text without regard to case, so True and true
                    // both give On. Text that is not a boolean literal throws FormatException.
                    string stateName = Convert.ToBoolean(stateValueNode.Value) ? "On" : "Off";
                    var propertiesNode = state.SelectNode("{Properties}/PropertiesSet");
                    if (propertiesNode != null)
                    {
                        var propertyValue =
                            new StateProperties(propertiesNode) {CurrentScreen = _currentScreen}.Migrate();
                        if (propertyValue != null)
                        {
                            // The new name replaces the one StateProperties gave, so two states
                            // with the same trigger value produce two entries with the same name.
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
