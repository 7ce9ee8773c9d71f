/*
 * Represents a left-shift operator node in a screen-design expression tree. Construction is left
 * entirely to the shared binary-operator base. The class differs only in the operator symbol it
 * reports and the formula text it builds from its two operand strings.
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
    /// LeftShift(左シフト)ノード クラスを表します。
    /// </summary>
    internal class LeftShiftExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// <see cref="LeftShiftExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="data">データ。</param>
        /// <param name="parser">パーサー</param>
        public LeftShiftExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        /// <summary>
        /// <see cref="LeftShiftExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="node">構文ノード。</param>
        /// <param name="parser">パーサー</param>
        public LeftShiftExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        /// <inheritdoc/>
        public override string Operator
        {
            get
            {
                // GetFormula below does not read this symbol, so changing it leaves the generated
                // formula text unchanged.
                return "<<";
            }
        }

        /// <inheritdoc/>
        protected override string GetFormula(string left, string right)
        {
            // The operands become the arguments of an ExpLib.blshift call instead of an infix
            // expression. For left "a" and right "2" the result is ExpLib.blshift(a, 2).
            // InvariantCulture keeps the text independent of the machine's culture.
            return string.Format(CultureInfo.InvariantCulture, "ExpLib.blshift({0}, {1})", left, right);
        }
    }
}
