/*
 * Equality node that supplies only its token and inherits all rendering, dictionary building and
 * formula logic from the base.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class EqualsExpressionNode : BinaryOperatorExpression
    {
        #region Constructor
        public EqualsExpressionNode(ITargetService service, IPropertyObject rootNode, System.Collections.Generic.IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public EqualsExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The token carries its own spaces, so the infix renderings read a == b. The base formula
        /// adds spaces as well, so it yields (a)  ==  (b) with doubled spaces.
        /// </summary>
        public override string Operator => " == ";

        #endregion
    }
}
