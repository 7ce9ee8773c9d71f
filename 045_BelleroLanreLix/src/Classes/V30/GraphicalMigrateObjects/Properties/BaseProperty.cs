/*
 * Turns the property nodes of an XML-described graphical object into name/type/value dictionaries,
 * and turns any nested binding into a structured binding dictionary. Derived classes hold a
 * navigator on the object's XML and may move it deeper with AssignNavigator. They then call
 * MigrateProperty or MigrateColor for each property. MigrateProperty converts a plain node value
 * with ConvertTo, but when the node's inner XML mentions "Binding" it hands off to
 * MigratePropertyBinding. That method reads the PropertyBinding source, branches on its
 * ObjectType, and resolves names to ids through project services; graphical-object sources go
 * through GetPropertyBindingDetails and CreateBindingDictionary. CurrentScreen should be set
 * before migrating, since graphical-object bindings only get screen details when it is non-null.
 */
using Bellero.DomainLayer.Interface.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using LanreLix;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Abstract base for property migrators; it holds the navigator and screen state that all the
    /// migrate helpers read.
    /// </summary>
    internal abstract class BaseProperty
    {
        /// <summary>
        /// Resolved once in the constructor; GetPropertyBindingDetails uses it to map binding
        /// fields and to look up parent object types.
        /// </summary>
        private readonly IPropertyMapperService _propertyMapper;
        /// <summary>
        /// Passed on to Brush by MigrateColor and to MigratePropertyBinding; when it is null,
        /// graphical-object bindings get no PanelId or Type.
        /// </summary>
        public IScreen CurrentScreen
        {
            get;
            set;
        }

        protected object DefaultValue
        {
            get;
            set;
        }

        protected object MaximumValue
        {
            get;
            set;
        }

        protected object MinimumValue
        {
            get;
            set;
        }

        /// <summary>
        /// Every relative XPath query starts from this node, so after AssignNavigator succeeds,
        /// later lookups resolve from the new, deeper node.
        /// </summary>
        protected XPathNavigator PropertyNavigator
        {
            get;
            set;
        }

        /// <summary>
        /// The service locator must already have IPropertyMapperService registered, because
        /// resolution happens here and not lazily.
        /// </summary>
        protected BaseProperty(XPathNavigator propertyNavigator)
        {
            PropertyNavigator = propertyNavigator;
            _propertyMapper = Utility.ServiceLocator.Resolve<IPropertyMapperService>();
        }

        /// <summary>
        /// Converts xmlPath with Utility.ConvertToXmlQuery and moves PropertyNavigator to the first
        /// match. When the navigator is null or nothing matches, it returns false and leaves the
        /// navigator where it was, so the caller can skip a missing section.
        /// </summary>
        protected bool AssignNavigator(string xmlPath)
        {
            var newPropertyNavigator = PropertyNavigator?.SelectSingleNode(Utility.ConvertToXmlQuery(xmlPath));
            if (newPropertyNavigator == null)
            {
                return false;
            }

            PropertyNavigator = newPropertyNavigator;
            return true;
        }

        /// <summary>
        /// Delegates to a Brush built on the current navigator and screen, then overwrites the Name
        /// key with the caller's name; a null Brush result is returned as is.
        /// </summary>
        protected IDictionary<string, object> MigrateColor(string xmlPath, string name)
        {
            var result = new Brush(PropertyNavigator) { CurrentScreen = CurrentScreen }.Migrate(xmlPath);
            if (result != null)
            {
                result["Name"] = name;
            }
            return result;
        }

        /// <summary>
        /// Same as the overload below, but it queries the given navigator and has no default, so a
        /// missing node always yields null.
        /// </summary>
        protected IDictionary<string, object> MigrateProperty(XPathNavigator propertyNavigator, string xmlPath, string name, PropertyValueType type)
        {
            // A node whose inner XML contains the text "Binding" anywhere is treated as bound, and
            // the binding dictionary (possibly null) becomes the value instead of a converted
            // scalar.
            var property = propertyNavigator?.SelectSingleNode(Utility.ConvertToXmlQuery(xmlPath));
            return property != null ?
                Utility.GetDictionary(name, type, property.InnerXml.Contains("Binding") ? MigratePropertyBinding(xmlPath, propertyNavigator, CurrentScreen, type) : property.Value.ConvertTo(type)) :
                null;
        }

        /// <summary>
        /// The default applies only when the node is missing; it is passed through without
        /// ConvertTo, and a null default makes the result null.
        /// </summary>
        protected IDictionary<string, object> MigrateProperty(string xmlPath, string name, PropertyValueType type, object defaultValue = null)
        {
            var property = PropertyNavigator?.SelectSingleNode(Utility.ConvertToXmlQuery(xmlPath));
            return property != null ?
                Utility.GetDictionary(name, type, property.InnerXml.Contains("Binding") ? MigratePropertyBinding(xmlPath, PropertyNavigator, CurrentScreen, type) : property.Value.ConvertTo(type)) :
                defaultValue != null ? Utility.GetDictionary(name, type, defaultValue) : null;
        }

        /// <summary>
        /// Splits on dots and nests one level per segment, for example "On.Visible" becomes
        /// {Name:"On", Property:{Name:"Visible"}}; a path without dots gives a single Name entry.
        /// </summary>
        private static IDictionary<string, object> CreateBindingDictionary(string destinationPath)
        {
            var dot = destinationPath.Split('.');
            if (dot.Length == 1)
            {
                return new Dictionary<string, object>
                {
                    {"Name", dot[0]}
                };
            }

            return new Dictionary<string, object>
            {
                {"Name", dot[0]},
                {"Property", CreateBindingDictionary(string.Join(".", dot, 1, dot.Length - 1))}
            };
        }

        /// <summary>
        /// Returns the last dotted segment of the object path as the bound object name, paired with
        /// the nested property dictionary, or null when the field is mapped to "NonBindable". For
        /// example, "A.B.C" gives a parent key of "A.C" and a name of "C", while paths with fewer
        /// than three segments use the whole path as the key.
        /// </summary>
        private Tuple<string, IDictionary<string, object>> GetPropertyBindingDetails(string objectFullPath, string field)
        {
            var nameTokens = objectFullPath?.Split('.');
            var parentNameAlt = (nameTokens?.Length ?? 0) >= 3 ? nameTokens[0] + "." + nameTokens.Last() : objectFullPath;
            var propertyName = nameTokens?.Last();

            string propertyField;
            // Paths marked "[Undefined]" skip the mapper and use the raw field, defaulting an
            // empty field to "Value"; otherwise an unmapped field falls back to itself.
            if (!objectFullPath.StartsWith("[Undefined]"))
            {
                propertyField = _propertyMapper.GetMappedPropertyByParentName(parentNameAlt, field) ?? field;
            }
            else
            {
                propertyField = String.IsNullOrEmpty(field) ? "Value" : field;
            }
            // The null return makes MigratePropertyBinding discard the whole binding after logging
            // the unsupported field.
            if (propertyField.Equals("NonBindable"))
            {
                Helper.Log(EventLogEntryType.Information, $"3.0 does not support '{field}' binding");
                FileLogger.Log(EventLogEntryType.Information, "3.0 and above does not support '" + field + "' binding");
                return null;
            }
            var parentType = _propertyMapper.GetParentTypeByName(parentNameAlt);

            // A parent keyed as "Container" is replaced by the type the mapper reports for it.
            if (parentNameAlt == "Container")
            {
                if (parentType.Equals("ZoomCanvas"))
                {
                    parentNameAlt = parentType;
                }
                else
                {
                    parentNameAlt = parentType;
                }
            }
            // The sixth dotted segment, when present, selects a state and becomes a prefix of the
            // field path.
            var changeValue = objectFullPath.Split('.').ElementAtOrDefault(5);

            // For example, field "Visible" with segment "@State[0]" gives "On.Visible", and any
            // other segment gives "Off.Visible"; switches use Press and Release in the same way.
            if (changeValue != null && (parentType == "Lamp" || parentType == "CheckBox" || parentType == "ToggleSwitch"))
            {
                propertyField = (changeValue == "@State[0]" ? "On" : "Off") + "." + propertyField;
            }
            else if (changeValue != null && parentType == "Switch")
            {
                propertyField = (changeValue == "@State[0]" ? "Press" : "Release") + "." + propertyField;
            }
            else if (changeValue != null && parentType == "StateLamp")
            {
                // For example, "@State[2]" with field "Visible" becomes "States[2].Visible", which
                // CreateBindingDictionary then nests as States[2] → Visible.
                propertyField = changeValue.Replace("State", "States").Replace("@", "") + "." + propertyField;
            }

            return new Tuple<string, IDictionary<string, object>>(propertyName, CreateBindingDictionary(propertyField));
        }

        /// <summary>
        /// Return dictionary with binding details
        /// </summary>
        /// <param name="xmlPath">Property xml path</param>
        /// <param name="propertyNavigator">current node being migrated</param>
        /// <param name="screen">current screen</param>
        /// <param name="type">resultant 3.0 return type</param>
        /// <returns>mapped result</returns>
        private Dictionary<string, object> MigratePropertyBinding(string xmlPath, XPathNavigator propertyNavigator, IScreen screen, PropertyValueType type)
        {
            #region Object Binding

            // The binding lives under a child "Binding" element of the property node; when either
            // it or its PropertyBinding source is absent, the binding yields null.
            var bindingNode = propertyNavigator.SelectSingleNode(Utility.ConvertToXmlQuery(xmlPath) + "/Binding");
            var sourceNode = bindingNode?.SelectNode("{Source}/PropertyBinding");
            if (sourceNode == null)
            {
                return null;
            }

            // The source's Value becomes the FallbackValue unless a branch below replaces it.
            var bindingType = sourceNode.GetStringValueFromProperty("ObjectType");
            var field = sourceNode.GetStringValueFromProperty("Field");
            var uiFallbackValue = sourceNode.GetStringValueFromProperty("Value");
            // This is written to the result only when the final binding type is "Alarm".
            var alarmBindObjectType = string.Empty;

            //7.40: Ignore any binding with "ParentFrame" as object name
            if (field.Contains("ParentFrame."))
            {
                FileLogger.Log(EventLogEntryType.Information, "3.0 and above does not support 'ParentFrame' binding. Following binding is discarded : " + field);
                return null;
            }

            // Collects the source description that ends up under the "Source" key; each case fills
            // it with its own keys.
            var onUi = new Dictionary<string, object>();
            switch (bindingType)
            {
                // When the details come back null (a non-bindable field), the binding is dropped
                // entirely.
                case "GraphicalObject":
                    bindingType = "GraphicObject";

                    var propertyBindingDetails = GetPropertyBindingDetails(sourceNode.GetStringValueFromProperty("Object"), field);
                    if (propertyBindingDetails != null)
                    {
                        onUi.Add("Name", propertyBindingDetails.Item1);
                        onUi.Add("Property", propertyBindingDetails.Item2);
                        if (screen != null)
                        {
                            onUi.Add("PanelId", screen.Id.ToString());
                            onUi.Add("Type", screen.Type);
                        }
                    }
                    else
                    {
                        return null;
                    }

                    break;

                #region Variable

                case "Variable":
                    // An "[Undefined]" prefix is 11 characters long and is stripped for the stored
                    // name, with Expression -1 marking an unresolved variable.
                    var variableName = Utility.GetRefinedVariableName(sourceNode.GetStringValueFromProperty("Object"));
                    // The indirect check runs on the name without the prefix, so an undefined
                    // variable can still be flagged indirect and skip the identifier keys below.
                    var variableIndirect = variableName.Replace("[Undefined]", string.Empty).IsArrayIndirect();

                    if (variableName.StartsWith("[Undefined]"))
                    {
                        onUi.Add("VariableName", variableName.Remove(0, 11));
                        onUi.Add("Expression", -1);
                    }
                    else if (variableIndirect)
                    {
                        // Indirect array access is stored only as a converted expression ending in
                        // ".Value", with no VariableName or id.
                        variableName = Utility.Convertv24ExpressionTov30(variableName);

                        onUi["IsArrayIndirect"] = true;
                        onUi["Expression"] = variableName.EndsWith(".Value", StringComparison.InvariantCultureIgnoreCase) ? variableName : variableName + ".Value";
                    }
                    else
                    {
                        onUi.Add("VariableName", variableName);

                        //< 7.40 SP9: expression will contain varia ble id.
                        var migrateServiceVariable = Utility.ServiceLocator.Resolve<IMigrateServiceVariable>();
                        // The id defaults to -1 when no variable with this exact name exists.
                        var v30Variable = migrateServiceVariable.GetVariableByName(variableName);
                        var id = -1;
                        if (v30Variable != null)
                        {
                            id = v30Variable.Id;
                        }
                        else if (variableName.Contains("[") && variableName.Contains("*"))
                        {
                            var baseVariableName = variableName.Remove(variableName.IndexOf('['));

                            v30Variable = migrateServiceVariable.GetVariableByName(baseVariableName);
                            // This runs only when the base variable's data type exposes its
                            // ArrayDimensions as a List<IDimension>; otherwise v30Variable stays
                            // as the base variable.
                            if (Utility.DomainLayer.ProjectService.VariableTypeService.GetVariableTypeByName(v30Variable?.DataType)?.ArrayDimensions is List<IDimension> arrayDimensions)
                            {
                                var actualIndex = variableName.Substring(variableName.IndexOf('[') + 1, variableName.IndexOf(']') - variableName.IndexOf('[') - 1).Split(',');
                                var actualPath = string.Empty;
                                for (var index = 0; index < actualIndex.Count(); index++)
                                {
                                    if (!string.IsNullOrEmpty(actualPath))
                                    {
                                        actualPath += ",";
                                    }

                                    actualPath += (actualIndex[index] == "*" ? arrayDimensions[index].From.ToString() : actualIndex[index]);
                                }

                                var actualVariablename = $"{baseVariableName}[{actualPath}{variableName.Substring(variableName.IndexOf(']'))}";
                                v30Variable = v30Variable?.Children?.Where(x => x.Name == actualVariablename).FirstOrDefault();
                            }
                        }

                        // This recomputes the id from whichever variable the lookups ended on,
                        // giving -1 when the child search found nothing.
                        id = v30Variable?.Id ?? -1;

                        onUi.Add("Expression", id);
                    }

                    // Non-indirect bindings, including undefined ones, are written as identifier
                    // bindings whose property defaults to "Value" when the field is empty.
                    if (!variableIndirect)
                    {
                        onUi.Add("Type", "IdentifierName");
                        onUi.Add("ObjectType", "Variable");
                        onUi.Add("Property", string.IsNullOrEmpty(field) ? "Value" : field);

                        // For string-reference properties, the fallback is the variable name
                        // itself instead of the stored Value.
                        if (type == PropertyValueType.VariableString)
                        {
                            uiFallbackValue = variableName;
                            onUi["IsReferenceVariable"] = true;
                        }
                    }

                    break;

                #endregion Variable

                #region Target

                // Target bindings reuse the navigator's own binding migration and take the Source
                // dictionary from its saved Value; onUi becomes null if either cast does not
                // match.
                case "Target":
                    onUi = (propertyNavigator.MigratePropertyBinding(Utility.ConvertToXmlQuery(xmlPath)).GetSaveDictionary()["Value"] as Dictionary<string, object>)?["Source"] as Dictionary<string, object>;
                    break;

                #endregion Target

                #region Alarm Group

                // The group id is searched by name, then case-insensitively against the system
                // error group and then the operation log group, and becomes -1 when none match.
                case "AlarmGroup":
                    bindingType = "Alarm";

                    var alarmGroupName = sourceNode.GetStringValueFromProperty("Object");
                    onUi.Add("Name", alarmGroupName);

                    var alarmGroupProperties = new Dictionary<string, object>
                    {
                        { "Name", field }
                    };
                    onUi.Add("Property", alarmGroupProperties);

                    var alarmGroupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.FindGroupByName(alarmGroupName)?.GroupId;
                    if (!alarmGroupId.HasValue)
                    {
                        // Check if it is Hardware error Group
                        if (string.Equals(Utility.DomainLayer.ProjectService.TargetService.AlarmService.SystemErrorGroup?.GroupName, alarmGroupName, StringComparison.OrdinalIgnoreCase))
                        {
                            alarmGroupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.SystemErrorGroup?.GroupId;
                        }
                    }

                    if (!alarmGroupId.HasValue)
                    {
                        // Check if it is Operations Logs
                        if (string.Equals(Utility.DomainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup?.GroupName, alarmGroupName, StringComparison.OrdinalIgnoreCase))
                        {
                            alarmGroupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup?.GroupId;
                        }
                    }

                    if (!alarmGroupId.HasValue)
                    {
                        alarmGroupId = -1;
                    }

                    onUi.Add("Expression", alarmGroupId.Value);

                    alarmBindObjectType = "AlarmGroup";

                    break;

                #endregion Alarm Group

                #region Database

                // Database fields bind to a fixed object named "Alarm" with the field as the
                // property, and carry no Expression.
                case "Database":
                    bindingType = "Alarm";

                    onUi.Add("Name", "Alarm");

                    var dbAlarmProperties = new Dictionary<string, object>();
                    dbAlarmProperties.Add("Name", field);
                    onUi.Add("Property", dbAlarmProperties);

                    alarmBindObjectType = "Alarm";

                    break;

                #endregion Database

                #region Recipe Controls Binding

                // Recipe control bindings always carry Expression 1 and the raw field as a plain
                // string property.
                case "RecipeControl":
                    bindingType = "Recipe";
                    onUi.Add("Name", sourceNode.GetStringValueFromProperty("Object"));
                    onUi.Add("Property", field);
                    onUi.Add("RecipeBindingIdentifier", "RecipeControl");
                    onUi.Add("Expression", 1);

                    alarmBindObjectType = "Recipe";
                    break;

                #endregion Recipe Controls Binding

                #region Recipe Ingredient Binding

                // Only a six-segment object path is resolved: segment 0 names the family, segment
                // 2 the group within it, and the last segment the ingredient. Other lengths keep
                // just the property and identifier.
                case "Ingredient":
                    bindingType = "Recipe";
                    onUi.Add("Property", field);
                    onUi.Add("RecipeBindingIdentifier", "Ingredient");
                    var objects = sourceNode.GetStringValueFromProperty("Object").Split('.');

                    if (objects.Length == 6)
                    {
                        var recipeFamily = Utility.ServiceLocator.Resolve<IMigrateServiceRecipe>().GetRecipeFamilyByName(objects[0]);
                        var recipeGroup = Utility.ServiceLocator.Resolve<IMigrateServiceRecipe>().GetRecipeGroupByName(objects[2], recipeFamily.ID);

                        onUi.Add("IngredientName", objects.Last());
                        onUi.Add("FamilyId", recipeFamily.ID);
                        onUi.Add("FamilyName", recipeFamily.Name);
                        onUi.Add("GroupId", recipeGroup.ID);
                        onUi.Add("GroupName", recipeGroup.Name);
                    }

                    alarmBindObjectType = "Recipe";
                    break;

                #endregion Recipe Ingredient Binding

                #region Language Table

                case "LanguageTable":
                    bindingType = "LanguageTable";
                    onUi.Add("Type", "IdentifierName");
                    onUi.Add("ObjectType", bindingType);
                    // A Value that does not parse leaves 0, which is stored as both Name and
                    // Expression.
                    int.TryParse(sourceNode.GetStringValueFromProperty("Value"), out var value);
                    onUi.Add("Name", value);
                    onUi.Add("Expression", value);
                    break;
                #endregion Language Table

                #region Logging

                // The Expression is the id of the logging group found by name, and the fallback is
                // cleared when the source Value is "Normal".
                case "LoggingGroup":
                    bindingType = "DataLogging";
                    var logName = sourceNode.GetStringValueFromProperty("Object");
                    onUi.Add("Name", logName);
                    onUi.Add("Expression", Utility.DomainLayer.ProjectService.TargetService.DataLoggingService.FindLoggingGroupByName(logName).Id);
                    onUi.Add("Property", logName);

                    if (sourceNode.GetStringValueFromProperty("Value") == "Normal")
                    {
                        uiFallbackValue = string.Empty;
                    }
                    break;

                #endregion Logging

                // Any unrecognised ObjectType yields null, so no binding is produced.
                default:
                    return null;
            }

            // Mode is TwoWay only when Direction is exactly "Both"; Converter stays null unless a
            // matching converter is found below.
            var actualBindingDetails = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = bindingType,
                ["Source"] = onUi,
                ["FallbackValue"] = uiFallbackValue,
                ["Mode"] = bindingNode.GetStringValueFromProperty("Direction") == "Both" ? "TwoWay" : "OneWay",
                ["Converter"] = null,
            };

            // A blank name or "None" leaves Converter null; otherwise the converter is matched by
            // exact name.
            var converterName = bindingNode.SelectNode("{Converter}/ConverterBinding/{Name}")?.Value;
            if (!string.IsNullOrWhiteSpace(converterName) && !converterName.Equals("None"))
            {
                // If the converter service does not implement IConverterQueryProvider, no
                // converter is found and Converter stays null.
                var v3Converter = (Utility.DomainLayer.ProjectService.TargetService.ConverterService as IConverterQueryProvider)?.GetAllConverters().FirstOrDefault(x => x.Name == converterName);
                if (v3Converter != null)
                {
                    // 7.60 : If target type conveter is "Is LanguageTable", Then update the onUi["IsLanguageTable"] as true
                    var toType = v3Converter.Properties["ToType"];
                    if (toType != null && int.TryParse(toType.ToString(), out var toTypeVal) && toTypeVal == 6)
                    {
                        onUi.Add("IsLanguageTable", true);
                    }
                    var converter = new Dictionary<string, object>
                    {
                        ["ConverterName"] = v3Converter.Name,
                        ["Expression"] = v3Converter.Id,
                    };
                    actualBindingDetails["Converter"] = converter;
                }
            }
            // Alarm binding require this property
            if (bindingType == "Alarm")
            {
                actualBindingDetails.Add("AlarmBindObjectType", alarmBindObjectType);
            }

            return actualBindingDetails;

            #endregion Object Binding
        }
    }
}
