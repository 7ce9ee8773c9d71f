/*
 * Abstract base for nodes that wrap a ScriptNode in a tree; each subclass gives three renderings:
 * Formula, ToExpressionString and ToString.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal abstract class ExpressionWrapperNode : TreeNodeBase<ExpressionWrapperNode>
    {
        public ScriptNode Node { get; protected set; }

        protected ExpressionWrapperNode(ScriptNode scriptNode)
        {
            Node = scriptNode;
        }

        /// <summary>
        /// Implementations may add entries to the dictionary while building the formula.
        /// </summary>
        public abstract string Formula(ref Dictionary<VariableLuaObject, object> luaobject);

        public abstract string ToExpressionString();

        public abstract override string ToString();
    }
}
