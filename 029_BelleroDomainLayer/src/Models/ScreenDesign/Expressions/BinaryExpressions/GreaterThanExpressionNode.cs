/*
 * Represents the greater-than comparison in an expression tree. It only supplies the operator
 * text, and all other behavior comes from BinaryOperatorExpression.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class GreaterThanExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// Builds the node from a dictionary of values.
        /// </summary>
        public GreaterThanExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        /// <summary>
        /// Builds the node from a Roslyn syntax node.
        /// </summary>
        public GreaterThanExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        public override string Operator
        {
            get
            {
                return ">";
            }
        }
    }
}
