/*
 * Models a binary comparison block over two child blocks. The operator can be equal, not equal,
 * less than or greater than, each with or without equality. The operator comes from a saved
 * "OperatorName" string parsed as ComparisonType, or from the parsed expression node's class name
 * through a static lookup table. ToScript wraps each operand in parentheses and puts the operator
 * symbol, found by reverse lookup in OperationItemsLists.ComparisonTable, between them.
 * ValidateInternal first checks that each child is connected and has a valid object property, then
 * checks that the operand types match in both directions.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ComparisonOperatorToken : OperatorToken
    {
        /// <summary>
        /// Maps parsed expression node class names to comparison types. It is filled once in the
        /// static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<string, ComparisonType> expressionTable;

        private ComparisonType operatorType;

        static ComparisonOperatorToken()
        {
            expressionTable = new Dictionary<string, ComparisonType>();
            expressionTable["EqualsExpressionNode"] = ComparisonType.Equal;
            expressionTable["NotEqualsExpressionNode"] = ComparisonType.NotEqual;
            expressionTable["LessThanExpressionNode"] = ComparisonType.LessThan;
            expressionTable["LessThanOrEqualExpressionNode"] = ComparisonType.LessThanEqual;
            expressionTable["GreaterThanExpressionNode"] = ComparisonType.GreaterThan;
            expressionTable["GreaterThanOrEqualExpressionNode"] = ComparisonType.GreaterThanEqual;
        }

        public ComparisonOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = TokenTypes.ComparisonOperator;
            // Without an "OperatorName" key the operator is never assigned here and keeps the
            // enum's zero value. With the key, a null or unparsable name falls back to Equal.
            if (data.TryGetValue("OperatorName", out var operatorName))
            {
                this.SelectedOperatorType = ComparisonType.Equal;
                if (Enum.TryParse(operatorName?.ToString(), out ComparisonType type))
                {
                    this.SelectedOperatorType = type;
                }
            }
        }

        public ComparisonOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            this.SelectedOperatorType = ComparisonType.Equal;
            this.Type = TokenTypes.ComparisonOperator;

            // Matches on the runtime class name only. A node type missing from the table keeps
            // Equal.
            var name = node.GetType().Name;
            if (expressionTable.ContainsKey(name))
            {
                this.SelectedOperatorType = expressionTable[name];
            }
        }

        /// <summary>
        /// True when the child list is null, does not hold exactly two children, or any child lacks
        /// a token.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var childNodes = this.ParentNode.Children;
                if (childNodes == null)
                {
                    return true;
                }

                if (this.ParentNode.Children.Count != 2)
                {
                    return true;
                }

                if (childNodes.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }

        public ComparisonType SelectedOperatorType
        {
            get
            {
                return this.operatorType;
            }

            set
            {
                this.SetProperty(ref this.operatorType, value);
            }
        }

        protected override string TypeString => "Comparison";

        public static ComparisonOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new ComparisonOperatorToken(parentNode, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            // A missing or non-AbstractToken operand becomes the dummy identifier string so the
            // script still parses.
            var leftValue = ((this.ParentNode?.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;
            var rightValue = ((this.ParentNode?.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;
            var sb = new StringBuilder("(");
            sb.Append(leftValue);
            sb.Append(")");
            // Takes the first table key whose value equals the selected type. If none matches, the
            // default pair's null key appends nothing. For example, operands "a" and "1" give
            // "(a)", then the symbol, then "(1)".
            sb.Append(OperationItemsLists.ComparisonTable.FirstOrDefault(x => x.Value == this.SelectedOperatorType).Key);
            sb.Append("(");
            sb.Append(rightValue);
            sb.Append(")");
            return sb.ToString();
        }

        protected override IToken CloneInternal()
        {
            return new ComparisonOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Stores the enum value itself. The dictionary constructor reads it back through
            // ToString and Enum.TryParse, so the name round-trips.
            dictionary.Add("OperatorName", this.SelectedOperatorType);
        }

        /// <summary>
        /// Runs only when no errors exist yet and at least two children are present; otherwise it
        /// returns false. Right is checked against left only if left against right added nothing.
        /// It returns true only when the error list is still empty.
        /// </summary>
        protected override bool TypeMatchValidation(ref IList<ErrorIdentifier> errors)
        {
            if (errors.Count == 0 && this.ParentNode.Children.Count > 1)
            {
                var leftChildToken = this.ParentNode.Children[0].ToTokenNode().Token;
                var rightChildToken = this.ParentNode.Children[1].ToTokenNode().Token;
                TOAHelper.TypeMatchValidation(leftChildToken, rightChildToken, ref errors);
                if (errors.Count == 0)
                {
                    TOAHelper.TypeMatchValidation(rightChildToken, leftChildToken, ref errors);
                }

                return errors.Count == 0;
            }

            return false;
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Each operand is checked on its own, so two missing operands are both reported in one
            // pass.
            if (this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                TOAHelper.ValidateObjectProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors);
            }

            if (this.ValidateChildConnected(this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null, ref errors))
            {
                TOAHelper.ValidateObjectProperty(this.ParentNode.Children[1].ToTokenNode(), ref errors);
            }

            // Runs last, so any connection or property error found above skips the type match.
            this.TypeMatchValidation(ref errors);
        }
    }
}
