/*
 * Renders an identifier leaf by delegating every form to the wrapped node; Formula returns the
 * same text as ToExpressionString. Overriding both methods drops TerminalWrapperNode's
 * "[FromData]" substitution.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class IdentifierWrapperNode: TerminalWrapperNode
    {
        public IdentifierWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            return Node.ToExpressionString();
        }

        public override string ToExpressionString()
        {
            return Node.ToExpressionString();
        }

        /// <summary>
        /// Uses the node's ToString, which may differ from its expression text.
        /// </summary>
        public override string ToString()
        {
            return Node.ToString();
        }
    }
}
