/*
 * Defines the &= compound assignment node. It supplies only the operator text, the andValue
 * operation name and the And Lua operator. BinaryAssignmentOperatorExpression uses these names to
 * build both the ValueChange dictionaries and the Lua assignment.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    using Bellero.Utilities;

    [CoverageExclude]
    internal class AndAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public AndAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public AndAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// Always And, unlike the += node. The base FunctionName and TargetPropertyName still
        /// follow the left operand's type, so a string variable target gets SetStringAction and
        /// Source together with this operator.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return "And";
            }
        }
        protected override string OperationName
        {
            get
            {
                return "andValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "&=";
            }
        }
    }
}
