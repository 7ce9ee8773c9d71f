/*
 * Wraps the first child's text in parentheses for each rendering; other children are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class ParenthesizedNonTerminalWrapperNode : NonTerminalWrapperNode
    {
        public ParenthesizedNonTerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // First() throws on an empty child list, so at least one child is required; child
            // "a+b" gives "(a+b)".
            return "(" + Children.First().As<ExpressionWrapperNode>().Formula(ref luaobject) + ")";
        }

        public override string ToExpressionString()
        {
            return "(" + Children.First().As<ExpressionWrapperNode>().ToExpressionString() + ")";
        }

        public override string ToString()
        {
            // Uses the child's ToString through string concatenation.
            return "(" + Children.First().As<ExpressionWrapperNode>() + ")";
        }
    }
}
