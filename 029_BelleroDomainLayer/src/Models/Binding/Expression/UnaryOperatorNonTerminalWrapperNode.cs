/*
 * Renders a unary operation as the operator from the wrapped node followed by the first child's
 * text; needs at least one child.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class UnaryOperatorNonTerminalWrapperNode : NonTerminalWrapperNode
    {
        /// <summary>
        /// Null when the wrapped node is not a UnaryOperatorExpression, in which case only the
        /// child's text is returned.
        /// </summary>
        private UnaryOperatorExpression UnaryExpressionNode => Node as UnaryOperatorExpression;

        public UnaryOperatorNonTerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // No space is inserted, so an operator that is a word runs straight into the operand.
            return UnaryExpressionNode?.Operator + Children[0].As<ExpressionWrapperNode>().Formula(ref luaobject);
        }

        public override string ToExpressionString()
        {
            return UnaryExpressionNode?.Operator + Children[0].As<ExpressionWrapperNode>().ToExpressionString();
        }

        public override string ToString()
        {
            return UnaryExpressionNode?.Operator + Children[0].As<ExpressionWrapperNode>();
        }
    }
}
