/*
 * Renders a binary operation as the left child, the operator from the wrapped node, then the right
 * child, in each of the three forms. Needs at least two children.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class BinaryOperatorNonTerminalWrapperNode : NonTerminalWrapperNode
    {
        /// <summary>
        /// Null when the wrapped node is not a BinaryOperatorExpression; the operator then adds
        /// nothing to the text.
        /// </summary>
        private BinaryOperatorExpression BinaryExpressionNode => Node as BinaryOperatorExpression;

        public BinaryOperatorNonTerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // No spaces are added: children "x" and "2" with operator "+" give "x+2".
            return Children[0].As<ExpressionWrapperNode>().Formula(ref luaobject) + BinaryExpressionNode?.Operator + Children[1].As<ExpressionWrapperNode>().Formula(ref luaobject);
        }

        public override string ToExpressionString()
        {
            return Children[0].As<ExpressionWrapperNode>().ToExpressionString() + BinaryExpressionNode?.Operator + Children[1].As<ExpressionWrapperNode>().ToExpressionString();
        }

        public override string ToString()
        {
            return Children[0].As<ExpressionWrapperNode>() + BinaryExpressionNode?.Operator + Children[1].As<ExpressionWrapperNode>();
        }
    }
}
