/*
 * Holds a binding source whose value is a script expression built from other bindings. Synchronize
 * reads the stored "Expression" text and escapes backslashes that come before quotes. It then
 * parses the text into a node tree and collects every bind-source node's binding as one-way. It
 * subscribes to those sources' update events and validates the tree, recording errors on the
 * target property. Each update event re-runs the operator and undefined checks against the cached
 * tree. GetLuaString reparses the expression, substituting any [FromData] placeholder with the
 * given binding's qualified name, refreshes the variable and recipe lists, and returns a
 * dictionary built from the new tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    /// <summary>
    /// The parsed tree is marked NonSerialized, so after deserialization it is null until
    /// Synchronize builds it again.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionBindingSource : BindingSource, IExpressionBindingSource
    {
        #region Fields

        /// <summary>
        /// One binding per bind-source node of the parsed tree, in flatten order; each source here
        /// is subscribed through Source_BindingSourceValueUpdated and unsubscribed before the list
        /// is cleared.
        /// </summary>
        private readonly IList<IBinding> _bindings = new List<IBinding>();
        /// <summary>
        /// Null when there is no expression, when parsing or validation failed, or after
        /// ElementName found it renders empty; ElementName then falls back to the marked raw text.
        /// </summary>
        [NonSerialized] private ExpressionWrapperNode _expressionNode;
        /// <summary>
        /// Refilled by UpdateBindingsinExpression on every GetLuaString call, one dictionary per
        /// recipe binding; the getter hands out this same list instance.
        /// </summary>
        private List<IDictionary<string, object>> _expressionRecipes;
        /// <summary>
        /// Refilled with every GetLuaString call, one Name/VarId/VariableType dictionary per
        /// variable or alarm-record binding whose variable could be resolved.
        /// </summary>
        private List<IDictionary<string, object>> _expressionVariables;
        /// <summary>
        /// True once an expression was found to use only "+" between string-typed members; reset at
        /// the start of Synchronize and used by GetLuaString to flag the reparsed tree.
        /// </summary>
        private bool _isStringConcatenation;
        /// <summary>
        /// Source category passed to the one-way binding map when checking whether a cast's target
        /// type is allowed.
        /// </summary>
        private string strNumeric = "NUMERIC";

        #endregion

        #region Constructors

        /// <summary>
        /// A null dictionary is replaced by an empty one before it is stored, and both output lists
        /// start empty.
        /// </summary>
        public ExpressionBindingSource(IDictionary<string, object> data)
        {
            SetSourceValue((data ?? new Dictionary<string, object>()), false);
            _expressionVariables = new List<IDictionary<string, object>>();
            _expressionRecipes = new List<IDictionary<string, object>>();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Same string as ElementName, so a parsed expression shows its rendered text and an
        /// unparsed one its marked raw text.
        /// </summary>
        public object Data => ElementName;

        /// <summary>
        /// Getter-only and never assigned in this class, so it stays null here.
        /// </summary>
        public string SourcePropertyType { get; }

        public IEnumerable<IBinding> Sources => _bindings;

        /// <summary>
        /// Prefers the rendered text of the parsed tree. If that text is empty, the tree is dropped
        /// as a side effect, so later reads and GetLuaString treat the expression as unparsed.
        /// </summary>
        public string ElementName
        {
            get
            {
                // Check if the expression node is not null.
                if (_expressionNode != null)
                {
                    // Get the expression node string.
                    var elementname = _expressionNode.ToExpressionString();

                    // Check if the node elementname is not null or empty.
                    if (!string.IsNullOrEmpty(elementname))
                    {
                        // Return the expression node string.
                        return elementname;
                    }

                    // Else make the expression node null.
                    _expressionNode = null;
                }

                // The "[undefined]" prefix marks unparsed text; ValidateUndefinedProperty searches
                // for it and SourceExpressionString strips it. Example: stored "a +" with no tree
                // gives "[undefined]a +".
                return "[undefined]" + SourceValue["Expression"].ToString();
            }
        }

        /// <summary>
        ///     Gets the expression node.
        /// </summary>
        public ExpressionWrapperNode ExpressionNode => _expressionNode;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns expression text without the undefined marker, e.g. "[undefined]a +" becomes "a
        /// +"; with a tree it uses the node's ToString rather than ToExpressionString.
        /// </summary>
        public string SourceExpressionString()
        {
            if (_expressionNode == null)
            {
                return ElementName.Replace("[undefined]", string.Empty);
            }

            return _expressionNode.ToString().Replace("[undefined]", string.Empty);
        }

        /// <summary>
        /// The copy is built from GetSaveDictionary, so its Expression holds the current rendered
        /// text, not necessarily the text originally stored.
        /// </summary>
        public IBindingSource Clone()
        {
            return new ExpressionBindingSource(GetSaveDictionary());
        }

        /// <summary>
        /// Returns the live list, which the next GetLuaString call clears and refills.
        /// </summary>
        public List<IDictionary<string, object>> GetExpressionRecipesList()
        {
            return _expressionRecipes;
        }

        /// <summary>
        /// Returns the live list, which the next GetLuaString call clears and refills.
        /// </summary>
        public List<IDictionary<string, object>> GetExpressionVariablesList()
        {
            return _expressionVariables;
        }

        public IDictionary<string, object> GetLuaString(IBinding binding)
        {
            // Without a parsed node, the stored expression text is used as the key, and the
            // placeholder substitution below is skipped.
            var key = _expressionNode?.ToString() ?? SourceExpressionString();

            // Records whether a placeholder was substituted, because only then is the
            // string-concatenation check run here.
            var isFromData = false;

            // Substitution happens only when the stored text holds the placeholder and a tree
            // exists. Example: "[FromData] + 1" with a target binding named Speed becomes
            // "@target.Speed + 1".
            if (SourceValue["Expression"].ToString().Contains("[FromData]") && _expressionNode != null)
            {
                isFromData = true;
                // Variable sources are inserted by plain name; the other source kinds get a scope
                // prefix.
                if (binding.Source is IVariableBindingSource)
                {
                    key = key.Replace("[FromData]", binding.Source.ElementName);
                }
                else if (binding.Source is ITargetBindingSource)
                {
                    key = key.Replace("[FromData]", "@target." + binding.Source.ElementName);
                }
                else if (binding.Source is IRecipeControlBindingSource)
                {
                    key = key.Replace("[FromData]", "@recipe." + binding.Source.ElementName);
                }
                else if (binding.Source is IRecipeIngredientBindingSource)
                {
                    key = key.Replace("[FromData]", "@recipe." + binding.Source.ElementName);
                }
                else if (binding.Source is IGraphicObjectBindingSource)
                {
                    // PanelId and Type fall back to 0 and Panel when they do not parse; the
                    // screen's element name is inserted, giving "@screen.<screen>.<element>".
                    var panelId = 0;
                    int.TryParse(binding.Source.SourceValue["PanelId"].ToString(), out panelId);
                    var type = ScreenDesignItemType.Panel;
                    if (!Enum.TryParse(binding.Source.SourceValue["Type"].ToString(), out type))
                    {
                        type = ScreenDesignItemType.Panel;
                    }

                    var screenName = TargetService.ScreenService.GetElementName(panelId, type);
                    key = key.Replace("[FromData]", "@screen." + screenName + "." + binding.Source.ElementName);
                }
                else if (binding is IAlarmBinding)
                {
                    // This branch tests the binding rather than its source and comes last, so an
                    // alarm binding whose source matches an earlier type takes that earlier
                    // branch.
                    key = key.Replace("[FromData]", "@AllAlarm." + binding.Source.ElementName);
                }
            }

            // The tree is rebuilt from the substituted text; the cached _expressionNode is left
            // untouched.
            var newExpressionNode = ExpressionHelper.GetExpressionNode(TargetService, key);
            // Refills the variable and recipe lists from the new tree before the dictionary is
            // produced.
            UpdateBindingsinExpression(newExpressionNode);
            if (isFromData)
            {
                // Synchronize skips operator validation for [FromData] expressions, so it runs
                // here on the substituted tree and may set _isStringConcatenation.
                ValidateExpressionNodeForStringConcat(newExpressionNode, _bindings);
            }

            if (_isStringConcatenation)
            {
                // The flag may come from Synchronize or from the check just above.
                SetStringConcatenateFlagForChildren(newExpressionNode.Node, _isStringConcatenation);
            }

            // Leaves, array indirections and unary minus are emitted as single-level dictionaries;
            // every other node with children is emitted as a full source dictionary.
            if ((newExpressionNode.Children == null) || (newExpressionNode.Children.Count == 0) || (newExpressionNode is ArrayIndirectWrapperNode) || (newExpressionNode is UnaryMinusNonTerminalWrapperNode))
            {
                return newExpressionNode.Node.GetSingleLevelExpressionDictionary();
            }

            return newExpressionNode.Node.GetExpressionSourceDictionary();
        }

        /// <summary>
        ///     Get Save Dictionary
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            // Works on a copy; Expression is rewritten to the marker-free text, so a parsed
            // expression is saved in its rendered form and an unparsed one as its raw text.
            var saveDictionary = SourceValue.ToDictionary();
            if (saveDictionary.ContainsKey("Expression"))
            {
                saveDictionary["Expression"] = SourceExpressionString();
            }

            return saveDictionary;
        }

        public void Synchronize()
        {
            // Old sources are unsubscribed before the list is cleared, so they no longer call back
            // into this instance once their bindings are dropped.
            _bindings.ForEach(binding => { binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated; });

            _bindings.Clear();
            _expressionNode = null;
            _isStringConcatenation = false;

            // Without a stored expression the method returns with no tree, no bindings and no
            // validation recorded.
            if (SourceValue == null)
            {
                return;
            }

            if (!SourceValue.ContainsKey("Expression"))
            {
                return;
            }

            var expression = SourceValue["Expression"] as string;

            // With an empty expression the tree is null, so ElementName carries the undefined
            // marker and ValidateUndefinedProperty records an Error.
            if (string.IsNullOrEmpty(expression))
            {
                {
                    ValidateUndefinedProperty();
                    return;
                }
            }

            try
            {
                // Escaping must happen before parsing, because the parser receives only the
                // rebuilt text.
                expression = ReplaceCharacterInExpression(expression);
                _expressionNode = ExpressionHelper.GetExpressionNode(TargetService, expression);

                // Every bind-source node in the tree becomes a one-way binding. Removing the
                // handler before adding it keeps a source that appears twice from being subscribed
                // twice.
                foreach (var bindSourceExpressionNode in _expressionNode.Flatten().OfType<BindSourceWrapperNode>())
                {
                    bindSourceExpressionNode.Binding.Mode = BindingMode.OneWay;
                    _bindings.Add(bindSourceExpressionNode.Binding);
                    if (bindSourceExpressionNode.Binding?.Source != null)
                    {
                        bindSourceExpressionNode.Binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
                        bindSourceExpressionNode.Binding.Source.BindingSourceValueUpdated += Source_BindingSourceValueUpdated;
                    }
                }

                foreach (var binding in _bindings)
                {
                    // Each collected binding is pointed at the property this expression is bound
                    // to.
                    binding.SetTargetProperty(TargetProperty, true);
                }

                // Order matters: the function check may null the tree, then the undefined check
                // sees the marker, and operator validation is skipped because it needs a tree.
                ValidateExpressionSourceDictionaryFunction();
                ValidateUndefinedProperty();
                ValidateExpressionOperator(_expressionNode, _bindings, expression);
            }
            catch (ParameterCountMismatchException exception)
            {
                // Errors are recorded only when a target property exists to carry them.
                if (TargetProperty != null)
                {
                    AddErrorAndUpdateBinding("ERROR_MESSAGE_PARAMETER_COUNT_MISMATCH_IN_EXPRESSION", TargetProperty.Name, exception.Expression, exception.WrongParameterCount, exception.CorrectParameterCount);
                }
            }
            catch (OperatorNotSupportedException oe)
            {
                if (TargetProperty != null)
                {
                    AddErrorAndUpdateBinding("ERROR_MESSAGE_UNDEFINED_OPERATOR_NOT_SUPPORTED", TargetProperty.Name, oe.Operator);
                }
            }
            catch (Exception)
            {
                if (TargetProperty != null)
                {
                    AddErrorAndUpdateBinding("ERROR_MESSAGE_UNDEFINED", TargetProperty.Name);
                }
            }
        }

        public void ValidateUndefinedProperty()
        {
            // The same message key is added at Error level when the marker is present and at
            // Information level otherwise, so each call records the current outcome of the check.
            if (ElementName.Contains("[undefined]"))
            {
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error,
                    "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
            }
            else
            {
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Information,
                    "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
            }
        }

        private void AddErrorAndUpdateBinding(string messageKey, params object[] messageParameters)
        {
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, messageKey, messageParameters));
            // After the error is recorded, the bindings are unsubscribed and dropped and the tree
            // is nulled, so ElementName falls back to the marked raw text.
            _bindings.ForEach(binding => { binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated; });

            _bindings.Clear();
            _expressionNode = null;
        }

        /// <summary>
        /// Copies text up to the first backslash and then the run of characters up to the next
        /// quote. If that run ends in an odd number of backslashes, one more is added. The quote
        /// and the following character are copied before the rest is processed recursively.
        /// Example: x\"y gives x\\"y, while x\\"y stays unchanged because the run length is even.
        /// </summary>
        private void BuildValidString(string expression, ref StringBuilder sb)
        {
            var index = expression.IndexOf("\\", StringComparison.CurrentCulture);
            if (index != -1)
            {
                sb.Append(expression.Substring(0, index));
                var backslashCount = 0;
                var noBackslash = false;

                while (index < expression.Length && expression[index] != '"' && expression[index] != '\'')
                {
                    sb.Append(expression[index]);
                    if (expression[index] == '\\')
                    {
                        backslashCount++;
                        noBackslash = false;
                    }
                    else
                    {
                        backslashCount = 0;
                        // Any non-backslash character in the run resets the count, so only
                        // backslashes directly before the quote decide whether one is added.
                        noBackslash = true;
                    }

                    index++;
                }

                if (!noBackslash && backslashCount % 2 != 0)
                {
                    sb.Append("\\");
                }

                sb.Append(expression[index]);

                // Copies the character after the quote when there is one, then handles the
                // remainder the same way, so each later backslash run is checked on its own.
                if (index + 2 <= expression.Length)
                {
                    sb.Append(expression[index + 1]);
                    expression = expression.Substring(index + 2);
                    BuildValidString(expression, ref sb);
                }
            }
            else
            {
                // Text with no backslash is copied unchanged.
                sb.Append(expression);
            }
        }

        /// <summary>
        /// Returns the type name used in operator validation. For variable sources it is the UDT
        /// element type name, the variable's data type, or "Parent" for parent variables. Other
        /// sources give their SourcePropertyType. Anything unresolved gives an empty string.
        /// </summary>
        private string GetBindingDatatype(IBinding binding)
        {
            if (binding?.Source is IVariableBindingSource variableBindingsource &&
                variableBindingsource.SourceValue != null && variableBindingsource.SourceValue.ContainsKey("Expression"))
            {
                // The stored id is unboxed directly as int, whereas UpdateBindingsinExpression
                // parses its text instead.
                var variableId = (int)variableBindingsource.SourceValue["Expression"];
                var variable = TargetService.VariableService.FindById(variableId);

                if (variable == null)
                {
                    return string.Empty;
                }

                var variableDataType = variable.UdtType != null
                    ? variable.UdtType.ElementTypeName
                    : variable.DataType;

                if (variable.IsParent)
                {
                    variableDataType = "Parent";
                }

                if (variableDataType == null)
                {
                    return string.Empty;
                }

                return variableDataType;
            }

            if ((binding != null) && (binding.Source?.SourcePropertyType != null))
            {
                return binding.Source.SourcePropertyType;
            }

            return string.Empty;
        }


        private void GetDataTypeOfBinding(List<string> expressionMembers, IList<IBinding> bindings, string expression, string replaceString)
        {
            var searchstring = string.IsNullOrWhiteSpace(replaceString) ? expression : expression.Replace(replaceString, "");
            var binding = bindings.FirstOrDefault(x => (x.ElementName == searchstring));
            if (binding != null)
            {
                expressionMembers.Add(GetBindingDatatype(binding));
            }
            else
            {
                // Check if the property data type is NONE. If data type is none, dont include it in over all type check. E.g for 'Raise(eventName)',
                // Raise is NONE type.
                var srcPropType = (ExpressionHelper.GetExpressionNode(TargetService, expression) as BindSourceWrapperNode)?.Binding?.Source?.SourcePropertyType;
                // Empty strings are added rather than skipped, so they count as non-string members
                // in the all-strings checks.
                expressionMembers.Add(srcPropType ?? string.Empty);
            }
        }

        /// <summary>
        /// Walks the tree to gather its operators and member types, then records type-mismatch and
        /// parent-variable errors on the target property. Only keys of the operator table matter to
        /// the walk; their values are not read here.
        /// </summary>
        private void GetOperatorAndMembersOfExpression(ScriptNode node, IList<IBinding> bindings)
        {
            var operatorTable = new Dictionary<string, string>();
            var expressionOperators = new List<string>();
            var expressionMembers = new List<string>();
            var isCastExprError = false;

            // operatorTable is A dictionary, containing matching expression that needs to be validated. key is the expression name, and value is the corresponding operator of that
            // expression.
            operatorTable["AddExpressionNode"] = " + ";
            operatorTable["SubtractExpressionNode"] = " - ";
            operatorTable["MultiplyExpressionNode"] = " * ";
            operatorTable["DivideExpressionNode"] = " / ";
            operatorTable["ModuloExpressionNode"] = " % ";
            operatorTable["BitwiseAndExpressionNode"] = " & ";
            operatorTable["BitwiseOrExpressionNode"] = " | ";
            operatorTable["ExclusiveOrExpressionNode"] = " ^ ";
            operatorTable["LeftShiftExpressionNode"] = " << ";
            operatorTable["RightShiftExpressionNode"] = " >> ";
            operatorTable["UnsignedRightShiftExpressionNode"] = " >>> ";
            operatorTable["LessThanExpressionNode"] = " < ";
            operatorTable["LessThanOrEqualExpressionNode"] = " <= ";
            operatorTable["GreaterThanExpressionNode"] = " > ";
            operatorTable["GreaterThanOrEqualExpressionNode"] = " >= ";
            operatorTable["EqualsExpressionNode"] = " == ";
            operatorTable["NotEqualsExpressionNode"] = " != ";

            // Fills both lists and the cast flag in one recursive pass.
            UpdateValidationInfoForArithmeticExpression(node, operatorTable, ref expressionOperators, ref expressionMembers, bindings, ref isCastExprError);

            if (TargetProperty is IBindableProperty prop)
            {
                // A bad cast always yields a mismatch. Otherwise the mismatch is raised when any
                // member is a string type and either some operator is not "+" or some member is
                // not a string type. Example: Name + 1 gives STRING and INT, an error; "A" + "B"
                // passes.
                if (isCastExprError)
                {
                    prop.AddError(new ErrorIdentifier(ErrorLevels.Error,
                        "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                }
                else if (TypeMatchingTable.StringType.Intersect(expressionMembers).Any() && (expressionOperators.Any(x => x != "+") ||
                    (TypeMatchingTable.StringType.Intersect(expressionMembers).Any() && !expressionMembers.All(
                        item => TypeMatchingTable.StringType.Contains(item)))))
                {
                    prop.AddError(new ErrorIdentifier(ErrorLevels.Error,
                        "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                }
                else
                {
                    prop.AddError(new ErrorIdentifier(ErrorLevels.Information,
                        "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                }

                // A "Parent" member comes from a parent variable in GetBindingDatatype and is
                // reported with its own message key.
                if (expressionMembers.Contains("Parent"))
                {
                    prop.AddError(new ErrorIdentifier(ErrorLevels.Error,
                        "BUILD_ERROR_MESSAGE_NONETYPE_NOTALLOWED", TargetProperty.Name));
                }
                else
                {
                    prop.AddError(new ErrorIdentifier(ErrorLevels.Information,
                        "BUILD_ERROR_MESSAGE_NONETYPE_NOTALLOWED", TargetProperty.Name));
                }
            }

            // With no operators, or no members that could be typed, the flag stays as it was. It
            // is only set to true here and is cleared at the start of Synchronize.
            if (expressionMembers.Count <= 0 || expressionOperators.Count <= 0)
            {
                return;
            }

            // Example: "A" + Name + "B" with Name a string type gives operators all "+" and
            // members all strings, so the flag is set.
            if (expressionOperators.All(x => x == "+"))
            {
                if (expressionMembers.All(item => TypeMatchingTable.StringType.Contains(item)))
                {
                    // String Concatenation
                    _isStringConcatenation = true;
                }
            }
        }

        /// <summary>
        /// Wraps BuildValidString so Synchronize can escape the expression before it is parsed.
        /// </summary>
        private string ReplaceCharacterInExpression(string expression)
        {
            var sb = new StringBuilder();
            BuildValidString(expression, ref sb);
            return sb.ToString();
        }

        /// <summary>
        /// Adds one type name for a node, or none. Text-bearing nodes are tried in this order:
        /// scope prefixes, literals, named constants, indirect variables, then a binding lookup by
        /// text. Textless invocations use their argument's binding. Other textless nodes fall back
        /// to literal types.
        /// </summary>
        private void ResolveDataType(ScriptNode binaryOperator, ref List<string> expressionMembers, IList<IBinding> bindings)
        {
            var type = ObjectTypeHelper.ObjectType.Variable;
            if (binaryOperator != null && !string.IsNullOrEmpty(binaryOperator.Expression))
            {
                var memberName = binaryOperator.Expression;

                if (memberName.StartsWith("@target.", StringComparison.OrdinalIgnoreCase))
                {
                    GetDataTypeOfBinding(expressionMembers, bindings, memberName, "@target.");
                    return;
                }

                // Matched without the trailing dot, but the dotted prefix is what gets removed
                // before the lookup.
                if (memberName.StartsWith("@AllAlarm", StringComparison.OrdinalIgnoreCase))
                {
                    GetDataTypeOfBinding(expressionMembers, bindings, memberName, "@AllAlarm.");
                    return;
                }

                if (memberName.StartsWith("@recipe.", StringComparison.OrdinalIgnoreCase))
                {
                    GetDataTypeOfBinding(expressionMembers, bindings, memberName, "@recipe.");
                    return;
                }

                if (binaryOperator.GetType().Name == "NumericLiteralExpressionNode")
                {
                    // Every numeric literal counts as "INT", including non-integer ones such as
                    // 2.5.
                    expressionMembers.Add("INT");
                    return;
                }

                if (binaryOperator.GetType().Name == "StringLiteralExpressionNode" ||
                binaryOperator.GetType().Name == "CharacterLiteralExpressionNode")
                {
                    expressionMembers.Add("STRING");
                    return;
                }

                if (binaryOperator.GetType().Name == "IdentifierNameNode")
                {
                    if (binaryOperator as IdentifierNameNode is IdentifierNameNode identifier)
                    {
                        type = identifier.IdentifierType;
                    }

                    // Named constants count as "INT"; other identifiers go on to the
                    // indirect-variable and binding lookups.
                    if (type == ObjectTypeHelper.ObjectType.NamedConstant)
                    {
                        expressionMembers.Add("INT");
                        return;
                    }
                }

                // An indirect variable expression resolves to the type of the binding it refers
                // to.
                var indirectVariableToken = ExpressionHelper.GetVariableIndirectExpression(TargetService, memberName);
                if (indirectVariableToken != null)
                {
                    var binding = indirectVariableToken.Binding;
                    expressionMembers.Add(GetBindingDatatype(binding));
                    return;
                }

                GetDataTypeOfBinding(expressionMembers, bindings, memberName, string.Empty);
            }
            else if (binaryOperator != null && binaryOperator.GetType().Name == "InvocationExpressionNode")
            {
                // Only a call with exactly two children, when bindings exist, is typed here. The
                // rendered second child must equal a binding's element name as a whole; otherwise
                // nothing is added.
                if (binaryOperator.Children.Count == 2 && bindings.Count > 0)
                {
                    // Function to indicate whether the expression is for invoking a function.
                    if (binaryOperator.Children[1] is ScriptNode argument && !string.IsNullOrWhiteSpace(argument.ToExpressionString()))
                    {
                        var bindingExpr = bindings.FirstOrDefault(x => x.ElementName == argument.ToExpressionString());
                        if (bindingExpr != null)
                        {
                            expressionMembers.Add(GetBindingDatatype(bindingExpr));
                        }
                    }
                }
            }
            else
            {
                ResolveIntStringDataType(binaryOperator, expressionMembers);
            }
        }

        /// <summary>
        /// Textless nodes other than literals add nothing, so they take no part in the type checks.
        /// </summary>
        private void ResolveIntStringDataType(ScriptNode binaryOpertor, List<string> expressionMembers)
        {
            if (binaryOpertor != null && binaryOpertor.GetType().Name == "NumericLiteralExpressionNode")
            {
                expressionMembers.Add("INT");
            }
            else if (binaryOpertor != null)
            {
                if (binaryOpertor.GetType().Name == "StringLiteralExpressionNode" ||
                    binaryOpertor.GetType().Name == "CharacterLiteralExpressionNode")
                {
                    expressionMembers.Add("STRING");
                }
            }
        }

        /// <summary>
        /// Flags each two-child node and its right operand, then follows the left child. For ((a +
        /// b) + c) both additions and b and c are flagged; a has no two children and is not.
        /// </summary>
        private void SetStringConcatenateFlagForChildren(ScriptNode node, bool isStringConcatenateExpression)
        {
            if (node?.Children != null && node.Children.Count == 2)
            {
                node.IsStringConcatenateExpression = isStringConcatenateExpression;
                var rightOperand = node.Children[1] as ScriptNode;
                if (rightOperand != null)
                {
                    rightOperand.IsStringConcatenateExpression = isStringConcatenateExpression;
                }

                var firstOperand = node.Children.FirstOrDefault() as ScriptNode;
                SetStringConcatenateFlagForChildren(firstOperand, isStringConcatenateExpression);
            }
        }

        /// <summary>
        /// Re-runs validation with the cached tree and bindings; the tree is not rebuilt, and with
        /// no tree only the undefined check has effect.
        /// </summary>
        private void Source_BindingSourceValueUpdated(object sender, EventArgs e)
        {
            if (SourceValue.ContainsKey("Expression"))
            {
                var expression = SourceValue["Expression"].ToString();
                ValidateExpressionOperator(_expressionNode, _bindings, expression);
                ValidateUndefinedProperty();
            }
        }

        /// <summary>
        /// Clears both lists and refills them from the given tree. A variable entry is added only
        /// when the source's Expression parses as an integer and a variable is found. Alarm records
        /// resolve their variable by name through the alarm.
        /// </summary>
        private void UpdateBindingsinExpression(ExpressionWrapperNode _expNode)
        {
            _expressionVariables.Clear();
            _expressionRecipes.Clear();
            foreach (var binding in _expNode.Flatten().OfType<BindSourceWrapperNode>())
            {
                IVariable variable = null;
                if (binding.Binding != null)
                {
                    var _binding = binding.Binding;
                    if (_binding.Source != null && _binding.Source.SourceValue.ContainsKey("Expression"))
                    {
                        var expVal = _binding.Source.SourceValue["Expression"];
                        int varId;
                        if (int.TryParse(expVal.ToString(), out varId))
                        {
                            if (_binding.Source is IAlarmRecordBindingSource alarm)
                            {
                                var alarmVarName = alarm.SourceObject is IAlarm alarmObject ? AlarmRecordHelper.GetAlarmVariableName(alarmObject) : null;
                                variable = TargetService.VariableService.FindByName(alarmVarName);
                            }
                            else if (_binding.Source is IVariableBindingSource src)
                            {
                                variable = src.SourceObject as IVariable;
                            }

                            if (variable != null)
                            {
                                var dataType = Common.GetVariableType(variable);
                                // The variable type written to the list comes from mapping the
                                // resolved data type through VariableDataTypeMapper.
                                var variableType = VariableDataTypeMapper.Mapper[dataType];
                                _expressionVariables.Add(new Dictionary<string, object>
                                                         {
                                                             { "Name", variable.FullName },
                                                             { "VarId", variable.Id },
                                                             { "VariableType", variableType }
                                                         });
                            }
                        }
                    }

                    // One dictionary is added per recipe binding; an ingredient binding whose
                    // source is not an ingredient source adds an empty one.
                    if (_binding is IRecipeBinding recipeBinding)
                    {
                        var result = new Dictionary<string, object>();

                        if (recipeBinding.RecipeBindObjectTypeData.Equals(RecipeBindingType.Ingredient))
                        {
                            if (recipeBinding.Source is IRecipeIngredientBindingSource recipeIngredientBindingSource)
                            {
                                var familyId =
                                    Convert.ToInt32(recipeIngredientBindingSource.SourceValue["FamilyId"], CultureInfo.InvariantCulture);
                                var groupId =
                                    Convert.ToInt32(recipeIngredientBindingSource.SourceValue["GroupId"], CultureInfo.InvariantCulture);
                                var ingredientName = recipeIngredientBindingSource.SourceValue["IngredientName"].ToString();

                                // A name is generated on each call and stored on the source, so
                                // the source and the Name entry carry the same value.
                                var ingredientLuaName = ExpressionHelper.GenerateRecipeIngredientName();
                                recipeIngredientBindingSource.IngredientLuaName = ingredientLuaName;

                                // Family and group names are null when the recipe service finds no
                                // match.
                                var familyName = TargetService.RecipeService.FindRecipeFamilyByID(familyId)?.Name;
                                var groupName = TargetService.RecipeService.FindRecipeGroupByID(groupId, familyId)?.Name;

                                result.Add("Type", "Ingredient");
                                result.Add("Family", familyName);
                                result.Add("Group", groupName);
                                result.Add("Ingredient", ingredientName);
                                result.Add("Name", ingredientLuaName);
                            }
                        }
                        else
                        {
                            // Control bindings take the dictionary the recipe service returns
                            // as-is.
                            result = TargetService.RecipeService.GetRecipeControlBindingInfo();
                        }

                        _expressionRecipes.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk keyed by node type name. Table operators record their operator and visit
        /// all children. Member access and other leaves add a type. Invocations add a type and
        /// visit each argument's first child. Parentheses and unary operators pass through to their
        /// operand, and unary operators are recorded too.
        /// </summary>
        private void UpdateValidationInfoForArithmeticExpression(ScriptNode node, Dictionary<string, string> operatorTable,
            ref List<string> expressionOperators, ref List<string> expressionMembers, IList<IBinding> bindings, ref bool isCastExprError)
        {
            if (node == null)
            {
                return;
            }

            if (operatorTable.ContainsKey(node.GetType().Name))
            {
                // A node type in the table that is not a BinaryOperatorExpression records no
                // operator, but its children are still visited.
                if (node is BinaryOperatorExpression bin)
                {
                    expressionOperators.Add(bin.Operator);
                }

                if (node.Children != null)
                {
                    foreach (var child in node.Children)
                    {
                        UpdateValidationInfoForArithmeticExpression(child as ScriptNode, operatorTable, ref expressionOperators,
                            ref expressionMembers, bindings, ref isCastExprError);
                    }
                }
            }
            else if (node.GetType().Name == "SimpleMemberAccessExpressionNode")
            {
                ResolveDataType(node, ref expressionMembers, bindings);
            }
            else if (node.GetType().Name == "InvocationExpressionNode")
            {
                ////check invocation expression node for operator switch type.
                ResolveDataType(node, ref expressionMembers, bindings);

                // A second child that is not an argument list leaves the arguments unvisited.
                var argumentList = node.Children[1] as ArgumentListNode;
                if (argumentList?.Children != null)
                {
                    foreach (var child in argumentList.Children)
                    {
                        UpdateValidationInfoForArithmeticExpression(child.Children.FirstOrDefault() as ScriptNode, operatorTable,
                            ref expressionOperators, ref expressionMembers, bindings, ref isCastExprError);
                    }
                }
            }
            else if (node.GetType().Name == "ParenthesizedExpressionNode")
            {
                UpdateValidationInfoForArithmeticExpression(node.Children.FirstOrDefault() as ScriptNode, operatorTable, ref expressionOperators,
                    ref expressionMembers, bindings, ref isCastExprError);
            }
            else if (node is UnaryOperatorExpression unary)
            {
                // Unary operators count as non-"+", so e.g. -Name with Name a string type leads to
                // a type mismatch.
                expressionOperators.Add(unary.Operator);
                UpdateValidationInfoForArithmeticExpression(unary.Children.FirstOrDefault() as ScriptNode, operatorTable, ref expressionOperators,
                    ref expressionMembers, bindings, ref isCastExprError);
            }
            else if (node.GetType().Name == "CastExpressionNode")
            {
                var castExprToType = (node as CastExpressionNode)?.CastExpression;

                // The cast target is compared case-insensitively to the supported types; an
                // unsupported target sets the error and stops the walk of this branch.
                if (!BindingMapper.GetSupportedCastTypes().Contains(castExprToType, StringComparer.OrdinalIgnoreCase))
                {
                    ////return validation err msg if cast expr is not supported.
                    isCastExprError = true;
                    return;
                }

                // The operand is walked into separate lists, so its operators and types do not
                // reach the outer checks; a cast adds no member type of its own.
                var castExprfromType = new List<string>();
                var otherExpressionOperators = new List<string>();
                UpdateValidationInfoForArithmeticExpression(node.Children.FirstOrDefault() as ScriptNode, operatorTable,
                    ref otherExpressionOperators, ref castExprfromType, bindings, ref isCastExprError);

                ////return validation err msg, if type matching table contain any of string type for cast expression.
                if (TypeMatchingTable.StringType.Intersect(castExprfromType).Any())
                {
                    isCastExprError = true;
                    return;
                }

                ////check if cast expr is supported in one way binding
                if (BindingMapper.GetOneWayBindingMapValue(strNumeric, castExprToType).Equals(ErrorLevels.Error))
                {
                    isCastExprError = true;
                    return;
                }
            }
            else
            {
                ResolveDataType(node, ref expressionMembers, bindings);
            }
        }

        private void ValidateExpressionNodeForStringConcat(ExpressionWrapperNode expressionNode, IList<IBinding> bindings)
        {
            // Runs the operator and member checks on the root node, which may set
            // _isStringConcatenation.
            GetOperatorAndMembersOfExpression(expressionNode.Node, bindings);
        }

        private void ValidateExpressionOperator(ExpressionWrapperNode expressionNode, IList<IBinding> bindings, string expression)
        {
            // Skipped without a tree, for blank text, and for [FromData] text, which GetLuaString
            // validates after substitution.
            if (expressionNode != null && !(string.IsNullOrWhiteSpace(expression) || expression.Contains("[FromData]")))
            {
                ValidateExpressionNodeForStringConcat(expressionNode, bindings);
            }
        }

        private void ValidateExpressionSourceDictionaryFunction()
        {
            // Applies only when the root is an invocation that offers a function dictionary. The
            // first child's text must be a key in it; otherwise the tree is dropped so the
            // expression reads as undefined.
            var expToCompare = _expressionNode?.Node as InvocationExpressionNode;
            var expressionSource = expToCompare?.GetExpressionSourceDictionaryFunction;

            if (expressionSource != null)
            {
                if (!expressionSource.TryGetValue(_expressionNode?.Node?.Children?.FirstOrDefault()?.ToString() ?? string.Empty, out var tupVal))
                {
                    _expressionNode = null;
                }
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Returns the raw source values; unlike the override, Expression is not rewritten to the
        /// rendered text.
        /// </summary>
        public Dictionary<string, object> GetSaveDictionary(string newBindingValue)
        {
            return SourceValue.ToDictionary();
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first; then each collected binding is unsubscribed and
            // disposed, since these bindings were created from this expression's tree.
            base.Dispose(disposing);
            _bindings.ForEach(binding =>
            {
                binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
                binding.Dispose();
            });

            _bindings.Clear();
            _expressionNode = null;
        }

        #endregion Public Methods
    }
}
