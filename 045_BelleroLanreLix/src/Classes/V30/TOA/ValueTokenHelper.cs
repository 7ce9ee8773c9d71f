/*
 * Turns value, binding and trigger descriptions read through XPathNavigator nodes into TokenNode
 * instances. CreateTokenNode picks the XML nodes for a source, a target or a trigger.
 * GetBindingValues classifies their type string into a ValueTokenType, with an object name and a
 * field. A switch then hands the resulting BindingValues to one creator per kind. Creators either
 * fill in a token made by TokenFactory.Create or build a settings dictionary and pass it to a
 * token constructor, quoting names through ConvertValueTokenName. Many unsupported or invalid
 * inputs are logged through FileLogger and yield null, and an unknown type string makes
 * GetBindingValues throw InvalidOperationException.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using LanreLix;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.TOA
{
    #region ValueTokenHelper

    internal static partial class ValueTokenHelper
    {

        #region BindingValues

        /// <summary>
        /// Intermediate result of GetBindingValues: it tells CreateTokenNode which creator to call
        /// and what to pass it.
        /// </summary>
        internal class BindingValues
        {

            #region Properties

            /// <summary>
            /// Property or member path of the bound object. It is null when an unbound value has no
            /// field node, and "Value" for ingredients.
            /// </summary>
            public string Field { get; set; }
            /// <summary>
            /// Name of the bound object or variable, a dotted recipe path for ingredients, or the
            /// literal text of a constant.
            /// </summary>
            public string Object { get; set; }

            public ValueTokenType ValueTokenType { get; set; }

            #endregion

        }

        #endregion

        #region Enum

        #region ValueTokenType

        /// <summary>
        /// Each value is handled by exactly one case of the switch in CreateTokenNode.
        /// </summary>
        internal enum ValueTokenType
        {
            GraphicalObject,
            Variable,
            Constant,
            Target,
            RecipeControl,
            AlarmGroup,
            Recipe,
            DataLogging,
        }

        #endregion

        #endregion

        #region Field

        /// <summary>
        /// Maps the root panel type to the target name used when a binding points at the
        /// "Container" object. For example, "GridPanel" becomes "Grid". Lookups use the default,
        /// case-sensitive string comparer.
        /// </summary>
        private static readonly Dictionary<string, string> RootPanelTypeMappings =
            new Dictionary<string, string>
            {
                { "Canvas", "Canvas" },
                { "GridPanel", "Grid" },
                { "ScrollableGridPanel", "ScrollGrid" },
                { "ScrollViewer", "ScrollCanvas" },
                { "ZoomPanel", "ZoomCanvas" }
            };

        /// <summary>
        /// Operator characters: a name containing any of them is wrapped in double quotes by
        /// ConvertValueTokenName.
        /// </summary>
        private static char[] invalidCharacterForName = new char[13] { '-', '+', '/', '*', '&', '|', '!', '=', '%', '^', '<', '>', '~' };

        #endregion

        #region Function

        #region CreateBlinkGraphicalTokenNode

        /// <summary>
        /// Builds a screen object token for a blink setting. The "Target" property gives the object
        /// name. Only the first dot segment of "Field" is kept, so "Background.Color" sets Property
        /// to "Background".
        /// </summary>
        public static TokenNode CreateBlinkGraphicalTokenNode(XPathNavigator blinkPathNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode blinkGraphicalTokenNode = TokenFactory.Create(TokenTypes.ScreenObjectVariable, tokenCreateInformation);
            ScreenObjectVariableToken screenObjectVariableToken = (ScreenObjectVariableToken)blinkGraphicalTokenNode.Token;

            var objectNameString = blinkPathNavigator.GetStringValueFromProperty("Target");

            string objectName;

            objectName = Utility.ExtractGraphicalObjectName(objectNameString);
            screenObjectVariableToken.SelectedObjectName = ConvertValueTokenName(objectName);
            screenObjectVariableToken.Property = blinkPathNavigator.GetStringValueFromProperty("Field").Split('.').First();

            return blinkGraphicalTokenNode;
        }

        #endregion

        #region CreateGraphicalObjectValueToken

        /// <summary>
        /// Builds a screen object token from a graphical object binding. It resolves the target
        /// name, including the container and master screen cases. It then maps the field to a
        /// property through IPropertyMapperService, returning null when the mapper marks the field
        /// "NonBindable".
        /// </summary>
        public static TokenNode CreateGraphicalObjectValueToken(XPathNavigator panelNavigator, BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            // CreateTokenNode passes the result of selecting the document root here, so a missing
            // root yields no token.
            if (panelNavigator == null)
            {
                return null;
            }

            TokenNode graphicalObjectValueTokenNode = TokenFactory.Create(TokenTypes.ScreenObjectVariable, tokenCreateInformation);
            ScreenObjectVariableToken screenObjectVariableToken = (ScreenObjectVariableToken)graphicalObjectValueTokenNode.Token;

            string objectName = Utility.ExtractGraphicalObjectName(bindingValues.Object);

            objectName = ConvertValueTokenName(objectName);

            string panelName = panelNavigator.GetStringValueFromProperty("/SoImagine/Services/Panel/{Name}");

            // The panel name becomes a prefix for mapper lookups. With "Panel1" and "Button1" the
            // key is "Panel1.Button1". A blank panel name adds no dot.
            panelName += (string.IsNullOrWhiteSpace(panelName) == false ? "." : string.Empty);

            // A binding to the panel itself is named "Container" and takes its target from the
            // root panel type. Types that are not in RootPanelTypeMappings keep "Container".
            if (objectName == "Container")
            {
                var currentRootPanelType = panelNavigator.GetStringValueFromProperty("/SoImagine/Services/Panel/{Type}");

                screenObjectVariableToken.Target = RootPanelTypeMappings.ContainsKey(currentRootPanelType) ? RootPanelTypeMappings[currentRootPanelType] : objectName;
            }
            else
            {
                // On the master screen, migrated objects may have been renamed, so the name is
                // replaced when IMigrateServicePanel has an entry for it.
                if (tokenCreateInformation?.CurrentScreen?.Identifier == "MasterScreen")
                {
                    IMigrateServicePanel migratedSericePanel = Utility.ServiceLocator.Resolve<IMigrateServicePanel>();

                    if (migratedSericePanel != null && migratedSericePanel.MasterPanelObjects.ContainsKey(objectName))
                    {
                        objectName = migratedSericePanel.MasterPanelObjects[objectName];
                    }
                }

                screenObjectVariableToken.Target = objectName;
            }

            if (string.IsNullOrEmpty(bindingValues.Field) == false)
            {
                IPropertyMapperService propertyMapper = Utility.ServiceLocator.Resolve<IPropertyMapperService>();

                // The property lookup uses the object name as it was before any Container mapping.
                // When the mapper has no entry, the field is used unchanged.
                string mappedProperty = propertyMapper.GetMappedPropertyByParentName(panelName + objectName, bindingValues.Field) ?? bindingValues.Field;

                // Returning null here drops the whole token, not just the property.
                if (mappedProperty.Equals("NonBindable"))
                {
                    FileLogger.Log(EventLogEntryType.Information, string.Format(CultureInfo.InvariantCulture, "3.0 does not support '{0}' binding", bindingValues.Field));
                    return null;
                }

                // Unlike the property lookup above, this uses the final Target. A container on a
                // grid panel is looked up as "Grid", not "Container".
                string parentType = propertyMapper.GetParentTypeByName(panelName + screenObjectVariableToken.Target);
                if (parentType == "StateLamp")
                {
                    var parts = mappedProperty.Split('.');
                    if (parts.ElementAtOrDefault(0) != null)
                    {
                        // Digits are collected from the whole mapped property. "State3.Color"
                        // gives "3", matches "State3" and becomes "States[3].Color".
                        // "State1.Item2" gives "12", which does not match "State1", so it stays
                        // unchanged.
                        var numString = new string(mappedProperty.Where(char.IsDigit).ToArray());
                        if (!string.IsNullOrEmpty(numString) && parts[0].Equals("State" + numString))
                        {
                            parts[0] = "States[" + numString + "]";
                            mappedProperty = string.Join(".", parts);
                        }
                    }
                }

                // A mapped property that starts with the target name (a case-sensitive check) has
                // the "Target." prefix removed, ignoring case. The remainder is mapped again by
                // parent type, so "Button1.Text" asks for "Text" on the parent type. Other
                // properties are used as they are.
                screenObjectVariableToken.Property =
                    mappedProperty.StartsWith(screenObjectVariableToken.Target)
                        ? propertyMapper.GetMappedPropertyByParentType(parentType, mappedProperty.RemoveIfStartsWith(screenObjectVariableToken.Target + ".", StringComparison.InvariantCultureIgnoreCase))
                        : mappedProperty;
            }

            return graphicalObjectValueTokenNode;
        }

        #endregion

        #region CreateRecipeToken

        /// <summary>
        /// Builds a recipe variable token for a bound ingredient. The names in the object path are
        /// turned into family and group IDs through the project's recipe service.
        /// </summary>
        public static TokenNode CreateRecipeToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            // The object must hold at least three dot-separated parts (family, group, ingredient),
            // or indexing throws IndexOutOfRangeException. GetBindingValues builds this path for
            // the "ingredient" type.
            var names = bindingValues.Object.Split('.');

            var family = ConvertValueTokenName(names[0]);
            var group = ConvertValueTokenName(names[1]);
            var ingedient = ConvertValueTokenName(names[2]);

            IRecipeFamily recipeFamily = Utility.DomainLayer.ProjectService.TargetService.RecipeService.FindRecipeFamilyByName(family);
            int familyId = recipeFamily.ID;
            // The group is looked up by name within the family just found, so the same group name
            // in two families resolves separately.
            int groupId = Utility.DomainLayer.ProjectService.TargetService.RecipeService.FindRecipeGroupByName(group, familyId).ID;

            // The selected name joins the quoted parts with underscores. For example, "F.G.I"
            // becomes "F_G_I".
            Dictionary<string, object> dict = new Dictionary<string, object>
            {
                {"Type", "Dynamic"},
                {"SelectedObjectName", family + "_" + group + "_" + ingedient},
                {"TargetType", "Recipe"},
                {"Value", bindingValues.Field},
                {"FamilyId", familyId},
                {"FamilyName", family},
                {"GroupId", groupId},
                {"GroupName", group},
                {"IngredientName", ingedient}
            };

            TokenNode recipeTokenNode = new TokenNode();
            // The node is created first so the token constructor can receive the node that will
            // own it.
            recipeTokenNode.Token = new RecipeVariableToken(tokenCreateInformation.ExternalAccessor, recipeTokenNode, dict, tokenCreateInformation.CurrentScreen);
            return recipeTokenNode;
        }

        #endregion

        #region CreateRecipeControlToken

        public static TokenNode CreateRecipeControlToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            // The three creators differ only in the token class that the shared builder below
            // constructs.
            return CreateVariableToken(bindingValues, tokenCreateInformation, (node, dict) => new RecipeControlVariableToken(tokenCreateInformation.ExternalAccessor, node, dict, tokenCreateInformation.CurrentScreen));
        }

        #endregion

        #region CreateAlarmGroupToken

        public static TokenNode CreateAlarmGroupToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            return CreateVariableToken(bindingValues, tokenCreateInformation, (node, dict) => new AlarmGroupVariableToken(tokenCreateInformation.ExternalAccessor, node, dict, tokenCreateInformation.CurrentScreen));
        }

        #endregion

        #region CreateDataLoggingToken

        public static TokenNode CreateDataLoggingToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            return CreateVariableToken(bindingValues, tokenCreateInformation, (node, dict) => new DataLoggingVariableToken(tokenCreateInformation.ExternalAccessor, node, dict, tokenCreateInformation.CurrentScreen));
        }

        /// <summary>
        /// The object name selects the recipe control, alarm group or logging group and the field
        /// is its property, as the token reads them from "SelectedObjectName" and "Property".
        /// </summary>
        private static TokenNode CreateVariableToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation, Func<TokenNode, IDictionary<string, object>, IToken> createToken)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>
            {
                {"Type", "Dynamic"},
                {"SelectedObjectName", ConvertValueTokenName(bindingValues.Object)},
                {"Property", bindingValues.Field}
            };

            // The empty node is created before the token so the factory delegate can pass it to
            // the token constructor, and the token is then attached to it.
            TokenNode tokenNode = new TokenNode();
            tokenNode.Token = createToken(tokenNode, dict);
            return tokenNode;
        }

        #endregion

        #region CreateTargetValueToken

        /// <summary>
        /// Builds a target configuration token. The target is the project target's name. The
        /// property comes from a matching entry in MigrateServiceTarget.TargetPropertyMappings.
        /// </summary>
        public static TokenNode CreateTargetValueToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode targetValueTokenNode = TokenFactory.Create(TokenTypes.TargetConfigurationsVariable, tokenCreateInformation);
            TargetConfigurationsVariableToken targetToken = (TargetConfigurationsVariableToken)targetValueTokenNode.Token;

            targetToken.Target = Utility.DomainLayer.ProjectService.TargetService.Target.Name;

            string fieldProperty = Utility.GetV24XPathFromPropertyPath(bindingValues.Field);

            // The first mapping whose XPath ends with the converted field wins. Its
            // backslash-separated PropertyPath is turned into a dotted property.
            Model.Mapping propertyMapping =
                MigrateServiceTarget.TargetPropertyMappings
                    .FirstOrDefault(x => x.XPath.EndsWith(fieldProperty));

            if (propertyMapping != null)
            {
                targetToken.Property = propertyMapping.PropertyPath.Replace('\\', '.');
                return targetValueTokenNode;
            }
            else
            {
                // When no XPath matches, a field prefixed with the target name is tried as a
                // property path. A field without that prefix leaves Property as the factory set
                // it.
                if (!string.IsNullOrEmpty(bindingValues.Field) &&
                    bindingValues.Field.StartsWith(targetToken.Target))
                {
                    var targetHasChildNameRegex =
                        new Regex(Regex.Escape(targetToken.Target + "."));
                    // The target name is escaped for the regex, and only its first occurrence with
                    // the dot is removed. With target "PLC1", "PLC1.Network.IP" becomes
                    // "Network.IP".
                    var propertyPath = targetHasChildNameRegex.Replace(bindingValues.Field, string.Empty, 1);

                    // The remainder is kept only if some mapping's PropertyPath ends with it in
                    // backslash form, such as "Network\IP". Otherwise Property is set to empty.
                    targetToken.Property =
                        MigrateServiceTarget.TargetPropertyMappings.Any(x =>
                            x.PropertyPath.EndsWith(propertyPath.Replace('.', '\\')))
                            ? propertyPath
                            : string.Empty;
                }
            }

            return targetValueTokenNode;
        }
        #endregion

        #region CreateTokenNode

        /// <summary>
        /// Entry point: collects BindingValues from the navigator and dispatches to the creator for
        /// its ValueTokenType. It returns null for non-source triggers, unresolvable bindings,
        /// dropped constants and unknown kinds.
        /// </summary>
        public static TokenNode CreateTokenNode(XPathNavigator navigator, ITokenCreateInformation tokenCreateInformation, bool isSource = false)
        {
            BindingValues bindingValues;

            if (navigator.Name == "Trigger" && isSource == true)
            {
                // For a source trigger, the type is SourceType, falling back to Event when
                // SourceType is empty. The object comes from Source and the field from Field.
                bindingValues = GetBindingValues(navigator.GetStringValueFromProperty("{SourceType}") == string.Empty ? navigator.GetStringValueFromProperty("{Event}") : navigator.GetStringValueFromProperty("{SourceType}"), navigator.SelectNode("{Source}"), navigator.SelectNode("{Field}"));
            }
            else if (navigator.Name == "Trigger")
            {
                return null;
            }
            else
            {
                if (isSource)
                {
                    // An expression source skips binding analysis. Its Source text is converted
                    // with Convertv24ExpressionTov30 and parsed by ExpressionTokenHelper.
                    bool? isExpression = navigator.GetNullableBooleanValueFromProperty("IsExpression");

                    if (isExpression != null && isExpression.Value == true)
                    {
                        return ExpressionTokenHelper.CreateExpressionTokenNode(Utility.Convertv24ExpressionTov30(navigator.GetStringValueFromProperty("Source")), tokenCreateInformation);
                    }

                    var dataType = navigator.GetStringValueFromProperty("{SourceDataType}");

                    var bindingNode = navigator.SelectNode("{Source}");

                    // With neither a source data type nor a Source node, the code tries
                    // ValueDataType with Value, then Parameter. A Parameter containing a Binding
                    // element is typed "Variable", anything else "String". If Parameter is also
                    // missing, the node stays null and no token is made.
                    if (string.IsNullOrEmpty(dataType) && bindingNode == null)
                    {
                        dataType = navigator.GetStringValueFromProperty("{ValueDataType}");

                        bindingNode = navigator.SelectNode("{Value}");

                        if (bindingNode == null)
                        {
                            bindingNode = navigator.SelectNode("{Parameter}");
                            if (bindingNode != null && bindingNode.InnerXml.Contains("<Binding>"))
                            {
                                dataType = "Variable";
                            }
                            else
                            {
                                dataType = "String";
                            }
                        }
                    }
                    else if (bindingNode != null)
                    {
                        // Whenever a Source node exists its type is forced to "string".
                        // GetBindingValues then either reads its Binding element's ObjectType or
                        // treats it as a constant. A data type without a Source node reaches
                        // GetBindingValues with a null node and yields null.
                        dataType = "string";
                    }

                    // A target uses TargetType and takes its object from TargetName, or Target
                    // when TargetName is absent.
                    bindingValues = GetBindingValues(dataType, bindingNode);
                }
                else
                {
                    bindingValues = GetBindingValues(navigator.GetStringValueFromProperty("{TargetType}"), navigator.SelectNode("{TargetName}") ?? navigator.SelectNode("{Target}"), navigator.SelectNode("{Field}"));
                }
            }

            // GetBindingValues returns null for a missing value node and for the spreadsheet and
            // group types, and no token is created for them.
            if (bindingValues == null)
            {
                return null;
            }

            switch (bindingValues.ValueTokenType)
            {
                // The graphical object creator receives the document root so it can read the
                // panel's name and type.
                case ValueTokenType.GraphicalObject: return CreateGraphicalObjectValueToken(navigator.SelectNode("/SoImagine"), bindingValues, tokenCreateInformation);
                case ValueTokenType.Variable: return CreateVariableValueToken(bindingValues, tokenCreateInformation);
                case ValueTokenType.Constant:
                    // The constant's data type is read again here, falling back to ValueDataType
                    // when blank. It is then checked against the literal in Source.
                    string dataType = navigator.GetStringValueFromProperty(isSource ? "SourceDataType" : "TargetType");
                    if (string.IsNullOrWhiteSpace(dataType))
                    {
                        dataType = navigator.GetStringValueFromProperty("ValueDataType");
                    }

                    // An unbound literal without a dot is retyped: a REAL source "5" becomes "Int"
                    // and is checked as an integer below. A DINT source "2.5" becomes "Real" and
                    // is checked as a float.
                    if (dataType.Equals("REAL") && !navigator.GetStringValueFromProperty("Source").Contains("Binding") && !navigator.GetStringValueFromProperty("Source").Contains("."))
                    {
                        dataType = "Int";
                    }
                    else if (dataType.Equals("DINT") && !navigator.GetStringValueFromProperty("Source").Contains("Binding") && navigator.GetStringValueFromProperty("Source").Contains("."))
                    {
                        dataType = "Real";
                    }

                    // Stays true unless the literal fails to parse for its declared type.
                    bool isValid = true;
                    if (!string.IsNullOrEmpty(dataType))
                    {
                        if (new[] { "INT", "DINT", "SINT", "USINT", "UINT", "LINT", "WORD", "DWORD", "UDINT", "BYTE" }.Contains(dataType.ToUpper()))
                        {

                            int intValue;
                            long longValue;
                            // The literal is parsed as a long first so out-of-range integers can
                            // be reported apart from non-numeric text. A failed long parse leaves
                            // longValue at 0, so both range checks pass and the int parse below
                            // also fails.
                            string sourceString = navigator.GetStringValueFromProperty("Source");

                            // check if the source string can convert to an long
                            if (!long.TryParse(sourceString, out longValue))
                            {
                                isValid = false;
                            }

                            // BRASANO 2.8 support INT32, constant block will be removed in BRASANO 3.0 if the value is not in INT.
                            if (longValue > int.MaxValue)
                            {
                                // For example, "3000000000" parses as a long above int.MaxValue.
                                // It is logged with the screen's Id and Name and the block is
                                // dropped by returning null.
                                FileLogger.Log(EventLogEntryType.Information, string.Format(CultureInfo.InvariantCulture, "Constant block (used in [{1} : {2}], Setting Value: {0}) was removed. The setting value is invalid in this version. To identify where the constant block was removed, from the [Error] window double-click the message “Child block is not connected”. \n Valid Value Range: {3} ... {4}", sourceString, tokenCreateInformation.CurrentScreen.Id, tokenCreateInformation.CurrentScreen.Name, int.MinValue, int.MaxValue));
                                return null;
                            }

                            if (longValue < int.MinValue)
                            {
                                FileLogger.Log(EventLogEntryType.Information, string.Format(CultureInfo.InvariantCulture, "Constant block (used in [{1} : {2}], Setting Value: {0}) was removed. The setting value is invalid in this version. To identify where the constant block was removed, from the [Error] window double-click the message “Child block is not connected”. \n Valid Value Range: {3} ... {4}", sourceString, tokenCreateInformation.CurrentScreen.Id, tokenCreateInformation.CurrentScreen.Name, int.MinValue, int.MaxValue));
                                return null;
                            }

                            // check if the source string can convert to an int
                            if (!int.TryParse(sourceString, out intValue))
                            {
                                // Reached for text such as "12.5" declared as INT. Both parses
                                // fail, so the token is refused below.
                                isValid = false;
                            }
                        }
                        else if (dataType.ToUpper().Equals("REAL"))
                        {
                            float floatValue;
                            string sourceString = navigator.GetStringValueFromProperty("Source");

                            // check if the source string can convert to an float
                            if (!float.TryParse(sourceString, out floatValue))
                            {
                                isValid = false;
                            }
                        }
                        else if (dataType.ToUpper().Equals("BOOL"))
                        {
                            // Boolean constants given as 0 or 1 are rewritten to "False" or
                            // "True". Other text is passed on unchanged.
                            if (bindingValues.Object == "0")
                            {
                                bindingValues.Object = "False";
                            }
                            else if (bindingValues.Object == "1")
                            {
                                bindingValues.Object = "True";
                            }
                        }
                    }
                    else
                    {
                        // With no declared type, the type is inferred from the literal: "7" gives
                        // INT, "7.5" gives REAL and "abc" gives STRING.
                        int intValue;
                        if (int.TryParse(bindingValues.Object, out intValue))
                        {
                            dataType = "INT";
                        }
                        else
                        {
                            float floatValue;
                            if (float.TryParse(bindingValues.Object, out floatValue))
                            {
                                dataType = "REAL";
                            }
                            else
                            {
                                dataType = "STRING";
                            }
                        }
                    }

                    // The log line is written and null is returned, so a mismatched constant
                    // produces no token.
                    if (!isValid)
                    {
                        FileLogger.Log(EventLogEntryType.Information, "Constant Token cannot be created. Data type and Value data type does not match!");
                        return null;
                    }
                    // Declared types that GetConstantType does not list, such as the date and time
                    // types GetBindingValues accepts, make it throw InvalidCastException.
                    return CreateConstantToken(dataType, bindingValues, tokenCreateInformation);
                case ValueTokenType.Target: return CreateTargetValueToken(bindingValues, tokenCreateInformation);
                case ValueTokenType.RecipeControl: return CreateRecipeControlToken(bindingValues, tokenCreateInformation);
                case ValueTokenType.Recipe: return CreateRecipeToken(bindingValues, tokenCreateInformation);
                case ValueTokenType.AlarmGroup: return CreateAlarmGroupToken(bindingValues, tokenCreateInformation);
                case ValueTokenType.DataLogging: return CreateDataLoggingToken(bindingValues, tokenCreateInformation);
                default: return null;
            }
        }

        #endregion

        #region CreateVariableValueToken

        /// <summary>
        /// Reads the bound object from the navigator's binding. It returns null when the navigator
        /// is null or the refined name is empty.
        /// </summary>
        public static TokenNode CreateVariableValueToken(XPathNavigator bindingNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            string variableName = Utility.GetRefinedVariableName(bindingNavigator?.GetStringValueFromProperty("Binding/{Source}/PropertyBinding/{Object}"));
            if (!string.IsNullOrEmpty(variableName))
            {
                return CreateVariableValueToken(new BindingValues { Object = variableName }, tokenCreateInformation);
            }

            return null;
        }

        /// <summary>
        /// Builds a variable token. It looks up the variable by its unquoted name, quotes the name
        /// and records whether it is an indirect array access. It stores a target node dictionary
        /// describing the variable.
        /// </summary>
        public static TokenNode CreateVariableValueToken(BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            string variableName = Utility.GetRefinedVariableName(bindingValues.Object);
            if (string.IsNullOrEmpty(variableName))
            {
                return null;
            }

            // The lookup uses the name before ConvertValueTokenName adds quotes.
            IVariable variable = Utility.ServiceLocator.Resolve<IMigrateServiceVariable>().GetVariableByName(variableName);

            // Checked before quoting. A name with a space gets an empty selected name and an
            // Expression of -1 in the target node. The token is still returned and the space is
            // logged.
            bool isSpace = variableName.Contains(" ");
            variableName = ConvertValueTokenName(variableName);
            // Checked on the quoted name. For arrays the dictionary also gets an "Id" from
            // GetIndirectArrayVariableId.
            bool isArray = Utility.IsArrayIndirect(variableName);

            Dictionary<string, object> dict = new Dictionary<string, object>
            {
                { "Type", "Dynamic" },
                { "SelectedObjectName", isSpace ? string.Empty : variableName },
                { "Indirect", isArray },
                { "TargetType", "Variable" },
                { "Property", Utility.MapToLatestVariablePropertyName(bindingValues.Field) },
            };

            if (isArray)
            {
                dict["Id"] = Utility.GetIndirectArrayVariableId(variableName);
            }

            IDictionary<string, object> targetNode;
            // An array access without spaces is parsed as an expression so the target node keeps
            // its index structure. If parsing yields null, the plain identifier node is used
            // instead.
            if(isArray && !isSpace)
            {
                IExpressionParser expressionParser = ExpressionParser.CreateParser(false);
                ScriptNode parsedVariableName = expressionParser.Parse(tokenCreateInformation.ExternalAccessor, tokenCreateInformation.CurrentScreen, variableName);
                targetNode = parsedVariableName?.GetSaveDictionary() ?? GetTargetNode(variable, isSpace, variableName);
            }
            else
            {
                targetNode = GetTargetNode(variable, isSpace, variableName);
            }

            dict.Add("TargetNode", targetNode);

            VariableVariableToken variableVariableToken =
                new VariableVariableToken(tokenCreateInformation.ExternalAccessor, null, dict, tokenCreateInformation.CurrentScreen);
            // When the token has no ValidationID, one is built from its name and selected object,
            // joined by "_".
            if (string.IsNullOrEmpty(variableVariableToken.ValidationID))
            {
                variableVariableToken.ValidationID = variableVariableToken.Name + "_" + variableVariableToken.SelectedObjectName;
            }

            if (isSpace)
            {
                FileLogger.Log(EventLogEntryType.Information, "Variable '" + variableName + "' contains space. This variable block will not be migrated!");
            }

            // The token was constructed with a null node, and only afterwards is it wrapped in a
            // new TokenNode.
            return new TokenNode { Token = variableVariableToken };
        }

        #endregion

        #region CreateConstantToken

        /// <summary>
        /// Builds a constant token. The Value is the literal from the object. The Type is either
        /// mapped from the data type or inferred from the literal when no data type is given.
        /// </summary>
        internal static TokenNode CreateConstantToken(string dataType, BindingValues bindingValues, ITokenCreateInformation tokenCreateInformation)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>
    {
        { "Value", bindingValues.Object }
    };

            if (!string.IsNullOrWhiteSpace(dataType))
            {
                dict["Type"] = GetConstantType(dataType);
            }
            else
            {
                double parsedValue;
                if (double.TryParse(bindingValues.Object, out parsedValue))
                {
                    // A literal that parses as a double is "Float" when it has a fractional part,
                    // otherwise "Int". "2.5" and "-2.5" give "Float" (Floor of -2.5 is -3), and
                    // "4" gives "Int". Non-numeric text gives "String".
                    dict["Type"] = (parsedValue - Math.Floor(parsedValue)) > 0 ? "Float" : "Int";
                }
                else
                {
                    dict["Type"] = "String";
                }
            }

            var result = TokenFactory.Create(TokenTypes.Constant, tokenCreateInformation);
            result.Token = new ConstantToken(result, dict);
            return result;
        }
        #endregion

        #region GetBindingValues

        /// <summary>
        /// Classifies a type string, ignoring case, into a ValueTokenType and reads the object and
        /// field. It returns null for a null value node and for unsupported types. Any type not
        /// listed throws InvalidOperationException.
        /// </summary>
        internal static BindingValues GetBindingValues(string type, XPathNavigator valueNavigator, XPathNavigator fieldNavigator = null)
        {
            if (valueNavigator == null)
            {
                return null;
            }

            BindingValues bindingValues = new BindingValues();

            switch (type.ToLower())
            {
                case "variable": bindingValues.ValueTokenType = ValueTokenType.Variable; break;
                case "gesture":
                case "graphicalobject": bindingValues.ValueTokenType = ValueTokenType.GraphicalObject; break;
                case "bool":
                case "sint":
                case "byte":
                case "usint":
                case "int":
                case "uint":
                case "dint":
                case "udint":
                case "lint":
                case "word":
                case "dword":
                case "lword":
                case "ulint":
                case "real":
                case "lreal":
                case "string":
                case "wstring":
                case "date":
                case "date_and_time":
                case "time_of_day":
                    // A typed value that holds a Binding element is reclassified using the
                    // binding's ObjectType, so a bound INT may become a variable or graphical
                    // object.
                    if (valueNavigator.OuterXml.Contains("<Binding>"))
                    {
                        return GetBindingValues(valueNavigator.GetStringValueFromProperty("Binding/{Source}/PropertyBinding/{ObjectType}"), valueNavigator, fieldNavigator);
                    }
                    bindingValues.ValueTokenType = ValueTokenType.Constant;
                    break;
                case "target": bindingValues.ValueTokenType = ValueTokenType.Target; break;
                // Spreadsheet and group bindings produce no token.
                case "spreadsheet": return null;
                case "group": return null;
                case "recipecontrol": bindingValues.ValueTokenType = ValueTokenType.RecipeControl; break;
                case "alarmgroup": bindingValues.ValueTokenType = ValueTokenType.AlarmGroup; break;
                case "ingredient":
                    bindingValues.ValueTokenType = ValueTokenType.Recipe;
                    // The ingredient path comes from the binding's Value. It is converted with
                    // Convertv24ExpressionTov30, passed through RemoveHeadToFindFirstChar('.') and
                    // has a trailing ".Value" removed. The result is the dotted path
                    // CreateRecipeToken splits. The method returns early so the binding handling
                    // below does not overwrite it.
                    bindingValues.Object = Utility.Convertv24ExpressionTov30(valueNavigator.SelectNode("Binding/{Source}/PropertyBinding/{Value}").Value).RemoveHeadToFindFirstChar('.').RemoveIfEndsWith(".Value", StringComparison.InvariantCultureIgnoreCase);
                    bindingValues.Field = "Value";
                    return bindingValues;
                case "logginggroup": bindingValues.ValueTokenType = ValueTokenType.DataLogging; break;
                default: throw new InvalidOperationException("Invalid value token type");
            }

            // A bound value takes its object and field from the PropertyBinding. An unbound one
            // uses the node's own text and the optional field node.
            if (valueNavigator.OuterXml.Contains("<Binding>"))
            {
                bindingValues.Object = valueNavigator.SelectNode("Binding/{Source}/PropertyBinding/{Object}").Value;
                bindingValues.Field = valueNavigator.SelectNode("Binding/{Source}/PropertyBinding/{Field}").Value;

                switch (bindingValues.Field.ToLower())
                {
                    // Convert old property name to latest v25+ property name: PointProperties.HiHiThresholdMessage -> HiHiMessage
                    case "hihithresholdmessage":
                    case "hithresholdmessage":
                    case "lothresholdmessage":
                    case "lolothresholdmessage":

                        // The case labels ignore case, but Replace does not.
                        // "HiHiThresholdMessage" becomes "HiHiMessage", while an all-lowercase
                        // field keeps its text.
                        bindingValues.Field = bindingValues.Field.Replace("Threshold", string.Empty);

                        break;
                }
            }
            else
            {
                bindingValues.Object = valueNavigator.Value;
                bindingValues.Field = fieldNavigator?.Value;
            }

            return bindingValues;
        }

        #endregion

        #endregion

        #region Method

        /// <summary>
        /// Quotes a name that contains any operator character so it is read as one name. "Motor-1"
        /// becomes "\"Motor-1\"" and "Motor_1" is returned unchanged. A null name throws
        /// NullReferenceException.
        /// </summary>
        private static string ConvertValueTokenName(string name)
        {
            return name.IndexOfAny(invalidCharacterForName) < 0 ? name : "\"" + name + "\"";
        }

        /// <summary>
        /// Collapses a data type, ignoring case, into the four constant types Int, Float, String
        /// and Bool. Any other type throws InvalidCastException.
        /// </summary>
        private static string GetConstantType(string originalType)
        {
            switch (originalType.ToLower())
            {
                case "sint":
                case "byte":
                case "usint":
                case "int":
                case "uint":
                case "dint":
                case "udint":
                case "lint":
                case "word":
                case "dword":
                case "lword":
                case "ulint":
                    return "Int";
                case "real":
                case "lreal":
                    return "Float";
                case "string":
                case "wstring":
                    return "String";
                case "bool":
                    return "Bool";
                default:
                    throw new InvalidCastException("Invalid original data type");
            }
        }

        /// <summary>
        /// Builds an identifier node for a variable. Expression holds the variable's Id, or -1 when
        /// it was not found or the name has a space. A name with a space is stored as empty.
        /// </summary>
        private static IDictionary<string, object> GetTargetNode(IVariable variable, bool isSpace, string variableName)
        {
            return new Dictionary<string, object>
            {
                { "Type", "IdentifierName" },
                { "ObjectType", "Variable" },
                { "Expression", (variable != null && !isSpace)? variable.Id : -1 },
                { "VariableName", isSpace ? string.Empty : variableName }
            };
        }
        #endregion
    }

    #endregion
}
