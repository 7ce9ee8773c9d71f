/*
 * Represents a right-shift operator node, built through the shared binary-operator base. Its own
 * behaviour is limited to two things. It reports ">>" as its operator symbol, and it renders its
 * left and right operand strings as a call to a library shift function.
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
    /// RightShiftNode(右シフト)ノード クラスを表します。
    /// </summary>
    internal class RightShiftExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// <see cref="RightShiftExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="data">データ。</param>
        /// <param name="parser">パーサー</param>
        public RightShiftExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        /// <summary>
        /// <see cref="RightShiftExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="node">構文ノード。</param>
        /// <param name="parser">パーサー</param>
        public RightShiftExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        /// <inheritdoc/>
        public override string Operator
        {
            get
            {
                // The reported symbol only; the formula text comes from GetFormula, which builds a
                // call and never uses this value.
                return ">>";
            }
        }

        /// <inheritdoc/>
        protected override string GetFormula(string left, string right)
        {
            // Produces a function-call formula with the left operand first and the shift amount
            // second. For left "flags" and right "4" this yields ExpLib.brshift(flags, 4).
            // InvariantCulture is passed so the format call does not depend on the current
            // culture.
            return string.Format(CultureInfo.InvariantCulture, "ExpLib.brshift({0}, {1})", left, right);
        }
    }
}
