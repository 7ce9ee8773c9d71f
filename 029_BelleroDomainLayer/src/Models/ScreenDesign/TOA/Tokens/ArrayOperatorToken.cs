/*
 * Models an array set or copy action whose operands are the first two children of its parent node:
 * index 0 is the destination and index 1 the source. The token is built from a saved dictionary or
 * from a parsed script call, turns itself into an "Array.Set(...)" or "Array.Copy(...)" script
 * line, and writes its settings plus both operand dictionaries back out for saving. Validation
 * checks that the destination is an array variable or array element matching the IsAll mode, that
 * the source fits the chosen operation, and finally that struct operand types agree.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="ArrayOperatorToken" />
    /// </summary>
    public class ArrayOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Defines the _isAll
        /// </summary>
        private bool _isAll;

        /// <summary>
        /// Defines the length
        /// </summary>
        private int length;

        /// <summary>
        /// Defines the selectedOperation
        /// </summary>
        private ArrayOperations selectedOperation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ArrayOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Keys that are missing or fail to parse leave the field at its default. Length and
            // IsAll are parsed from ToString(), so both a stored int or bool and its text form
            // ("3", "True") are accepted.
            object value = string.Empty;
            var operation = string.Empty;
            if (data.TryGetValue("Operation", out value)) { operation = value as string; if (operation != null) UpdateSelectedOperation(operation); }
            if (data.TryGetValue("Length", out value)) { if (int.TryParse(value?.ToString(), out var len)) Length = len; }
            if (data.TryGetValue("IsAll", out value)) { if (bool.TryParse(value?.ToString(), out var isAll)) IsAll = isAll; }
            Type = TokenTypes.ArrayOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="node">The node.</param>
        /// <exception cref="ArgumentOutOfRangeException">The value of node is either not expression node or does not have any child with type script node.</exception>
        public ArrayOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // Expects an expression statement whose first child is the call node; anything else is
            // rejected with ArgumentOutOfRangeException.
            var expressionNode = node as ExpressionStatementNode;
            var constructor = expressionNode?.Children.FirstOrDefault().As<ScriptNode>();
            if (constructor == null)
            {
                throw new ArgumentOutOfRangeException(nameof(node), $"The value of {nameof(node)} is either not expression node or does not have any child with type script node");
            }

            UpdatePropertiesFromNode(constructor);
            this.Type = TokenTypes.ArrayOperator;
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAll
        /// </summary>
        public bool IsAll { get => _isAll; set => this.SetProperty(ref _isAll, value); }

        /// <summary>
        /// Gets or sets the Length
        /// </summary>
        public int Length { get => length; set => this.SetProperty(ref length, value); }

        /// <summary>
        /// Gets or sets the SelectedOperation
        /// </summary>
        public ArrayOperations SelectedOperation { get => selectedOperation; set => this.SetProperty(ref selectedOperation, value); }

        /// <summary>
        /// The CreateDefault
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="TokenNode"/></param>
        /// <returns>The <see cref="ArrayOperatorToken"/></returns>
        public static ArrayOperatorToken CreateDefault(TokenNode parentNode)
        {
            // New tokens copy one element by default; a plain dictionary construction would leave
            // Length at 0.
            return new ArrayOperatorToken(parentNode, new Dictionary<string, object>()) { Length = 1, IsAll = false };
        }

        /// <summary>
        /// The ToScript
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string ToScript()
        {
            // With fewer than two operand children the token emits a bare "Array();\n"
            // placeholder.
            if (ParentNode != null && ParentNode.Children.Count > 1)
            {
                var first = ParentNode?.Children[0]?.ToTokenNode()?.Token as AbstractToken;
                // A missing operand, or one whose token is not an AbstractToken, is written as
                // IdentifierNameNode.DummyString, so the line still has three arguments.
                var firstOperand = first?.ToScript() ?? IdentifierNameNode.DummyString;

                var second = ParentNode?.Children[1]?.ToTokenNode()?.Token as AbstractToken;
                var secondOperand = second?.ToScript() ?? IdentifierNameNode.DummyString;

                var builder = new StringBuilder();
                // An operation other than SetTo or CopyTo appends no function name, so the output
                // starts directly with "(".
                switch (SelectedOperation)
                {
                    case ArrayOperations.SetTo:
                        builder.Append("Array.Set");
                        break;
                    case ArrayOperations.CopyTo:
                        builder.Append("Array.Copy");
                        break;
                    default:
                        break;
                }

                builder.Append("(");
                builder.Append(firstOperand);
                builder.Append(", ");
                builder.Append(secondOperand);
                builder.Append(", ");
                // Example: SetTo with operands "a" and "b" and Length 3 gives "Array.Set(a, b,
                // 3);\n"; CopyTo with IsAll gives "Array.Copy(a, b, All);\n", and the Length value
                // is not written.
                if (IsAll)
                {
                    builder.Append("All");
                }
                else
                {
                    builder.Append(Length);
                }

                builder.Append(");\n");
                return builder.ToString();
            }

            return "Array();\n";
        }

        /// <summary>
        /// The CloneInternal
        /// </summary>
        /// <returns>The <see cref="IToken"/></returns>
        protected override IToken CloneInternal()
        {
            return new ArrayOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// The GetSaveDictionaryInternal
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="IDictionary{string, object}"/></param>
        /// <param name="needValidationID">The needValidationID<see cref="bool"/></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Uses Add, so the dictionary passed in must not already hold these keys. The base
            // method is not called here.
            dictionary.Add("Type", "Array");
            dictionary.Add("Operation", GetSelectedOperationString(SelectedOperation));
            dictionary.Add("Length", Length);
            dictionary.Add("IsAll", IsAll);

            // ParentNode must be non-null here. An operand is stored only when its child slot
            // exists and holds a token; AbstractToken operands use their clone dictionary and
            // others fall back to GetSaveDictionary.
            if (ParentNode.Children.Count > 0)
            {
                var first = ParentNode.Children[0].ToTokenNode();
                if (first.Token != null)
                {
                    dictionary.Add("Destination", (first.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? (first?.Token).GetSaveDictionary());
                }
            }

            if (ParentNode.Children.Count > 1)
            {
                var second = ParentNode.Children[1].ToTokenNode();
                if (second.Token != null)
                {
                    dictionary.Add("Source", (second.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? (second?.Token).GetSaveDictionary());
                }
            }
        }

        /// <summary>
        /// The ValidateInternal
        /// </summary>
        /// <param name="errors">The errors<see cref="IList{ErrorIdentifier}"/></param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // Destination checks run only when child 0 is connected and source checks only when
            // child 1 is connected. Both type-match steps come last, and StructTypeMatch adds its
            // warning only when every earlier step added nothing.
            base.ValidateInternal(ref errors);

            if (ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                ValidateArrayType(ParentNode.Children[0].ToTokenNode(), IsAll, ref errors);
                TOAHelper.ValidateReadWriteProperty(ParentNode.Children[0].ToTokenNode().Token, ref errors);
            }

            if (ValidateChildConnected(ParentNode.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null, ref errors))
            {
                ValidateSourceType(ParentNode.Children[1].ToTokenNode(), SelectedOperation, IsAll, ref errors);
                TOAHelper.ValidateObjectProperty(ParentNode.Children[1].ToTokenNode(), ref errors);
            }

            TypeMatchValidation(ref errors);
            StructTypeMatch(ref errors);
        }

        /// <summary>
        /// The CheckArrayType
        /// </summary>
        /// <param name="variable">The variable<see cref="IVariable"/></param>
        /// <param name="service">The service<see cref="IVariableService"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool CheckArrayType(IVariable variable, IVariableService service)
        {
            // A variable counts as an array if it is array-enabled, or if it is an element: its
            // VariableParent resolves by name through the service and its own name ends in "]".
            // For example, "buf[2]" with a resolvable parent "buf" passes. A null service or an
            // empty parent gives false.
            if (variable.ArrayEnabled)
            {
                return true;
            }
            else
            {
                if (string.IsNullOrEmpty(variable.VariableParent))
                {
                    return false;
                }
                else
                {
                    if (service?.FindByName(variable.VariableParent) != null)
                    {
                        if (variable.Name?.EndsWith("]", StringComparison.OrdinalIgnoreCase) ?? false)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The GetSelectedOperationString
        /// </summary>
        /// <param name="operation">The operation<see cref="ArrayOperations"/></param>
        /// <returns>The <see cref="string"/></returns>
        private static string GetSelectedOperationString(ArrayOperations operation)
        {
            // Unknown operations are saved as "SetTo", matching the fallback in
            // UpdateSelectedOperation, so a saved value always reads back as one of the two
            // operations.
            switch (operation)
            {
                case ArrayOperations.SetTo:
                    return "SetTo";

                case ArrayOperations.CopyTo:
                    return "CopyTo";

                default:
                    return "SetTo";
            }
        }

        /// <summary>
        /// The ValidateArrayType
        /// </summary>
        /// <param name="node">The node<see cref="TokenNode"/></param>
        /// <param name="isAll">The isAll<see cref="bool"/></param>
        /// <param name="errors">The errors<see cref="IList{ErrorIdentifier}"/></param>
        private static void ValidateArrayType(TokenNode node, bool isAll, ref IList<ErrorIdentifier> errors)
        {
            // Each check returns after its first error, so at most one destination error is added
            // per call.
            if (!(node.Token is VariableVariableToken variableToken))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALID_CHILDBLOCK", Array.Empty<object>()));
                return;
            }

            var variable = variableToken.Service?.VariableService?.FindById(variableToken.Id);
            if (variable == null)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALIDVARIABLE", Array.Empty<object>()));
                return;
            }

            // With IsAll the destination must be a whole array, its array parent. Otherwise it
            // must be a single element: it needs a VariableParent and must not itself be the array
            // parent.
            if (isAll)
            {
                if (!variableToken.IsArrayParent)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALIDTYPE", new object[] { "Array parent" })); return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(variable.VariableParent) || variableToken.IsArrayParent)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_ENABLEALL", Array.Empty<object>())); return;
                }
            }

            if (!CheckArrayType(variable, variableToken.Service?.VariableService))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOTARRAYTYPE", Array.Empty<object>())); return;
            }
        }

        /// <summary>
        /// The ValidateSourceType
        /// </summary>
        /// <param name="node">The node<see cref="TokenNode"/></param>
        /// <param name="type">The type<see cref="ArrayOperations"/></param>
        /// <param name="isAll">The isAll<see cref="bool"/></param>
        /// <param name="errors">The errors<see cref="IList{ErrorIdentifier}"/></param>
        private static void ValidateSourceType(TokenNode node, ArrayOperations type, bool isAll, ref IList<ErrorIdentifier> errors)
        {
            var variableToken = node.Token as VariableVariableToken;

            // For SetTo only an array-parent variable is rejected; a non-variable source such as a
            // constant passes this check.
            if (variableToken != null && type == ArrayOperations.SetTo && variableToken.IsArrayParent)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_ARRAYSET_RIGHTTYPE", Array.Empty<object>()));
                return;
            }

            if (type == ArrayOperations.CopyTo)
            {
                // For CopyTo a source that is not a variable token leaves variable null, so it
                // fails both branches below.
                var variable = variableToken?.Service?.VariableService?.FindById(variableToken.Id);
                if (isAll)
                {
                    // Copying all elements requires the source to be a resolvable whole array.
                    if (variable == null || !variableToken.IsArrayParent)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_ARRAYCOPY_ISALL_RIGHTTYPE", Array.Empty<object>()));
                        return;
                    }
                }

                if (!isAll)
                {
                    // Copying a count of elements requires the source to be a resolvable array
                    // element, not the whole array.
                    if (variable == null || string.IsNullOrEmpty(variable.VariableParent) || variableToken.IsArrayParent)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_ARRAYCOPY_RIGHTTYPE", Array.Empty<object>()));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The StructTypeMatch
        /// </summary>
        /// <param name="errors">The errors<see cref="IList{ErrorIdentifier}"/></param>
        private void StructTypeMatch(ref IList<ErrorIdentifier> errors)
        {
            // if given two variables are struct type then there should not be a mismatch.
            if (errors.Count == 0 && ParentNode.Children.Count > 1)
            {
                // Both children exist here because Children.Count > 1 was checked, but either
                // token may be something other than a variable token, in which case no warning is
                // raised.
                var firstChild = ParentNode.Children[0].ToTokenNode().Token as VariableVariableToken;
                var secondChild = ParentNode.Children[1].ToTokenNode().Token as VariableVariableToken;

                if (firstChild?.VariableType == "UDT_Struct")
                {
                    if (secondChild?.VariableType == "UDT_Struct")
                    {
                        // A null StructTypeName on the first operand makes the comparison null
                        // rather than false, so no warning is added in that case.
                        if (firstChild.StructTypeName?.Equals(secondChild.StructTypeName, StringComparison.Ordinal) == false)
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_TYPEMISMATCH", new object[] { firstChild.StructTypeName, secondChild.StructTypeName }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The UpdatePropertiesFromNode
        /// </summary>
        /// <param name="node">The node<see cref="ScriptNode"/></param>
        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // A call node without both a name child and an argument child leaves all properties at
            // their defaults.
            if (node.Children.Count < 2)
            {
                return;
            }

            // The name text maps back to the operation that ToScript writes; an unknown name falls
            // back to SetTo.
            var operation = node.Children[0].As<ScriptNode>().ToString();
            switch (operation)
            {
                case "Array.Copy":
                    SelectedOperation = ArrayOperations.CopyTo;
                    break;

                case "Array.Set":
                    SelectedOperation = ArrayOperations.SetTo;
                    break;

                default:
                    SelectedOperation = ArrayOperations.SetTo;
                    break;
            }

            var args = node.Children[1].As<ScriptNode>();

            // Only a third argument changes Length or IsAll; with two or fewer arguments they keep
            // their current values.
            if (args.Children.OfType<ScriptNode>().Count() > 2)
            {
                var arrayOperatorLengthString = args.Children?.OfType<ScriptNode>().ElementAt(2)?.ToString() ?? "1";

                // A numeric third argument sets Length. "All", as ToScript writes it, sets IsAll
                // and resets Length to 1. Any other text only sets Length to 1.
                if (int.TryParse(arrayOperatorLengthString, out var length))
                {
                    Length = length;
                }
                else if (arrayOperatorLengthString == "All")
                {
                    this.Length = 1;
                    this.IsAll = true;
                }
                else
                {
                    this.Length = 1;
                }
            }
        }

        /// <summary>
        /// The UpdateSelectedOperation
        /// </summary>
        /// <param name="operation">The operation<see cref="string"/></param>
        private void UpdateSelectedOperation(string operation)
        {
            // Reads the strings written by GetSelectedOperationString; any other text is treated
            // as SetTo.
            switch (operation)
            {
                case "CopyTo":
                    SelectedOperation = ArrayOperations.CopyTo;
                    break;

                case "SetTo":
                    SelectedOperation = ArrayOperations.SetTo;
                    break;

                default:
                    SelectedOperation = ArrayOperations.SetTo;
                    break;
            }
        }
    }
}
