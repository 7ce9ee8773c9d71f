/*
 * Subtraction node of the screen-design expression tree. Its behaviour comes from
 * BinaryOperatorExpression, and the class only supplies the "-" operator symbol for both
 * construction paths: stored dictionary data or a Roslyn syntax node.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
  internal class SubtractExpressionNode : BinaryOperatorExpression
  {
    public SubtractExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public SubtractExpressionNode(
      ITargetService service,
      IPropertyObject rootNode,
      Microsoft.CodeAnalysis.SyntaxNode node,
      IExpressionParser parser)
      : base(service, rootNode, node, parser)
    {
    }

    public override string Operator => "-";
  }
}
