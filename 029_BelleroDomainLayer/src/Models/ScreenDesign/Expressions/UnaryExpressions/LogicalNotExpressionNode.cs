/*
 * Maps the logical negation `!` onto Lua's `not`. `!` is kept for normalized and plain text, while
 * Lua, array, expression and formula output use `not`. Everything else comes from the unary base
 * class.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal class LogicalNotExpressionNode : UnaryOperatorExpression
  {
    public LogicalNotExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public LogicalNotExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser)
    {
    }

    /// <summary>
    /// The base ToLuaString places this word directly before the child's Lua text.
    /// </summary>
    protected override string LuaOperator
    {
      get
      {
        return "not";
      }
    }

    public override string Operator
    {
      get
      {
        return "!";
      }
    }
  }
}
