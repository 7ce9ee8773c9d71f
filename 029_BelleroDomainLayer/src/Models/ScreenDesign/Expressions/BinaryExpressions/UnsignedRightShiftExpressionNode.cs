/*
 * Represents an unsigned right-shift node, constructed through the binary-operator base. It
 * reports ">>>" as its symbol and turns its two operand strings into a library call.
 */
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    /// <summary>
    /// UnsignedRightShift(符号無し右シフト)ノード クラスを表します。
    /// </summary>
    internal class UnsignedRightShiftExpressionNode : BinaryOperatorExpression
    {
        public UnsignedRightShiftExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public UnsignedRightShiftExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        public override string Operator
        {
            get
            {
                return ">>>";
            }
        }

        /// <inheritdoc/>
        protected override string GetFormula(string left, string right)
        {
            // Builds a call to ExpLib.blrshift rather than infix text. For left "x" and right "1"
            // the result is ExpLib.blrshift(x, 1).
            return string.Format(CultureInfo.InvariantCulture, "ExpLib.blrshift({0}, {1})", left, right);
        }
    }
}
