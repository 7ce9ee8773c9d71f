/*
 * Renders a function call as the name from MathNode followed by the children's expressions,
 * comma-separated in parentheses. Formula is inherited from NonTerminalWrapperNode and returns an
 * empty string.
 */
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class InvocationExpressionWrapperNode : NonTerminalWrapperNode
    {
        public InvocationExpressionWrapperNode(ScriptNode scriptNode, ScriptNode mathnode) : base(scriptNode)
        {
            MathNode = mathnode;
        }
        /// <summary>
        /// The node whose text is used as the function name.
        /// </summary>
        public ScriptNode MathNode { get; }

        public override string ToExpressionString()
        {
            var t = new System.Text.StringBuilder();
            t.Append(MathNode.ToExpressionString());
            t.Append("(");
            // Children may be null or empty; the result is then "name()".
            if (Children != null && Children.Count > 0)
            {
                t.Append(Children.First().As<ExpressionWrapperNode>().ToExpressionString());
                for (var i = 1; i < Children.Count; i++)
                {
                    t.Append("," + Children[i].As<ExpressionWrapperNode>().ToExpressionString());
                }
            }
            t.Append(")");
            // Only when the node is an InvocationExpressionNode with a non-null dictionary is the
            // name checked; a name absent from it gets the "[undefined]" prefix, as in
            // "[undefined]foo(x)".
            var expressionSourceDictionaryFunction  = (Node as InvocationExpressionNode)?.GetExpressionSourceDictionaryFunction;
            if (expressionSourceDictionaryFunction != null)
            {
                // A null expression is looked up as an empty key.
                if (!expressionSourceDictionaryFunction.TryGetValue(MathNode.Expression ?? string.Empty, out _))
                {
                    t.Insert(0, "[undefined]");
                }
            }
            return t.ToString();
        }

        public override string ToString()
        {
            var t = new System.Text.StringBuilder();
            // Appends MathNode's ToString; this form skips the undefined check.
            t.Append(MathNode);
            t.Append("(");
            if (Children != null && Children.Count > 0)
            {
                t.Append(Children.First().As<ExpressionWrapperNode>());
                for (var i = 1; i < Children.Count; i++)
                {
                    t.Append("," + Children[i].As<ExpressionWrapperNode>());
                }
            }
            t.Append(")");
            return t.ToString();
        }
    }
}
