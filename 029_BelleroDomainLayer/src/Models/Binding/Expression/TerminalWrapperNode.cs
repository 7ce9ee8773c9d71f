/*
 * Base leaf node that renders the wrapped node's text, showing the marker expression
 * "___FromData___" as "[FromData]" in the display forms.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class TerminalWrapperNode : ExpressionWrapperNode
    {
        public TerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // Formula skips the marker check and returns the node's expression text unchanged.
            return Node.ToExpressionString();
        }

        public override string ToExpressionString()
        {
            // Compared case-insensitively, so "___fromdata___" also matches.
            if (Node.Expression.Equals("___FromData___", StringComparison.OrdinalIgnoreCase))
            {
                return "[FromData]";
            }
            return Node.ToExpressionString();
        }

        public override string ToString()
        {
            if (Node.Expression.Equals("___FromData___", StringComparison.OrdinalIgnoreCase))
            {
                return "[FromData]";
            }
            return Node.ToString();
        }
    }
}
