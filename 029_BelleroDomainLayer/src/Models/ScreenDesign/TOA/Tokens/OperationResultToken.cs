/*
 * Represents the OperationResult action, which gets its operands from the two children of its
 * parent token node: the first child is the variable and the second is the operation. ToScript
 * writes "OperationResult(variable, operation);\n", saving stores each child's dictionary under
 * "Variable" and "Operation", and validation checks that both children are connected and that the
 * variable has a Bool type. HasError reports a fault unless the parent has exactly two children
 * and each carries a token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;

using ScriptNode = Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression.ScriptNode;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class OperationResultToken : AbstractActionToken
    {
        /// <summary>
        /// Type names accepted for the result variable; ValidateType receives this list together
        /// with "Bool".
        /// </summary>
        private static IList<string> ValidTypeList = new List<string>
        {
            "Bool",
            "BoolProperty",
            VariableTypes.BOOL.ToString(),
        };

        public OperationResultToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = TokenTypes.OperationResult;
        }

        public OperationResultToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression statement can be turned into this token; any other script node
            // raises ArgumentException.
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.Type = TokenTypes.OperationResult;
        }

        public override bool HasError
        {
            get
            {
                if (ParentNode.Children == null)
                {
                    return true;
                }

                // Fewer or more than two children both count as an error, for example a third
                // child.
                if (ParentNode.Children.Count != 2)
                {
                    return true;
                }

                if (ParentNode.Children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }

        public static IToken CreateDefault(TokenNode node)
        {
            // Starts with an empty data dictionary; the operands come from the parent node's
            // children rather than from the data.
            return new OperationResultToken(node, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            // A missing child or a child without a token is written as the dummy identifier.
            var variable = ((ParentNode?.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;
            var operation = ((ParentNode?.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null)?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            var sb = new StringBuilder();
            sb.Append("OperationResult");
            sb.Append("(");
            sb.Append(variable);
            sb.Append(", ");
            // The operation is embedded as an argument, so its trailing ";\n" is passed to
            // RemoveIfEndsWith, compared case-insensitively, before the closing ");\n" is added.
            sb.Append(operation?.RemoveIfEndsWith(";\n", StringComparison.OrdinalIgnoreCase));
            sb.Append(");\n");
            return sb.ToString();
        }

        protected override IToken CloneInternal()
        {
            // The clone shares this token's parent node and is built from the clone dictionary.
            return new OperationResultToken(ParentNode, GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "OperationResult");

            var variableNode = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
            if (variableNode?.Token != null)
            {
                // An AbstractToken child contributes its clone dictionary, honouring
                // needValidationID; other token types fall back to GetSaveDictionary. A child with
                // no token leaves its key out.
                dictionary.Add("Variable", (variableNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                                           ?? variableNode.Token.GetSaveDictionary());
            }

            var operationNode = ParentNode.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null;
            if (operationNode?.Token != null)
            {
                dictionary.Add("Operation", (operationNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                                           ?? operationNode.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The later checks index Children[0] directly, so they run only when the connected
            // check succeeds and the object property check also passes.
            var isVariableConnected = ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors);
            if (isVariableConnected &&
                TOAHelper.ValidateObjectProperty(ParentNode.Children[0].ToTokenNode(), ref errors))
            {
                TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, ValidTypeList, "Bool");
            }

            // The operation child is checked for connection regardless of the variable's result,
            // so errors for both children can be collected in one pass.
            ValidateChildConnected(ParentNode.Children.Count > 1 ? ParentNode.Children[1].ToTokenNode() : null, ref errors);
        }
    }
}
