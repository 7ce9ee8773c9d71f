/*
 * Defines the *= node. It provides the names the base class needs: Mul as the Lua operator given
 * to CreateAssignmentString, mulValue as Method.Name in the dictionaries, and *= as the operator
 * text.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    internal class MultiplyAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public MultiplyAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public MultiplyAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// Unchanged by the target's type. For string targets, only the base FunctionName and
        /// TargetPropertyName change, to SetStringAction and Source.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return "Mul";
            }
        }
        /// <summary>
        /// Written into the Method dictionary by all three base builders, next to Property and
        /// Value.
        /// </summary>
        protected override string OperationName
        {
            get
            {
                return "mulValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "*=";
            }
        }
    }
}
