/*
 * Renders a unary minus by putting "-" before the first child's text in each form; child "x" gives
 * "-x". Needs at least one child.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class UnaryMinusNonTerminalWrapperNode : NonTerminalWrapperNode
    {
        public UnaryMinusNonTerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // No parentheses are added, so child "a+b" gives "-a+b".
            return "-" + Children[0].As<ExpressionWrapperNode>().Formula(ref luaobject);
        }

        public override string ToExpressionString()
        {
            return "-" + Children[0].As<ExpressionWrapperNode>().ToExpressionString();
        }

        public override string ToString()
        {
            return "-" + Children[0].As<ExpressionWrapperNode>();
        }
    }
}
