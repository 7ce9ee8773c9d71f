/*
 * Defines the += compound assignment node for screen-design scripts. It supplies only the names
 * that BinaryAssignmentOperatorExpression reads. The operator text is +=. The operation name is
 * addValue, which the base source-dictionary builders place in the Method dictionary. The Lua
 * operator is passed to the parser's CreateAssignmentString.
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
    internal class AddAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public AddAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        public AddAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// Chosen on each read from the left operand. When HaveToUseSetStringAction finds a string
        /// variable or a string-element array on the left, adding becomes Concatenation. Any other
        /// target, including identifiers that are not variables, gets Add.
        /// </summary>
        protected override string LuaOperator
        {
            get
            {
                if (this.HaveToUseSetStringAction)
                {
                    return "Concatenation";
                }
                return "Add";
            }
        }
        protected override string OperationName
        {
            get
            {
                return "addValue";
            }
        }


        public override string Operator
        {
            get
            {
                return "+=";
            }
        }
    }
}
