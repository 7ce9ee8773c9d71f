/*
 * Migrates a multi-state lamp into an N-StateLamp with a States list and an optional Invalid
 * state. The Extrabit property decides whether one extra usable state is treated as the invalid
 * one; in that case NumberOfStates is the State node count less one. The loop fills States with
 * the first NumberOfStates usable states and gives each a default Fill when it has none. It keeps
 * the next usable state as Invalid, and StateConditions is appended last.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class StateLamp : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public StateLamp(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "N-StateLamp";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("On").Migrate()); // Automatically changed to States
            properties.AddIfNotNull(PropertyFactory.GetProperty("State").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("StateType").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("VariableType").Migrate());
            var states = _objectNavigator.Select(Utility.ConvertToXmlQuery("{States}/States/State"));
            var extraBit = PropertyFactory.GetProperty("Extrabit").Migrate();
            bool isInValidBit = false;
            if (extraBit != null && extraBit.ContainsKey("Value"))
            {
                // The bit counts as set only when Extrabit migrates to a dictionary whose Value
                // text is exactly 1. A missing property or any other value leaves it clear.
                isInValidBit = extraBit["Value"].ToString() == "1";
            }
            // Example: 5 State nodes with the bit set give NumberOfStates 4, and with the bit
            // clear they give 5. The count includes State nodes that the loop later skips.
            var noOfStates = isInValidBit ? states.Count - 1 : states.Count;
            properties?.Add(Utility.GetDictionary("NumberOfStates", PropertyValueType.Int, noOfStates));
            properties.AddIfNotNull(extraBit);
            properties.AddIfNotNull(PropertyFactory.GetProperty("Priority").Migrate());

            var stateValues = new List<object>();
            // Counts down once for each state copied into States. Only states whose properties set
            // migrates to a non-null dictionary reduce it.
            int noOfIterations = noOfStates;
            IDictionary<string, object> stateLampState = null;
            foreach (var state in states)
            {
                var propertiesNode = ((XPathNavigator)state).SelectNode("{Properties}/PropertiesSet");
                if (propertiesNode != null)
                {
                    IDictionary<string, object> propertyValue =
                        new StateProperties(propertiesNode) {CurrentScreen = _currentScreen}.Migrate();
                    if (propertyValue != null)
                    {
                        List<object> prop = propertyValue["Value"] as List<object>;
                        //if fill does not contains in the list then we need to add default fill color
                        if (!prop.Any(p => (p as IDictionary<string, object>)["Name"].ToString() == "Fill"))
                        {
                            // The first state gets fill 26 and every later one gets 29, because
                            // noOfIterations equals noOfStates only before the first decrement.
                            prop.Add(Brush.GetColorNode("Fill",
                                noOfIterations == noOfStates ? 26 : 29));
                        }

                        // Reaching zero means every counted state is already stored. With the bit
                        // set, the current state becomes the Invalid candidate, and the loop stops
                        // either way. Example: with 5 usable states and the bit set, four are
                        // stored and the fifth is kept as Invalid.
                        if (noOfIterations == 0)
                        {
                            if (isInValidBit)
                            {
                                stateLampState = propertyValue;
                            }

                            break;
                        }

                        // Only the state's Value list is kept, wrapped in a new dictionary, so the
                        // Name from StateProperties is dropped.
                        stateValues.Add(new Dictionary<string, object> {{"Value", propertyValue["Value"]}});
                        noOfIterations--;
                    }
                }
            }

            properties?.Add(Utility.GetDictionary("States", PropertyValueType.StructList,
                PropertyValueType.List, stateValues));

            // Invalid is written only when the bit is set and a usable state remained after the
            // counted ones. If any State node was skipped, no Invalid entry appears.
            if (isInValidBit && stateLampState != null && stateLampState.ContainsKey("Value"))
                properties?.Add(Utility.GetDictionary("Invalid", PropertyValueType.Struct,
                    stateLampState["Value"]));

            properties.AddIfNotNull(PropertyFactory.GetProperty("StateConditions").Migrate());
            return x;
        }

        #endregion
    }
}
