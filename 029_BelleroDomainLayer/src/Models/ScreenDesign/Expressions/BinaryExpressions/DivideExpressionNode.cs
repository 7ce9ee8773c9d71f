/*
 * Division node that supplies only the / token and takes every renderer, the dictionary methods
 * and the formula unchanged from the base.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal class DivideExpressionNode : BinaryOperatorExpression
    {

        #region Constructor
        public DivideExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public DivideExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The base switches to .. only for +, so a division formula keeps /: left x and right 2
        /// give (x) / (2).
        /// </summary>
        public override string Operator => "/";
        #endregion


    }
}
