/*
 * Base for inner nodes of the wrapper tree; every rendering returns an empty string, so a subclass
 * that does not override a method yields no text for it.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class NonTerminalWrapperNode : ExpressionWrapperNode
    {
        public NonTerminalWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            return string.Empty;
        }

        public override string ToExpressionString()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
