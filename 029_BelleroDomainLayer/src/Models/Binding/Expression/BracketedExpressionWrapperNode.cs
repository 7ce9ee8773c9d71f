/*
 * Renders child expressions as a comma-separated list in square brackets, the index form used by
 * ArrayIndirectWrapperNode. Formula is inherited from TerminalWrapperNode.
 */
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    [Utilities.CoverageExclude]
    internal class BracketedExpressionWrapperNode: TerminalWrapperNode
    {
        public BracketedExpressionWrapperNode(ScriptNode scriptNode)
            : base(scriptNode)
        {
        }

        public override string ToExpressionString()
        {
            var t = new System.Text.StringBuilder();
            t.Append("[");
            // The first child goes in without a comma and each later one with a leading comma, so
            // children "i" and "j" give "[i,j]" and no children give "[]".
            if (Children.Any())
            {
                t.Append(Children.First().As<ExpressionWrapperNode>().ToExpressionString());
            }
            for (var i = 1; i < Children.Count; i++)
            {
                t.Append("," + Children[i].As<ExpressionWrapperNode>().ToExpressionString());
            }
            t.Append("]");
            return t.ToString();
        }

        public override string ToString()
        {
            // Same layout as ToExpressionString but built from each child's ToString.
            var t = new System.Text.StringBuilder();
            t.Append("[");
            if (Children.Any())
            {
                t.Append(Children.First().As<ExpressionWrapperNode>());
            }
            for (var i = 1; i < Children.Count; i++)
            {
                t.Append("," + Children[i].As<ExpressionWrapperNode>());
            }
            t.Append("]");
            return t.ToString();
        }
    }
}
