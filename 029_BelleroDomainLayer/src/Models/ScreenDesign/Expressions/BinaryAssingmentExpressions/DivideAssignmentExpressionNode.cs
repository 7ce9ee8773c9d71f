/*
 * Defines the /= node. It gives BinaryAssignmentOperatorExpression the Div Lua operator, the
 * divValue operation name and the /= text, and the base class builds both the dictionaries and the
 * Lua assignment from them.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    internal class DivideAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public DivideAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public DivideAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// Stays Div for string targets, unlike the += node. The base class still picks
        /// SetStringAction and the Source property for such targets, so the emitted call pairs them
        /// with Div.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return "Div";
            }
        }
        /// <summary>
        /// Stored as Method.Name by every source-dictionary builder, next to the property list and
        /// the right operand's target data.
        /// </summary>
        protected override string OperationName
        {
            get
            {
                return "divValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "/=";
            }
        }
    }
}
