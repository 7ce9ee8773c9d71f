/*
 * Represents a parenthesised expression that wraps its first child. Each text form adds
 * parentheses around the child's matching text. Most source dictionaries are taken from the first
 * child. The exception is a single child's expression source, which is registered with the
 * screen's expression generator as a separate expression. That expression is then referenced by
 * its registered name and a ResultValue property.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal class ParenthesizedExpressionNode : IntermediateNode
    {
        public ParenthesizedExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public ParenthesizedExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true)
        {
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            // Array-indirect sources are taken from the first child, since the parentheses add
            // nothing to them.
            return this.Children.FirstOrDefault().As<ScriptNode>().GetArrayIndirectSourceDictionary();
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // With exactly one child, the child's expression data is registered as its own
            // expression. Any other child count skips registration and falls through to the first
            // child.
            if (this.Children.Count == 1)
            {
                var generator = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;

                var expression = this.Children.FirstOrDefault()?.As<ScriptNode>().GetExpressionSourceDictionary();
                if (expression != null && expression.ContainsKey("ConstantValue"))
                {
                    // Constant values have their string-literal quoting trimmed, by reference,
                    // before the expression data is built.
                    CommonHelper.TrimStringLiteral(ref expression);
                }

                var data = TOAHelper.GetExpressionData(expression, null, GetFormula, false, false);
                // The name is empty when no generator is reachable. The returned Object entry then
                // names no expression.
                var name = generator?.RegisterExpression(data) ?? string.Empty;

                return new Dictionary<string, object>
                {
                    {
                        "Object", new List<object>()
                        {
                            "Expressions", name
                        }
                    },
                    {
                        "Property", new List<object>()
                        {
                            "ResultValue"
                        }
                    }
                };
            }

            return this.Children.FirstOrDefault().As<ScriptNode>().GetExpressionSourceDictionary();
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            return this.Children.FirstOrDefault().As<ScriptNode>().GetSourceDictionary();
        }

        /// <inheritdoc/>
        /// <returns>( 左辺ノードの文字列表現 )。</returns>
        public override string ToExpressionString()
        {
            // First() throws when there are no children.
            return "(" + this.Children.First().As<ScriptNode>().ToExpressionString() + ")";
        }

        /// <inheritdoc/>
        /// <returns>( 左辺ノードの文字列表現 )。</returns>
        public override string ToLuaString(int tabCount)
        {
            // The child is rendered with a tab count of 0 whatever tabCount was passed in, so the
            // parenthesised text is never indented.
            return "(" + this.Children.First().As<ScriptNode>().ToLuaString(0) + ")";
        }

        /// <inheritdoc/>
        /// <returns>( 左辺ノードの文字列表現 )。</returns>
        public override string ToNormalizedString()
        {
            return "(" + this.Children.First().As<ScriptNode>().ToNormalizedString() + ")";
        }

        /// <summary>
        /// Passed as the formula delegate during registration. It ignores right and wraps left, so
        /// "x + 1" becomes "(x + 1)".
        /// </summary>
        protected virtual string GetFormula(string left, string right)
        {
            return "(" + left + ")";
        }

        protected override string ToStringInternal()
        {
            // The concatenation calls the child's ToString, so the parentheses enclose its default
            // text form.
            return "(" + this.Children.First().As<ScriptNode>() + ")";
        }
    }
}
