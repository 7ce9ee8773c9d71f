/*
 * Renders a cast as the cast text from the wrapped node in parentheses, followed by the first
 * child's text. Needs at least one child.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class CastExpressionWrapperNode : NonTerminalWrapperNode
    {
        public CastExpressionWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // With CastExpression "REAL" and child "x" the result is "(REAL)x"; if the node is not
            // a CastExpressionNode the parentheses stay empty.
            return "(" + (Node as CastExpressionNode)?.CastExpression + ")" + Children[0].As<ExpressionWrapperNode>().Formula(ref luaobject);
        }

        public override string ToExpressionString()
        {
            return "(" + (Node as CastExpressionNode)?.CastExpression + ")" + Children[0].As<ExpressionWrapperNode>().ToExpressionString();
        }

        public override string ToString()
        {
            return "(" + (Node as CastExpressionNode)?.CastExpression + ")" + Children[0].As<ExpressionWrapperNode>();
        }
    }
}
