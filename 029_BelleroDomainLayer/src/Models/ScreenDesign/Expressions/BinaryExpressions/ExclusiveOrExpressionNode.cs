/*
 * Represents bitwise exclusive or and renders it as a function call rather than an infix operator:
 * bxor in expression text, bit.bxor in Lua, and ExpLib.bxor in formulas. Only the first two
 * children are read, and any further children are ignored.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class ExclusiveOrExpressionNode : BinaryOperatorExpression
    {
        public ExclusiveOrExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public ExclusiveOrExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        public override string Operator
        {
            get
            {
                return "^";
            }
        }

        /// <summary>
        /// An empty child list makes First throw, and a single child makes Skip(1).First throw.
        /// Operands a and b give bxor(a, b).
        /// </summary>
        public override string ToExpressionString()
        {
            return "bxor(" + Children.First().As<ScriptNode>().ToExpressionString()
                    + ", " + Children.Skip(1).First().As<ScriptNode>().ToExpressionString() + ")";
        }

        /// <summary>
        /// Children are rendered at tab count 0 so they sit inline within the call.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            return "bit.bxor(" + Children.First().As<ScriptNode>().ToLuaString(0)
                    + ", " + Children.Skip(1).First().As<ScriptNode>().ToLuaString(0) + ")";
        }

        protected override string GetFormula(string left, string right)
        {
            // Left x and right y give ExpLib.bxor(x, y).
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}, {2})", "ExpLib.bxor", left, right);
        }
    }
}
