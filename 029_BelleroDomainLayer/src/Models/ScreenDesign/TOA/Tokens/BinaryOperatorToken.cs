/*
 * Represents a binary arithmetic, bitwise or shift operator block whose two operands are the first
 * and second children of its parent token node. Three static tables link operator types to infix
 * text, script node class names to operator types, and helper function names to operator types. A
 * token is built either from saved data or by reading a parsed script node. ToScript turns it back
 * into script text: infix form for most operators, and a function call for string concatenation
 * and unsigned right shift, which the ScriptNode constructor maps back to the same types.
 * Validation checks that both children are connected, rejects Bool constants, and allows two
 * string operands only with Add.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.Infrastructure;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Operator type is held in the inherited Type; SelectedOperatorType is the bindable view of
    /// the same value.
    /// </summary>
    public class BinaryOperatorToken : OperatorToken
    {
        /// <summary>
        /// Keyed by the runtime class name of a parsed ScriptNode, as read in the ScriptNode
        /// constructor.
        /// </summary>
        private static readonly Dictionary<string, TokenTypes> expressionTable;
        /// <summary>
        /// Keyed by the text of an invocation node's first child, so "Concat(a, b)" becomes Add and
        /// "URightShift(a, b)" becomes unsigned right shift.
        /// </summary>
        private static readonly Dictionary<string, TokenTypes> invocationTable;
        /// <summary>
        /// Infix text with spaces on both sides. UnsignedRightShiftOperator has no entry here
        /// because ToScript writes it as a URightShift call before this table is read.
        /// </summary>
        private static readonly Dictionary<TokenTypes, string> operatorTable;

        static BinaryOperatorToken()
        {
            operatorTable = new Dictionary<TokenTypes, string>();
            operatorTable[TokenTypes.AddOperator] = " + ";
            operatorTable[TokenTypes.SubOperator] = " - ";
            operatorTable[TokenTypes.MulOperator] = " * ";
            operatorTable[TokenTypes.DivOperator] = " / ";
            operatorTable[TokenTypes.ModOperator] = " % ";
            operatorTable[TokenTypes.AndOperator] = " & ";
            operatorTable[TokenTypes.OrOperator] = " | ";
            operatorTable[TokenTypes.XorOperator] = " ^ ";
            operatorTable[TokenTypes.LeftShiftOperator] = " << ";
            operatorTable[TokenTypes.RightShiftOperator] = " >> ";

            expressionTable = new Dictionary<string, TokenTypes>();
            expressionTable["AddExpressionNode"] = TokenTypes.AddOperator;
            expressionTable["SubtractExpressionNode"] = TokenTypes.SubOperator;
            expressionTable["MultiplyExpressionNode"] = TokenTypes.MulOperator;
            expressionTable["DivideExpressionNode"] = TokenTypes.DivOperator;
            expressionTable["ModuloExpressionNode"] = TokenTypes.ModOperator;
            expressionTable["BitwiseAndExpressionNode"] = TokenTypes.AndOperator;
            expressionTable["BitwiseOrExpressionNode"] = TokenTypes.OrOperator;
            expressionTable["ExclusiveOrExpressionNode"] = TokenTypes.XorOperator;
            expressionTable["LeftShiftExpressionNode"] = TokenTypes.LeftShiftOperator;
            expressionTable["RightShiftExpressionNode"] = TokenTypes.RightShiftOperator;

            invocationTable = new Dictionary<string, TokenTypes>();
            invocationTable["URightShift"] = TokenTypes.UnsignedRightShiftOperator;
            invocationTable["Concat"] = TokenTypes.AddOperator;
        }

        /// <summary>
        /// Saved data carries no operator type through this path, so the token starts as
        /// AddOperator.
        /// </summary>
        public BinaryOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : this(TokenTypes.AddOperator, parentNode, data)
        { }

        public BinaryOperatorToken(TokenTypes type, TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = type;
        }

        /// <summary>
        /// Node class names absent from both lookups leave the token as AddOperator.
        /// </summary>
        public BinaryOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            this.SelectedOperatorType = TokenTypes.AddOperator;
            this.Type = TokenTypes.AddOperator;

            string scriptName = node.GetType().Name;
            if (expressionTable.ContainsKey(scriptName))
            {
                this.SelectedOperatorType = expressionTable[scriptName];
                this.Type = expressionTable[scriptName];

                return;
            }

            if (scriptName == "InvocationExpressionNode")
            {
                TokenTypes found = TokenTypes.AddOperator;
                Dictionary<string, TokenTypes> table = invocationTable;

                // When the name is not in the table, TryGetValue sets found to
                // default(TokenTypes), replacing the AddOperator assigned above. A node with no
                // children looks up the empty string.
                table.TryGetValue(node.Children?.FirstOrDefault()?.ToString() ?? string.Empty, out found);

                this.SelectedOperatorType = found;
                this.Type = found;
            }
        }

        /// <summary>
        /// True unless the parent has exactly two children and each of them has a token.
        /// </summary>
        public override bool HasError
        {
            get
            {
                IList<TreeNodeBase<TokenNode>> children = base.ParentNode.Children;

                if (children == null)
                {
                    return true;
                }

                if (base.ParentNode.Children.Count != 2)
                {
                    return true;
                }

                if (children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 現在の演算子の選択状態
        /// </summary>
        public TokenTypes SelectedOperatorType
        {
            get
            {
                return this.Type;
            }

            // The old value is copied into backup and passed by reference to SetProperty together
            // with the new value. Type itself is assigned directly beforehand.
            set
            {
                TokenTypes backup = this.Type;
                this.Type = value;                
                this.SetProperty(ref backup, value);
            }
        }

        protected override string TypeString
        {
            get
            {
                // AddOperator and any type not listed fall through to "Add".
                switch (this.Type)
                {
                    case TokenTypes.SubOperator:
                        return "Sub";
                    case TokenTypes.MulOperator:
                        return "Mul";
                    case TokenTypes.DivOperator:
                        return "Div";
                    case TokenTypes.ModOperator:
                        return "Mod";
                    case TokenTypes.AndOperator:
                        return "And";
                    case TokenTypes.OrOperator:
                        return "Or";
                    case TokenTypes.XorOperator:
                        return "Xor";
                    case TokenTypes.LeftShiftOperator:
                        return "<<";
                    case TokenTypes.RightShiftOperator:
                        return ">>";
                    case TokenTypes.UnsignedRightShiftOperator:
                        return ">>>";
                    default:
                        return "Add";
                }
            }
        }

        /// <summary>
        /// Goes through the data constructor, so the new token is an Add operator.
        /// </summary>
        public static BinaryOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new BinaryOperatorToken(parentNode, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            if (this.ParentNode == null)
            {
                return string.Empty;
            }

            // A missing or non-AbstractToken child yields null, and IdentifierNameNode.DummyString
            // is written in its place.
            AbstractToken left = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0]?.ToTokenNode()?.Token as AbstractToken : null;
            AbstractToken right = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1]?.ToTokenNode()?.Token as AbstractToken : null;

            string leftString = left?.ToScript() ?? IdentifierNameNode.DummyString;
            string rightString = right?.ToScript() ?? IdentifierNameNode.DummyString;

            // Addition of two string-typed operands is written as a call. For example, operands
            // "a" and "b" give "Concat(a, b)" instead of "(a) + (b)".
            if (this.Type == TokenTypes.AddOperator)
            {
                string leftType = TOAHelper.GetBlockContentType(left);
                string rightType = TOAHelper.GetBlockContentType(right);

                if (TypeMatchingTable.StringType.Contains(leftType) && TypeMatchingTable.StringType.Contains(rightType))
                {
                    return CreateScriptString(leftString, rightString, "Concat");
                }
            }

            if (this.Type == TokenTypes.UnsignedRightShiftOperator)
            {
                return CreateScriptString(leftString, rightString, "URightShift");
            }

            // Each operand is wrapped in parentheses so nested blocks keep their grouping. For
            // example, MulOperator with operands "x + 1" and "2" gives "(x + 1) * (2)". Every type
            // that reaches this point needs an entry in operatorTable.
            StringBuilder stringBuilder = new StringBuilder("(");
            stringBuilder.Append(leftString);
            stringBuilder.Append(")");

            stringBuilder.Append(operatorTable[this.Type]);

            stringBuilder.Append("(");
            stringBuilder.Append(rightString);
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }

        protected override IToken CloneInternal()
        {
            // Keeps the current operator type, which the plain data constructor would otherwise
            // set back to AddOperator.
            return new BinaryOperatorToken(this.Type, this.ParentNode, base.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // The saved expression is the generated script text, so saving follows the ToScript
            // rules above.
            dictionary.Add(TOAProperty.Expression.Keys.Expression, this.ToScript());
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // Here rightNode holds the first child and leftNode the second, the reverse of the
            // left and right used in ToScript.
            TokenNode rightNode = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0]?.ToTokenNode() : null;
            TokenNode leftNode = this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1]?.ToTokenNode() : null;

            // Object property checks run only on an operand that ValidateChildConnected accepts.
            if (this.ValidateChildConnected(rightNode, ref errors))
            {
                // ここで内部のオブジェクトプロパティに関するバリデーションを行う
                TOAHelper.ValidateObjectProperty(rightNode, ref errors);
            }

            if (this.ValidateChildConnected(leftNode, ref errors))
            {
                // ここで内部のオブジェクトプロパティに関するバリデーションを行う
                TOAHelper.ValidateObjectProperty(leftNode, ref errors);
            }

            ConstantToken rightConstant = rightNode?.Token as ConstantToken;
            ConstantToken leftConstant = leftNode?.Token as ConstantToken;

            // A Bool constant on either side adds a single Critical error.
            if ((rightConstant != null && rightConstant.SelectedConstantType == "Bool") ||
                (leftConstant != null && leftConstant.SelectedConstantType == "Bool"))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "BUILD_ERROR_MESSAGE_INVALIDBLOCK"));
            }

            // Only string operands are checked here, and only when the base type-match validation
            // passes. Two string operands are allowed only with AddOperator, which ToScript writes
            // as Concat.
            if (TypeMatchValidation(ref errors))
            {
                string rightType = TOAHelper.GetBlockContentType(rightNode?.Token);
                string leftType = TOAHelper.GetBlockContentType(leftNode?.Token);

                if ((TypeMatchingTable.StringType.Contains(rightType) &&
                   TypeMatchingTable.StringType.Contains(leftType)) &&
                   this.Type != TokenTypes.AddOperator)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "BUILD_ERROR_MESSAGE_INVALID_RIGHTOPERATORTYPE"));
                }
            }
        }

        /// <summary>
        /// Builds a function-call form. For example, value "URightShift" with "a" and "3" gives
        /// "URightShift(a, 3)".
        /// </summary>
        private static string CreateScriptString(string left, string right, string value)
        {
            StringBuilder stringBuilder = new StringBuilder(value);
            stringBuilder.Append("(");
            stringBuilder.Append(left);
            stringBuilder.Append(", ");
            stringBuilder.Append(right);
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }
    }
}
