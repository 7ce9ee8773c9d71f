/*
 * Defines the ^= node. Its only job is to name the operation for the shared base logic: Xor for
 * the Lua assignment, xorValue for the dictionaries and ^= as the operator text.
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
    internal class ExclusiveOrAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public ExclusiveOrAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public ExclusiveOrAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// Fixed for every target type. The base class still switches FunctionName to
        /// SetStringAction and the property to Source when the left operand is a string variable or
        /// a string array.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return "Xor";
            }
        }
        /// <summary>
        /// Becomes Method.Name in the ValueChange dictionary, beside the normalised property path
        /// and the value's target data.
        /// </summary>
        protected override string OperationName
        {
            get
            {
                return "xorValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "^=";
            }
        }
    }
}
