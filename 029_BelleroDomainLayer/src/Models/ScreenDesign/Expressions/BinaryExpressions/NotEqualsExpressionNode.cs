/*
 * Represents the inequality comparison. It keeps != as its operator text but gives Lua a separate
 * spelling, and everything else is inherited from BinaryOperatorExpression.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class NotEqualsExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// Builds the node from a dictionary of values.
        /// </summary>
        public NotEqualsExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public NotEqualsExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// Lua writes inequality as ~= rather than !=, so this override is needed. The padding
        /// spaces are included in the value.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return " ~= ";
            }
        }

        public override string Operator
        {
            get
            {
                return "!=";
            }
        }
    }
}
