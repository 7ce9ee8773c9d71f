/*
 * Turns binding expression text into trees of expression wrapper nodes, and turns existing
 * bindings back into "Object"/"Property" dictionaries. Text is prefixed with "=", parsed by a
 * single-line parser and unwrapped by GetValidScriptNode. GetItemizedExpression then walks the
 * parse tree recursively. Dotted identifier paths become bindings whose kind is picked by the
 * first path segment. Bare variables and element accesses are re-parsed with ".Value" appended,
 * and array-indirect paths go through GetVariableIndirectExpression and
 * UpdateArrayIndirectChildren. The only shared state is the static ingredient name list behind
 * GenerateRecipeIngredientName.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    [CoverageExcludeAttribute]
    internal static class ExpressionHelper
    {
        #region Private Fields + Properies

        /// <summary>
        /// Created on first use and only ever appended to, so its count is the number of ingredient
        /// names issued so far in this process.
        /// </summary>
        private static List<string> ingredientNames;

        #endregion Private Fields + Properies

        #region Public Methods

        /// <summary>
        /// Produces "Ingredient1", "Ingredient2", … in call order. For example, after two calls the
        /// list holds two names, so the third call computes index 3 and returns "Ingredient3".
        /// Numbering never restarts, because nothing in this class clears the list.
        /// </summary>
        public static string GenerateRecipeIngredientName()
        {
            if (ingredientNames == null)
            {
                ingredientNames = new List<string>();
            }

            // One more than the names already handed out, so the first name ends in 1, not 0.
            var index = ingredientNames.Count + 1;

            var ingredientName = "Ingredient" + index;

            ingredientNames.Add(ingredientName);

            return ingredientName;
        }

        /// <summary>
        /// Cuts everything from the last case-insensitive ".Value" to the end of the string.
        /// "Tank.Level.Value" becomes "Tank.Level", but "A.VALUE.B" becomes "A" because the text
        /// after the match is dropped too. Names without ".Value" are returned unchanged.
        /// </summary>
        public static string GetAlarmVariableName(string alarmVarName)
        {
            var valueStringIndex = alarmVarName.LastIndexOf(".Value", StringComparison.OrdinalIgnoreCase);
            if (valueStringIndex != -1)
            {
                return (alarmVarName.Remove(valueStringIndex));
            }
            return (alarmVarName);
        }

        /// <summary>
        /// Parses with the "=" prefix and itemizes the tree with the language-table flag off.
        /// </summary>
        public static ExpressionWrapperNode GetExpressionNode(ITargetService targetService,
            string expression)
        {
            return GetItemizedExpression(GetScriptNodeByExpresion(targetService, expression), targetService, false);
        }

        /// <summary>
        /// The final ".Name" segment, dot included, is split off while the variable query provider
        /// rewrites the indices of the remaining array path, and is then appended again. The path
        /// must contain a dot; otherwise LastIndexOf gives -1 and Substring throws.
        /// </summary>
        public static string GetDefaultArrayPathWithProperIndexWithProperty(ITargetService targetService, string defaultArrayPath, bool isSkipParentItem = false)
        {
            var propertyName = defaultArrayPath.Substring(defaultArrayPath.LastIndexOf('.'));
            var propertylessDefaultArrayPath = defaultArrayPath.RemoveIfEndsWith(propertyName, StringComparison.OrdinalIgnoreCase);
            // isSkipParentItem is passed straight through to the query provider;
            // GetVariableIndirectExpression calls this with true.
            return targetService.VariableService.QueryProvider.GetDefaultArrayPathWithProperIndex(propertylessDefaultArrayPath, isSkipParentItem) + propertyName;
        }

        /// <summary>
        /// Describes an existing binding's source as two entries: "Object" (class name, plus the
        /// instance name when one is found) and "Property" (a list of path steps or values). The
        /// helper for each binding kind fills sourceName and sourceProperty by ref. For example, a
        /// variable binding whose id resolves to a variable named "Tank" yields Object
        /// ["Variables","Tank"] and Property holding that source's "Property" value.
        /// </summary>
        public static Dictionary<string, object> GetLuaDictionaryforBindSource(IBinding binding,
            ITargetService targetService)
        {
            var luaDictionary = new Dictionary<string, object>();
            var sourceClassName = string.Empty;
            var sourceName = string.Empty;
            var sourceProperty = new List<object>();

            // Kinds are matched by comparing the Type string with enum names. A type that matches
            // none of the branches leaves the class name empty, and the result is Object [""] with
            // an empty Property list.
            if (binding.Type == BindingType.Variable.ToString())
            {
                sourceClassName = "Variables";
                GetVariableProperties(binding, targetService, ref sourceName, ref sourceProperty);
            }
            else if (binding.Type == BindingType.GraphicObject.ToString())
            {
                sourceClassName = "Container";
                GetGraphicObjectProperties(binding, ref sourceName, ref sourceProperty);
            }
            else if (binding.Type == BindingType.Target.ToString())
            {
                sourceClassName = "TargetConfigurations";
                GetTargetProperties(binding, ref sourceName, ref sourceProperty);
            }
            else if (binding.Type == BindingType.Recipe.ToString())
            {
                var ingredient = binding as RecipeBinding;
                // A binding that is not a RecipeBinding gives null here and matches neither case,
                // which produces the single-element Object form with an empty class name.
                switch (ingredient?.RecipeBindObjectTypeData)
                {
                    case RecipeBindingType.RecipeControl:
                        sourceClassName = "Recipes";
                        GetRecipeControlProperties(binding, targetService, ref sourceName, ref sourceProperty);
                        break;

                    case RecipeBindingType.Ingredient:
                        sourceClassName = "Recipes";
                        GetRecipeIngredientValues(binding, ref sourceProperty);
                        // The ingredient name comes from the source's IngredientLuaName. It is
                        // null when the source lacks that interface, which leads to the class-only
                        // Object form.
                        sourceName = (binding.Source as IRecipeIngredientBindingSource)?.IngredientLuaName;
                        break;
                }
            }
            else if (binding.Type == BindingType.Alarm.ToString())
            {
                var alaramBinding = binding as IAlarmBinding;
                switch (alaramBinding?.AlarmBindObjectTypeData)
                {
                    case AlarmBindObjectType.Alarm:
                        sourceClassName = "Alarm";
                        GetAlarmGroupProperties(binding, targetService, ref sourceName, ref sourceProperty);
                        // Only the alarm group case writes the result dictionary directly. Object
                        // is therefore just ["Alarm"], and the group name travels as the first
                        // Property entry, added by GetAlarmGroupProperties.
                        luaDictionary["Object"] = new List<string> { (sourceClassName) };
                        luaDictionary["Property"] = sourceProperty;
                        break;

                    case AlarmBindObjectType.AlarmRecord:
                        // Alarm records are described as variables: the name is the alarm's
                        // variable name with any ".Value" tail removed.
                        sourceClassName = "Variables";
                        GetAlarmRecordProperties(binding, targetService, ref sourceName, ref sourceProperty);
                        break;

                    case AlarmBindObjectType.AlarmInfo:
                        sourceClassName = "Alarm";
                        sourceName = string.Empty;
                        GetAlarmProperties(binding, ref sourceProperty);
                        break;

                    case AlarmBindObjectType.OperationLog:
                        sourceClassName = "OperationLog";
                        sourceName = string.Empty;
                        GetOperationLogProperties(binding, ref sourceProperty);
                        break;
                }
            }

            // A non-empty dictionary here can only come from the alarm group case, which has
            // already set both keys.
            if (luaDictionary.Count > 0)
            {
                return luaDictionary;
            }
            else if (!string.IsNullOrWhiteSpace(sourceName))
            {
                return new Dictionary<string, object>
                {
                   { "Object", new List<string>{ (sourceClassName), (sourceName) } },
                   { "Property", sourceProperty }
                };
            }
            else
            {
                return new Dictionary<string, object>
                {
                   { "Object", new List<string>{ (sourceClassName) } },
                   { "Property", sourceProperty }
                };
            }
        }

        /// <summary>
        /// Adds the raw "Property" value from the source when present; otherwise the list is left
        /// as it was.
        /// </summary>
        public static void GetRecipeIngredientValues(IBinding binding, ref List<object> sourceProperty)
        {
            var source = binding.Source;

            if (source != null && source.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                sourceProperty.Add(source.SourceValue["Property"]);
            }
        }

        public static ScriptNode GetScriptNodeByExpresion(ITargetService targetService, string expression)
        {
            // A new single-line parser is built on every call; the two rewrites below happen
            // before parsing because the grammar does not accept those forms.
            var expressionParser = ExpressionParser.CreateSingleLineParser(true);

            if (expression.Contains("[FromData]"))
            {
                // Replacing [FromData] with ___FromData___ as Antlr can not recognise [FromData] when there is a space after [
                expression = expression.Replace("[FromData]", "___FromData___");
            }
            if (expression.Contains(">>>"))
            {
                //replacing >>> with ?? before parsing
                expression = expression.Replace(">>>", "??");
            }
            // The "=" prefix makes the parser treat the text as the right-hand side.
            // GetValidScriptNode unwraps it, and if the shape is unexpected it re-parses the
            // already rewritten expression without the prefix.
            var expressionStr = "=" + expression;
            var parsedScriptNode = expressionParser.Parse(targetService, null, expressionStr);

            return GetValidScriptNode(parsedScriptNode, expression, targetService);
        }

        /// <summary>
        /// Unlike GetScriptNodeByExpresion, this parses the text as given (no "=" prefix and no
        /// rewrites). Only a top-level member access can qualify; any other parse result returns
        /// null.
        /// </summary>
        public static ArrayIndirectWrapperNode GetVariableIndirectExpression(ITargetService targetService, string expression, IDictionary<string, object> converterData = null, bool isLangIDBinding = false)
        {
            var expressionParser = ExpressionParser.CreateSingleLineParser(true);

            var parsedScriptNode = expressionParser.Parse(targetService, null, expression);

            if (!(parsedScriptNode is SimpleMemberAccessExpressionNode scriptNode))
            {
                return null;
            }

            return GetVariableIndirectExpression(scriptNode, targetService, converterData, isLangIDBinding);
        }

        /// <summary>
        /// Builds a variable binding for a path whose array index is itself an expression. It
        /// returns null unless both BindingHelper.IsArrayIndirect and IsIdentifierArrayIndirect
        /// accept the node. The binding is created from the corrected default path and
        /// synchronized. It is then wrapped, and the wrapper's children are filled with the path's
        /// identifiers and index sub-expressions.
        /// </summary>
        public static ArrayIndirectWrapperNode GetVariableIndirectExpression(SimpleMemberAccessExpressionNode simpleMemberAccessNode, ITargetService targetService, IDictionary<string, object> converterData = null, bool isLangIDBinding = false)
        {
            if (!BindingHelper.IsArrayIndirect(simpleMemberAccessNode.Expression) || !IsIdentifierArrayIndirect(simpleMemberAccessNode))
            {
                return null;
            }
            var defaultArrayPath = simpleMemberAccessNode.ToExpressionString();

            // isSkipParentItem is true here, unlike the default used by other callers of the path
            // helper.
            var correctedDefaultArrayPath = GetDefaultArrayPathWithProperIndexWithProperty(targetService, defaultArrayPath, true);

            var dict = targetService.VariableService.GetBindingDictionary(correctedDefaultArrayPath, true, false);

            if (converterData != null)
            {
                // Converter data, when supplied, rides along in the binding dictionary under
                // "Converter" before the binding is created.
                dict.Add("Converter", converterData);
            }

            // The language-table flag goes two levels down, into the dictionary under "Source"
            // inside the dictionary under "Source". It is only added when that inner dictionary
            // exists.
            if (isLangIDBinding && (dict["Source"] as IDictionary<string, object>).TryGetValue<IDictionary<string, object>>("Source", out var data))
            {
                data.Add("IsLanguageTable", true);
            }
            var binding = targetService.BindingService.Create(BindingType.Variable.ToString(), dict);
            // Synchronized before wrapping, so the wrapper and its children are built on a
            // resolved binding.
            binding.Synchronize();
            var arrayExpressionWrapperNode = new ArrayIndirectWrapperNode(simpleMemberAccessNode, binding);
            UpdateArrayIndirectChildren(ref arrayExpressionWrapperNode, simpleMemberAccessNode, targetService, isLangIDBinding);
            return arrayExpressionWrapperNode;
        }

        /// <summary>
        /// Turns one property-path step into a name or a number. A numeric name under a list
        /// property becomes an int: it keeps its 0-based value when the list is named "Channels",
        /// and is shifted to 1-based otherwise. For example, step "2" under a list "Items" gives 3,
        /// and under "Channels" gives 2. Non-numeric steps stay as their name.
        /// </summary>
        public static object NameOrIndex(IProperty prop)
        {
            if (prop.Parent?.Value is IListProperty && int.TryParse(prop.Name, out var i))
            {
                return prop.Parent.Name.Equals("Channels") ? i : i + 1;
            }

            return prop.Name;
        }

        /// <summary>
        /// Depth-first scan that stops at the first BinaryAssignmentOperatorExpression anywhere in
        /// the tree (a compound assignment) and reports its operator text. A null node, a node
        /// without children, and children that are not ScriptNode instances (they become null
        /// through "as") all count as valid.
        /// </summary>
        public static bool ValidateArithmeticOperator(ScriptNode scriptNode, out string invalidOperator)
        {
            invalidOperator = string.Empty;
            if (scriptNode == null)
            {
                return true;
            }
            else if (scriptNode is BinaryAssignmentOperatorExpression assignBinaryExpr)
            {
                invalidOperator = assignBinaryExpr.Operator;
                return false;
            }
            else if (scriptNode.Children == null)
            {
                return true;
            }

            foreach (var childNode in scriptNode.Children)
            {
                var childScriptNode = childNode as ScriptNode;
                if (!ValidateArithmeticOperator(childScriptNode, out invalidOperator))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Public Methods

        #region Internal Methods

        internal static IBinding CreateBindingSource(string expression, ITargetService targetService, bool isLangIDBinding)
        {
            var expressionParts = expression.Split('.');

            if (expressionParts.Length > 1)
            {
                var firstPart = expressionParts.First();

                if (firstPart.Equals("@recipe", StringComparison.OrdinalIgnoreCase))
                {
                    return CreateRecipeBindingSource(targetService, expression);
                }
                else if (firstPart.Equals("@screen", StringComparison.OrdinalIgnoreCase))
                {
                    return CreateGraphicalObjectBindingSource(targetService, expression);
                }
                else if (firstPart.Equals("@allAlarm", StringComparison.OrdinalIgnoreCase))
                {
                    return CreateAlarmBindingSource(targetService, expression);
                }
                else if (firstPart.Equals("@target", StringComparison.OrdinalIgnoreCase))
                {
                    return CreateTargetBindingSource(targetService, expression);
                }
                //Binding with expressions operation (In Extract function)
                else if (firstPart.Equals("Math", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }

            return CreateVariableBindingSource(targetService, expression, isLangIDBinding);
        }

        /// <summary>
        /// To build ExpressionWrapperNode either from scriptNode with binding is not sync or with sync new binding created
        /// </summary>
        /// <param name="scriptNode"></param>
        /// <returns></returns>
        internal static ExpressionWrapperNode GetItemizedExpression(ScriptNode scriptNode, ITargetService targetService, bool isLangIDBinding)
        {
            ExpressionWrapperNode expressionWrapperNode;
            // Runs at every recursive level, so each subtree is rescanned; any compound assignment
            // aborts the whole itemization with OperatorNotSupportedException.
            if (!ValidateArithmeticOperator(scriptNode, out string invalidOperator))
            {
                throw new OperatorNotSupportedException(invalidOperator);
            }

            // A member access made only of identifiers becomes a bound source. Any other member
            // access must be an array-indirect path, or the expression is rejected.
            if (scriptNode is SimpleMemberAccessExpressionNode accessNode)
            {
                if (IsIdentiferNodeThroughout(accessNode))
                {
                    var binding = CreateBindingSource(accessNode.ToExpressionString(), targetService, isLangIDBinding);
                    // The binding source is synchronized before it is stored on the access node,
                    // so the wrapper carries a resolved source; CreateBindingSource returns
                    // null for "Math." paths, which are then kept as plain identifiers.
                    binding?.Source?.Synchronize();
                    accessNode.BindingNode = binding;
                    expressionWrapperNode = binding != null ? new BindSourceWrapperNode(accessNode, binding) : new IdentifierWrapperNode(accessNode);
                }
                else
                {
                    // The overload taking the node is used here, so no converter data and no
                    // language-table flag reach array-indirect bindings built from this branch.
                    var arrayExpressionWrapperNode = GetVariableIndirectExpression(accessNode, targetService);
                    expressionWrapperNode = arrayExpressionWrapperNode;
                    if (arrayExpressionWrapperNode != null)
                    {
                        var arrayIndirectWrapper = expressionWrapperNode as ArrayIndirectWrapperNode;
                        arrayIndirectWrapper.Binding?.Source?.Synchronize();
                        accessNode.BindingNode = arrayIndirectWrapper.Binding;
                    }
                    else
                    {
                        throw new ExpressionParseException("Invalid Expression Token");
                    }
                }
            }
            else if (scriptNode is TerminalNode)
            {
                // Terminals are variable identifiers, which are re-expanded with ".Value", or
                // literals and other tokens, which are wrapped as they are.
                expressionWrapperNode = ValidateTerminalNode(scriptNode, targetService, isLangIDBinding);
            }
            else if (scriptNode is InvocationExpressionNode)
            {
                // By position, child 0 is the function being called and child 1 is its argument
                // list.
                var callerNode = scriptNode.Children[0] as ScriptNode;
                var argumentNode = scriptNode.Children[1] as ArgumentListNode;
                expressionWrapperNode = new InvocationExpressionWrapperNode(scriptNode, callerNode);
                if (argumentNode != null)
                {
                    // For functions the converter service knows, the argument count must equal the
                    // declared parameter count exactly; unknown functions accept any number of
                    // arguments.
                    if (targetService.ConverterService.TryGetInvocationExpression(callerNode?.Expression, out var invocation))
                    {
                        if (argumentNode.Children.Count != invocation.ParameterCount)
                        {
                            throw new ParameterCountMismatchException(callerNode?.Expression, invocation.ParameterCount, argumentNode.Children.Count);
                        }
                    }
                    foreach (var argNode in argumentNode.Children)
                    {
                        // Each argument node keeps its value expression as its first child, and
                        // that expression is itemized recursively with the same flags.
                        expressionWrapperNode.Children.Add(GetItemizedExpression(argNode.Children[0].As<ScriptNode>(), targetService, isLangIDBinding));
                    }
                }
                else
                {
                    throw new ExpressionParseException("Invalid Expression Token");
                }
            }
            else if (scriptNode is ElementAccessExpressionNode)
            {
                // An indexed access such as "Var1[0]" has ".Value" appended, is re-parsed with the
                // "=" prefix and is itemized again. The result "Var1[0].Value" then reaches the
                // member-access branch. An access already ending in an identifier, or one that
                // fails CheckDotValueNeedToBeAppended, is rejected.
                if (scriptNode.Expression != null && !(scriptNode.Children.Last() is IdentifierNameNode) && CheckDotValueNeedToBeAppended(scriptNode))
                {
                    string expr = scriptNode.Expression + ".Value";
                    var expressionParser = ExpressionParser.CreateSingleLineParser(true);
                    var expressionStr = "=" + expr;
                    var parsedScriptNode = expressionParser.Parse(targetService, null, expressionStr);
                    var validScriptNode = GetValidScriptNode(parsedScriptNode, expr, targetService);
                    return GetItemizedExpression(validScriptNode, targetService, isLangIDBinding);
                }
                else
                {
                    throw new ExpressionParseException("Invalid Expression Token");
                }
            }
            else if (scriptNode is BracketedArgumentListNode)
            {
                // A bracket list can only appear inside an access expression, so meeting one on
                // its own is a parse error.
                throw new ExpressionParseException("Invalid Expression Token");
            }
            else
            {
                // Operators, parentheses, casts and any other node kinds get a wrapper chosen by
                // kind, and their children are itemized in source order.
                expressionWrapperNode = GetNonTerminalWrapperNode(scriptNode);
                if (scriptNode.Children != null && scriptNode.Children.Any())
                {
                    foreach (var child in scriptNode.Children)
                    {
                        expressionWrapperNode.AddChild(GetItemizedExpression(child as ScriptNode, targetService, isLangIDBinding));
                    }
                }
            }

            return expressionWrapperNode;
        }

        /// <summary>
        /// Val.Value[0][1][2] the access Node after this could be used .Value have to be removed
        /// </summary>
        /// <param name="scriptNode"></param>
        /// <returns></returns>
        private static bool CheckDotValueNeedToBeAppended(ScriptNode scriptNode)
        {
            var scriptNodeExpString = scriptNode.Expression;
            if (scriptNode.Children.Count < 2 || scriptNodeExpString.Count(c => c == '[') != scriptNodeExpString.Count(c => c == ']'))
            {
                return false;
            }
            var firstScriptNode = scriptNode.Children.First().As<ScriptNode>();
            var secondScriptNode = scriptNode.Children.Skip(1).First().As<ScriptNode>();

            if (firstScriptNode == null || secondScriptNode == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(firstScriptNode.ToString()))
            {
                if ((secondScriptNode as BracketedArgumentListNode) is BracketedArgumentListNode accellist &&
                    accellist.Children.Count > 0 && !string.IsNullOrEmpty(secondScriptNode.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each of these builders asks its own service for a binding dictionary for the full
        /// expression and creates a binding of the matching type name.
        /// </summary>
        private static IBinding CreateAlarmBindingSource(ITargetService targetService, string expression)
        {
            IDictionary<string, object> dic = targetService.AlarmService.GetBindingDictionary(expression);
            return targetService.BindingService.Create(BindingType.Alarm.ToString(), dic);
        }

        private static IBinding CreateGraphicalObjectBindingSource(ITargetService targetService, string expression)
        {
            IDictionary<string, object> dic = targetService.ScreenService.GetBindingDictionary(expression);
            return targetService.BindingService.Create(BindingType.GraphicObject.ToString(), dic);
        }

        private static IBinding CreateRecipeBindingSource(ITargetService targetService, string expression)
        {
            var dic = targetService.RecipeService.GetBindingDictionary(expression);
            return targetService.BindingService.Create(BindingType.Recipe.ToString(), dic);
        }

        private static IBinding CreateTargetBindingSource(ITargetService targetService, string expression)
        {
            var dic = targetService.GetBindingDictionary(expression);
            return targetService.BindingService.Create(BindingType.Target.ToString(), dic);
        }

        /// <summary>
        /// The variable service is asked with the same two flags as in
        /// GetVariableIndirectExpression, and the language-table flag is injected the same way,
        /// into Source inside Source.
        /// </summary>
        private static IBinding CreateVariableBindingSource(ITargetService targetService, string expression, bool isLangIDBinding)
        {
            IDictionary<string, object> dic = targetService.VariableService.GetBindingDictionary(expression, true, false);
            if (isLangIDBinding && (dic["Source"] as IDictionary<string, object>).TryGetValue<IDictionary<string, object>>("Source", out var data))
            {
                data.Add("IsLanguageTable", true);
            }
            return targetService.BindingService.Create(BindingType.Variable.ToString(), dic);
        }

        /// <summary>
        /// The group is looked up by the id stored under "Expression", converted with the invariant
        /// culture, and its name becomes sourceName. Without a source the binding's element name is
        /// used. Property then receives the group name followed by the value stored under "Name".
        /// </summary>
        private static void GetAlarmGroupProperties(IBinding binding, ITargetService targetService,
            ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;

            if (source != null)
            {
                // Assumes a non-null source always carries an "Expression" entry.
                var groupId = source.SourceValue["Expression"];

                var groupNode = targetService.AlarmService.FindGroupById(Convert.ToInt32(groupId, CultureInfo.InvariantCulture));

                sourceName = groupNode?.Name;
            }
            else
            {
                sourceName = binding.ElementName;
            }

            if (source != null && source.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                var sourceProperties = source.SourceValue["Property"] as Dictionary<string, object>;

                // The key match is exact and case-sensitive. The result is null when there is no
                // "Name" key or the "Property" value is not a Dictionary<string, object>.
                var nameValue = sourceProperties?.Where(x => x.Key.Equals("Name")).Select(x => x.Value).FirstOrDefault();

                sourceProperty.Add(sourceName);
                sourceProperty.Add(nameValue);
            }
        }

        /// <summary>
        /// Only the value under "Name" in the property dictionary is reported for alarm info; the
        /// instance name stays empty.
        /// </summary>
        private static void GetAlarmProperties(IBinding binding, ref List<object> sourceProperty)
        {
            var source = binding.Source;

            if (source != null && source.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                var sourceProperties = source.SourceValue["Property"] as Dictionary<string, object>;

                var nameValue = sourceProperties?.Where(x => x.Key.Equals("Name")).Select(x => x.Value).FirstOrDefault();

                sourceProperty.Add(nameValue);
            }
        }

        private static void GetAlarmRecordProperties(IBinding binding, ITargetService targetService,
            ref string sourceName, ref List<object> sourceProperty)
        {
            // Stays null when the binding has no source or the id matches no alarm; the property
            // helper below is still called with it.
            IAlarm alarm = null;
            var source = binding.Source;

            if (source != null)
            {
                var alarmId = source.SourceValue["Expression"];

                alarm = targetService.AlarmService.FindById(Convert.ToInt32(alarmId, CultureInfo.InvariantCulture));

                if (alarm != null)
                {
                    sourceName = GetAlarmVariableName(alarm.VariableName);
                }
            }
            else
            {
                sourceName = binding.ElementName;
            }

            var prop = Common.GetAlarmBindingSourceProperties(source, alarm);
            sourceProperty.Add(prop);
        }

        /// <summary>
        /// for getting Last.Array[1][2] 
        /// first getting array [1],[2]
        /// when we get bracketed expression 1,
        ///     The left node of elementaccessExpression will be either IdentifierNameNode or another ElementAcessExpressionNode 
        /// when we get Bracketed expression 2, the left node of elementaccessExpression will be SimpleAccessExpression Node
        /// </summary>
        /// <param name="elementAccessNode"></param>
        /// <returns></returns>
        private static IEnumerable<BracketedArgumentListNode> GetArgumentsForArrayIndirect(ElementAccessExpressionNode elementAccessNode)
        {
            // Collects bracket lists from the outermost access inward. For "A[1][2]" the list
            // "[2]" comes first and "[1]" second; the caller reverses this back to source order.
            var result = new List<BracketedArgumentListNode>();
            if (elementAccessNode.Children[1] is BracketedArgumentListNode argumentListNode)
            {
                result.Add(argumentListNode);
            }

            if (elementAccessNode.Children[0] is ElementAccessExpressionNode nestedElementAccessNode)
            {
                result.AddRange(GetArgumentsForArrayIndirect(nestedElementAccessNode));
            }
            return result;
        }

        /// <summary>
        /// The instance name comes from the source's IPropertyObject. The property list is replaced
        /// with the root-first path of the source's IProperty; when there is no IProperty the
        /// original list instance is kept.
        /// </summary>
        private static void GetGraphicObjectProperties(IBinding binding, ref string sourceName,
            ref List<object> sourceProperty)
        {
            var source = binding.Source;
            sourceName = source.GetSourceClass<IPropertyObject>()?.Name;

            if (source.GetSourceClass<IProperty>() != null)
            {
                sourceProperty = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
            }
        }

        /// <summary>
        /// Picks the wrapper class matching the node kind and falls back to the generic
        /// NonTerminalWrapperNode for any other kind.
        /// </summary>
        private static ExpressionWrapperNode GetNonTerminalWrapperNode(ScriptNode scriptNode)
        {
            if (scriptNode is BinaryOperatorExpression)
            {
                return new BinaryOperatorNonTerminalWrapperNode(scriptNode);
            }
            else if (scriptNode is ParenthesizedExpressionNode)
            {
                return new ParenthesizedNonTerminalWrapperNode(scriptNode);
            }
            else if (scriptNode is UnaryOperatorExpression)
            {
                return new UnaryOperatorNonTerminalWrapperNode(scriptNode);
            }
            else if (scriptNode is CastExpressionNode)
            {
                return new CastExpressionWrapperNode(scriptNode);
            }
            else if (scriptNode is UnaryMinusExpressionNode)
            {
                return new UnaryMinusNonTerminalWrapperNode(scriptNode);
            }
            else if (scriptNode is UnaryPlusExpressionNode)
            {
                return new UnaryPlusNonTerminalWrapperNode(scriptNode);
            }

            return new NonTerminalWrapperNode(scriptNode);
        }

        /// <summary>
        /// Same path as for graphic objects, but the second path element is renamed through
        /// OperationLog.PropertyNameMapper; paths with one element are left as they are.
        /// </summary>
        private static void GetOperationLogProperties(IBinding binding,
            ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.GetSourceClass<IProperty>() != null)
            {
                sourceProperty = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                if (sourceProperty != null && sourceProperty.Count > 1)
                {
                    sourceProperty[1] = OperationLog.PropertyNameMapper(sourceProperty[1].ToString());
                }
            }
        }

        /// <summary>
        /// The instance name always comes from the recipe service's RecipeControl, whatever the
        /// binding says.
        /// </summary>
        private static void GetRecipeControlProperties(IBinding binding, ITargetService targetService,
            ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;

            sourceName = targetService.RecipeService.RecipeControl.Name;

            if (source != null && source.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                sourceProperty.Add(source.SourceValue["Property"]);
            }
        }

        /// <summary>
        /// The first path step is moved into sourceName and removed from the list. For example, a
        /// path of ["Network","Address"] gives sourceName "Network" and Property ["Address"]. A
        /// one-step path is left whole and sourceName stays empty.
        /// </summary>
        private static void GetTargetProperties(IBinding binding, ref string sourceName,
            ref List<object> sourceProperty)
        {
            var source = binding.Source;
            if (source.GetSourceClass<IProperty>() != null)
            {
                sourceProperty = new List<object>(PropertyPath(source.GetSourceClass<IProperty>()));
                if (sourceProperty != null && sourceProperty.Count > 1)
                {
                    sourceName = sourceProperty[0].ToString();
                    sourceProperty.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// A parse of "=expr" is taken as valid when it has one or two children and starts with an
        /// identifier; its second child is then the actual expression. Any other shape is re-parsed
        /// from the text without the "=" prefix.
        /// </summary>
        private static ScriptNode GetValidScriptNode(ScriptNode scriptNode, string originalExpression, ITargetService targetService)
        {
            if (scriptNode != null && scriptNode.Children?.Count > 0 && scriptNode.Children.Count < 3 && scriptNode.Children[0] is IdentifierNameNode)
            {
                return scriptNode.Children[1] as ScriptNode;
            }
            else
            {
                return ExpressionParser.CreateSingleLineParser(true).Parse(targetService, null, originalExpression);
            }
        }

        /// <summary>
        /// The variable is looked up by the id under "Expression", using the invariant culture. Its
        /// FullName becomes the instance name, or null when no variable matches.
        /// </summary>
        private static void GetVariableProperties(IBinding binding, ITargetService targetService,
            ref string sourceName, ref List<object> sourceProperty)
        {
            var source = binding.Source;

            if (source != null)
            {
                var index = source.SourceValue["Expression"];

                sourceName = targetService.VariableService.FindById(Convert.ToInt32(index, CultureInfo.InvariantCulture))?.FullName;
            }
            else
            {
                sourceName = binding.ElementName;
            }

            if (source != null && source.SourceValue != null && source.SourceValue.ContainsKey("Property"))
            {
                sourceProperty.Add(source.SourceValue["Property"]);
            }
        }

        /// <summary>
        /// Follows the left children down through member and element accesses and succeeds when the
        /// chain ends in an identifier. Every level must have exactly two children, and the
        /// right-hand children are not inspected.
        /// </summary>
        private static bool IsAccessNodeThroughout(Interface.Models.ScreenDesign.Expression.IntermediateNode expressionNode)
        {
            if (expressionNode.Children.Count != 2)
            {
                return false;
            }

            var childScriptNode = expressionNode.Children[0];
            if (childScriptNode is IdentifierNameNode)
            {
                return true;
            }
            else if (childScriptNode is SimpleMemberAccessExpressionNode simpleMemberNode)
            {
                return IsAccessNodeThroughout(simpleMemberNode);
            }
            else if (childScriptNode is ElementAccessExpressionNode elementAccessExpNode)
            {
                return IsAccessNodeThroughout(elementAccessExpNode);
            }
            return false;
        }

        /// <summary>
        /// Walks down nested element accesses. As soon as the left side is a member access it
        /// switches to the stricter IsIdentiferNodeThroughout check.
        /// </summary>
        private static bool IsElementAccessNodeThroughout(ElementAccessExpressionNode elementAccessExpressionNode)
        {
            if (elementAccessExpressionNode.Children.Count != 2)
            {
                return false;
            }

            var childScriptNode = elementAccessExpressionNode.Children[0];
            if (childScriptNode is IdentifierNameNode)
            {
                return true;
            }

            else if (childScriptNode is SimpleMemberAccessExpressionNode simpleMemberNode)
            {
                return IsIdentiferNodeThroughout(simpleMemberNode);
            }
            else if (childScriptNode is ElementAccessExpressionNode childAccessExpNode)
            {
                return IsElementAccessNodeThroughout(childAccessExpNode);
            }

            return false;
        }

        /// <summary>
        /// At every level the right child must be an identifier with no children of its own. The
        /// chain succeeds when it ends in an identifier, or in an element access whose expression
        /// BindingHelper does not report as array indirect. So "A.B.C" passes, while an indirect
        /// index anywhere on the left spine fails.
        /// </summary>
        private static bool IsIdentiferNodeThroughout(SimpleMemberAccessExpressionNode simpleMemberAccessNode)
        {
            if (simpleMemberAccessNode.Children.Count != 2)
            {
                return false;
            }
            var childNode = simpleMemberAccessNode.Children[0];
            var propertyNode = simpleMemberAccessNode.Children[1];
            if (propertyNode is IdentifierNameNode && propertyNode.Children.Count == 0)
            {
                if (childNode is IdentifierNameNode)
                {
                    return true;
                }
                else if (childNode is SimpleMemberAccessExpressionNode simpleMemberNode)
                {
                    return IsIdentiferNodeThroughout(simpleMemberNode);
                }
                else if (childNode is ElementAccessExpressionNode arrayAccessNode)
                {
                    return !BindingHelper.IsArrayIndirect(arrayAccessNode?.Expression);
                }
            }
            return false;
        }

        private static bool IsIdentifierArrayIndirect(SimpleMemberAccessExpressionNode simpleMemberAccessNode)
        {
            // Both the access node and its left node must have exactly this many children.
            const int twoIndryExpressionChild = 2;
            if (simpleMemberAccessNode.Children.Count != 2)
            {
                return false;
            }
            var leftNode = simpleMemberAccessNode.Children[0];

            var rightNode = simpleMemberAccessNode.Children[1];
            // The right side must be an identifier, and the left side an access with two children
            // that matches one of three shapes: an identifier path indexed by a bracket list, a
            // chain of element accesses, or the nested-index shape described below.
            if (leftNode is ElementAccessExpressionNode || leftNode is SimpleMemberAccessExpressionNode)
            {
                if (rightNode is IdentifierNameNode)
                {
                    // means variable provided either variable or after the bracket expression. If there is an array in this binary node the children[0] of this access node will be a simpleAccessnode
                    if (leftNode.Children.Count != twoIndryExpressionChild)
                    {
                        return false;
                    }
                    else
                    {
                        var leftPart = leftNode.Children[0];
                        if ((leftPart is SimpleMemberAccessExpressionNode leftChild && IsIdentiferNodeThroughout(leftChild)) || leftPart is IdentifierNameNode)
                        {
                            if (leftNode.Children[1] is BracketedArgumentListNode)
                            {
                                return true;
                            }
                        }
                        if (leftPart is ElementAccessExpressionNode leftPartArray && IsElementAccessNodeThroughout(leftPartArray))
                        {
                            return true;
                        }

                        //this is done when we get expression like Var5[0][[index]] = 90;,
                        //for this leftpart.children[0] will be Idnetifier(___Var5___), leftpart.children[1] will be 0 and rightnode will be index 
                        //[index] will be right node of leftpart instead of leftpart.right node
                        return IsAccessNodeThroughout(leftNode.Children[0] as Interface.Models.ScreenDesign.Expression.IntermediateNode);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reverses AncestorsAndSelf and maps each step through NameOrIndex. For a self-first
        /// ancestor list, the result runs from the root down to the property itself.
        /// </summary>
        private static IEnumerable<object> PropertyPath(IProperty prop)
        {
            return prop.AncestorsAndSelf().Reverse().Select(x => NameOrIndex(x));
        }

        /// <summary>
        /// Walks from the outermost access leftward, adding children as it goes. Identifiers and
        /// member accesses become IdentifierWrapperNode. Bracket lists become
        /// BracketedExpressionWrapperNode whose index expressions are itemized recursively, so an
        /// indirect index gets its own binding. A node without exactly two children ends the walk
        /// and is added as an identifier. Because each right side is added before recursing left,
        /// children appear from right to left.
        /// </summary>
        private static void UpdateArrayIndirectChildren(ref ArrayIndirectWrapperNode expressionWrapperNode, ScriptNode accessNode, ITargetService targetService, bool isLangIDBinding)
        {
            if (accessNode.Children.Any() && accessNode.Children.Count == 2)
            {
                var leftNode = accessNode.Children[0].As<ScriptNode>();
                var rightNode = accessNode.Children[1].As<ScriptNode>();
                //getting Last.Array[0][1] - the outer most is rightnode and array[0](argument) is left node ( Array[0] is left node)
                //Array[0] is access node
                // in case of multiple childrens, this array[0] access node is right node of inner access Node (left node)
                // below case is array[0] -@var1[0][1]
                if (rightNode is IdentifierNameNode)
                {
                    expressionWrapperNode.AddChild(new IdentifierWrapperNode(rightNode));
                    UpdateArrayIndirectChildren(ref expressionWrapperNode, leftNode, targetService, isLangIDBinding);
                }
                else if (rightNode is SimpleMemberAccessExpressionNode)
                {
                    expressionWrapperNode.AddChild(new IdentifierWrapperNode(rightNode));
                    UpdateArrayIndirectChildren(ref expressionWrapperNode, leftNode, targetService, isLangIDBinding);
                }
                else if (rightNode is ElementAccessExpressionNode elementAccessExpNode)
                {
                    var argList = GetArgumentsForArrayIndirect(elementAccessExpNode);
                    // Reversal puts this group's brackets back into source order, innermost first,
                    // before the walk continues left.
                    foreach (var item in argList.Reverse())
                    {
                        var newExpressionWrapper = new BracketedExpressionWrapperNode(item);
                        foreach (var arg in item.Children.OfType<ArgumentNode>())
                        {    //each argNode holds its index expression, Eg:[0], as first child
                            newExpressionWrapper.AddChild(GetItemizedExpression(arg.Children[0].As<ScriptNode>(), targetService, isLangIDBinding));
                        }
                        expressionWrapperNode.AddChild(newExpressionWrapper);
                    }
                    UpdateArrayIndirectChildren(ref expressionWrapperNode, leftNode, targetService, isLangIDBinding);
                }
                else if (rightNode is BracketedArgumentListNode elementAccessListNode)
                {
                    // A single bracket list is wrapped in a one-item list so it can share the same
                    // loop shape as the nested case.
                    var argList = new List<BracketedArgumentListNode>();
                    argList.Add(elementAccessListNode);
                    foreach (var item in argList.AsEnumerable().Reverse())
                    {
                        var newExpressionWrapper = new BracketedExpressionWrapperNode(item);
                        foreach (var arg in item.Children.OfType<ArgumentNode>())
                        {    //each argNode holds its index expression, Eg:[0], as first child
                            newExpressionWrapper.AddChild(GetItemizedExpression(arg.Children[0].As<ScriptNode>(), targetService, isLangIDBinding));
                        }
                        expressionWrapperNode.AddChild(newExpressionWrapper);
                    }
                    UpdateArrayIndirectChildren(ref expressionWrapperNode, leftNode, targetService, isLangIDBinding);
                }
            }
            else
            {
                expressionWrapperNode.AddChild(new IdentifierWrapperNode(accessNode));
            }
        }

        /// <summary>
        /// A variable identifier is re-parsed as "Name.Value" and itemized, normally landing in the
        /// member-access branch. Here the text is parsed without the "=" prefix and without
        /// GetValidScriptNode. A variable identifier with null Expression text, and every other
        /// terminal, becomes a plain TerminalWrapperNode.
        /// </summary>
        private static ExpressionWrapperNode ValidateTerminalNode(ScriptNode scriptNode, ITargetService targetService, bool isLangIDBinding)
        {
            ExpressionWrapperNode expressionWrapperNode;
            if (scriptNode.Type == "IdentifierName" && scriptNode is IdentifierNameNode idNameNode && idNameNode.IdentifierType == Services.ScreenDesign.ObjectTypeHelper.ObjectType.Variable)
            {
                if (scriptNode.Expression != null)
                {
                    var expressionParser = ExpressionParser.CreateSingleLineParser(true);

                    var expressionStr = scriptNode.Expression + ".Value";

                    return GetItemizedExpression(expressionParser.Parse(targetService, null, expressionStr), targetService, isLangIDBinding);
                }
            }
            expressionWrapperNode = new TerminalWrapperNode(scriptNode);
            return expressionWrapperNode;
        }

        #endregion Internal Methods
    }
}
