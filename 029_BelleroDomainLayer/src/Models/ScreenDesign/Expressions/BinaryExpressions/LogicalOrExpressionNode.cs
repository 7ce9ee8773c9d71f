/*
 * Represents logical or with two operator texts: the C-style || for Operator and the Lua keyword
 * for LuaOperator. Everything else is inherited from BinaryOperatorExpression.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class LogicalOrExpressionNode : BinaryOperatorExpression
    {
        /// <summary>
        /// Builds the node from a dictionary of values.
        /// </summary>
        public LogicalOrExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public LogicalOrExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// The spaces are part of the value because a Lua keyword, unlike a symbol, must be kept
        /// apart from the operands it joins.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return " or ";
            }
        }

        public override string Operator
        {
            get
            {
                return "||";
            }
        }
    }
}
