using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    /// <summary>
    /// Add(加算)ノード クラスを表します。
    /// </summary>
    internal class AddExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// <see cref="AddExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="data">データ。</param>
        /// <param name="parser">パーサー</param>
        public AddExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        /// <summary>
        /// <see cref="AddExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="node">構文ノード。</param>
        /// <param name="parser">パーサー</param>
        public AddExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        /// <inheritdoc/>
        public override string Operator
        {
            // There is no GetFormula override, so addition is rendered through the base class's
            // handling with this operator.
            get
            {
                return "+";
            }
        }
    }
}
