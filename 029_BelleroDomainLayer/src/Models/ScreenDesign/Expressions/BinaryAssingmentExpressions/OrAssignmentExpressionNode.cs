/*
 * Defines the |= node. The base class carries out all the work with the names given here: Or for
 * the Lua assignment, orValue in the operation dictionaries and |= as the operator.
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
    internal class OrAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public OrAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public OrAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }
        /// <summary>
        /// Stays Or regardless of the target. The base class still chooses SetStringAction and
        /// Source for string variables or string arrays, and SetFieldAction and Value otherwise.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                return "Or";
            }
        }
        /// <summary>
        /// Becomes Method.Name in each ValueChange dictionary, where Property holds the normalised
        /// path of the target.
        /// </summary>
        protected override string OperationName
        {
            get
            {
                return "orValue";
            }
        }

        public override string Operator
        {
            get
            {
                return "|=";
            }
        }
    }
}
