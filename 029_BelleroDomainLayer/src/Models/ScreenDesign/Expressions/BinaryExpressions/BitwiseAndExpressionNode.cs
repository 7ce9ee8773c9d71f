/*
 * Bitwise AND node. Normalized and plain text use the infix & token, while expression text, Lua
 * code and the registered formula use function-call forms, because those base renderers are
 * replaced here.
 */
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class BitwiseAndExpressionNode : BinaryOperatorExpression
    {
        #region Constructor
        public BitwiseAndExpressionNode(ITargetService service, IPropertyObject rootNode, System.Collections.Generic.IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public BitwiseAndExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        #endregion

        /// <summary>
        /// LuaOperator is not overridden, so the inherited ToArrayString still joins the operands
        /// with &amp;, giving a&amp;b.
        /// </summary>
        public override string Operator => "&";

        #region Overrides
        /// <summary>
        /// For operands a and b this gives band(a, b).
        /// </summary>
        public override string ToExpressionString()
        {
            return $"band({Children.First().As<ScriptNode>().ToExpressionString()}, " +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToExpressionString()})";
        }
        /// <summary>
        /// For operands a and b this gives bit.band(a, b), with both operands rendered at tab count
        /// 0.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            return $"bit.band({Children.First().As<ScriptNode>().ToLuaString(0)}, " +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToLuaString(0)})";
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Replaces the base formula, so the operands are not parenthesized and the string
        /// concatenation check never applies: left x and right y give ExpLib.band(x, y).
        /// </summary>
        protected override string GetFormula(string left, string right)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}, {2})", "ExpLib.band",
                left,right);
        }

        #endregion
    }
}
