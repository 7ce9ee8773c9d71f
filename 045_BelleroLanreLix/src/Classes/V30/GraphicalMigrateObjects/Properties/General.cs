/*
 * Migrates general object settings: the group number, the on/off value, the linked screen, the
 * state variables, and the variable and state types. Most classes map one node to one key. Panel
 * resolves a panel number through the panel reader, the screen service and the panel-mapping list,
 * and creates a child screen when no panel of that name exists. State builds variable bindings
 * whose shape depends on VariableType, while StateType and VariableType return null when
 * VariableType is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class GroupID : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public GroupID(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("GroupID"), "GroupID", PropertyValueType.Int, null);
        }
    }

    internal class On : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public On(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // The On flag is emitted as the object's CurrentValue rather than under its own name.
            return MigrateProperty(Utility.CreatePropertyQuery("On"), "CurrentValue", PropertyValueType.BoolProperty, null);
        }
    }

    internal class Panel : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Panel(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // A bound panel is detected by a Binding element in the Panel node's inner XML. The
            // Panel node must exist, because this result is dereferenced without a check.
            bool haveConvertedBinding = PropertyNavigator.SelectNode("{Panel}").InnerXml.Contains("<Binding>");
            int? panelId = PropertyNavigator.GetNullableIntValueFromProperty("Panel");

            if (haveConvertedBinding)
            {
                string converterName = PropertyNavigator.GetStringValueFromProperty("{Panel}/Binding/{Converter}/ConverterBinding/{Name}");

                // Only an unconverted binding has its source value taken as the panel number. With
                // a named converter the plain Panel value is kept, and in both cases the result
                // goes through the final MigrateProperty call.
                if (converterName == null || converterName.Equals("None"))
                {
                    panelId = PropertyNavigator.GetNullableIntValueFromProperty("{Panel}/Binding/{Source}/PropertyBinding/{Value}");
                }
            }
            else if (panelId.HasValue && Utility.ServiceLocator.Resolve<Interfaces.V24.IPanelServiceReader>().Contains(panelId.Value))
            {
                // This branch is reached only for an unbound panel number that the panel reader
                // knows. The panel's name is compared case-insensitively with existing panel
                // screens, so Main matches MAIN.
                var panelName =
                    Utility.ServiceLocator.Resolve<Interfaces.V24.IPanelServiceReader>()[panelId.Value].PanelName;
                bool found = Utility.DomainLayer.ProjectService.TargetService.ScreenService.
                       GetElementNames(DomainLayer.Interface.ScreenDesignItemType.Panel).Any(x => x.Equals(panelName,
                          System.StringComparison.OrdinalIgnoreCase));
                // When no panel screen has that name, a child screen is created for the panel
                // number with an empty navigation path.
                if (!found)
                {
                    {
                        Utility.ServiceLocator.Resolve<Interfaces.V30.IMigrateServicePanel>()
                                  .CreateChildScreen(new Classes.V24.NavigationServiceReader.NavigationItem()
                                        {
                                            NavigationPath = string.Empty,
                                            PanelId = panelId.Value,
                                        });
                    }
                }
                // Searches for a mapping of the old panel number in the Contents folder; when none
                // is found, the original number is emitted as ScreenId.
                var preMappedId =
                    Utility.ServiceLocator.Resolve<Interfaces.V30.IMigrateServicePanel>().PanelIdMappings.Find(
                        x => x.OldPanelId == panelId.Value && x.PanelFolderPath.Equals("Contents"));
                Int32? mappedId = preMappedId == null ? panelId : preMappedId.NewPanelId;
                return Utility.GetDictionary("ScreenId", PropertyValueType.Int, mappedId);
            }

            // Fallback for unknown or missing panel numbers and for bound panels; panelId carries
            // the number worked out above.
            return MigrateProperty(Utility.CreatePropertyQuery("Panel"), "ScreenId", PropertyValueType.Int, panelId);
        }
    }

    internal class State : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public State(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Only the exact string Bit selects the bit list; any other type, such as Word, takes
            // the single-variable path. VariableType must be present, because its string is
            // compared directly.
            if (PropertyNavigator.GetStringValueFromProperty("{VariableType}").Equals("Bit"))
            {
                return GetBitVariablesDictionary();
            }
            else
            {
                return GetWordVariableDictionary();
            }
        }

        /// <summary>
        /// Wraps a variable name in a two-way variable binding. Expression holds the variable's id,
        /// or -1 when the variable service has no variable of that name, and the name also serves
        /// as FallbackValue.
        /// </summary>
        private Dictionary<string, object> CreateVariableBinding(string variableName)
        {
            var source = new Dictionary<string, object>();
            source.Add("Type", "IdentifierName");
            source.Add("ObjectType", "Variable");
            source.Add("VariableName", variableName);
            source.Add("Property", "Value");
            var variable = Utility.ServiceLocator.Resolve<Interfaces.V30.IMigrateServiceVariable>().GetVariableByName(variableName);
            int variableId = variable == null ? -1 : variable.Id;
            source.Add("Expression", variableId);

            var Binding = new Dictionary<string, object>()
            {
                {"Type", "Binding"},
                {"BindingType", "Variable"},
                {"Source", source},
                {"FallbackValue", variableName},
                {"Mode", "TwoWay"},
                {"Converter", null}
            };

            var currentState = new Dictionary<string, object>()
            {
                {"Name", "Variable"},
                {"Type", "VariableString"},
                {"Value", Binding}
            };

            return currentState;
        }

        private IDictionary<string, object> GetBitVariablesDictionary()
        {
            List<object> values = new List<object>();
            // Each BitItem inside the State binding's source object yields one entry, in document
            // order, holding one binding to the variable named by its Object property. With no
            // BitItems, Variables is an empty list.
            foreach (XPathNavigator bitItem in PropertyNavigator.Select(Utility.CreatePropertyQuery("State") + "/Binding/" + Utility.CreatePropertyQuery("Source") + "/PropertyBinding/" + Utility.CreatePropertyQuery("Object") + "/BitGroup/BitItem"))
            {
                values.Add(new Dictionary<string, object>()
				    {
					    {"Value", new List<object>()
						    {
							    CreateVariableBinding(bitItem.GetStringValueFromProperty("Object"))
						    }
					    }
				    });
            }

            return Utility.GetDictionary("Variables", PropertyValueType.StructList, PropertyValueType.List, values);
        }

        private IDictionary<string, object> GetWordVariableDictionary()
        {
            // Word and other non-bit types migrate the State node as a single VariableString under
            // the key Variable.
            return MigrateProperty(Utility.CreatePropertyQuery("State"), "Variable", PropertyValueType.VariableString, null);
        }
    }

    internal class StateType : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public StateType(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            XPathNavigator variableType = PropertyNavigator.SelectNode("{VariableType}");
            if (variableType == null)
            {
                return null;
            }
            // The key is prefixed with the variable type; for example, VariableType Bit with
            // StateType Range gives BitStateType = 2.
            return Utility.GetDictionary(variableType.Value + "StateType", PropertyValueType.Enum,
                GetStateValue(PropertyNavigator.GetStringValueFromProperty("StateType")));
        }

        private int GetStateValue(string stateType)
        {
            switch (stateType)
            {
                case "State":
                    return 0;
                case "Bit":
                    return 1;
                case "Range":
                    return 2;
                default:
                    // Any other StateType, including a missing one (which switches on null),
                    // throws rather than being given a default number.
                    throw new Exception("Invalid state type");
            }
        }
    }

    internal class VariableType : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public VariableType(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            XPathNavigator variableType = PropertyNavigator.SelectNode("{VariableType}");
            if (variableType == null)
            {
                return null;
            }
            int variableTypeInt;
            // Word maps to 1; every other value, Bit included, maps to 0.
            switch (variableType.Value)
            {
                case "Word":
                    variableTypeInt = 1;
                    break;
                default:
                    variableTypeInt = 0;
                    break;
            }

            return Utility.GetDictionary("VariableType", PropertyValueType.Enum, variableTypeInt);
        }
    }
}
