/*
 * Represents a "-=" assignment in the screen-design expression tree. Parsing and generation are
 * left to BinaryAssignmentOperatorExpression, and this class only supplies the operator text, the
 * Lua operator name and the operation name.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions
{
    internal class SubtractAssignmentExpressionNode : BinaryAssignmentOperatorExpression
    {
        public SubtractAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public SubtractAssignmentExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// For x -= 3 this supplies "Sub" as the Lua operator and "subValue" as the operation name,
        /// where a plain "=" uses Set and setValue.
        /// </summary>
        protected override string LuaOperator
        {
            get { return "Sub"; }
        }

        protected override string OperationName
        {
            get { return "subValue"; }
        }

        public override string Operator
        {
            get { return "-="; }
        }
    }
}
