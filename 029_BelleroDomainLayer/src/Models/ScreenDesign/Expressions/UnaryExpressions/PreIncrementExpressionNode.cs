/*
 * Models pre-increment. Text forms put `++` before the operand, the Lua assignment uses the Add
 * operator with the literal 1, and the base formula adds 1. It differs from
 * PostIncrementExpressionNode only in where `++` appears in text.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal class PreIncrementExpressionNode : IncrementDecrementExpressionNode
  {
    public PreIncrementExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public PreIncrementExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser)
    {
    }

    protected override string LuaOperator
    {
      get
      {
        return "Add";
      }
    }

    /// <summary>
    /// Requires at least one child, since First throws on an empty list. A child i gives ++i.
    /// </summary>
    public override string ToNormalizedString()
    {
      return "++" + this.Children.First().As<ScriptNode>().ToNormalizedString();
    }

    protected override string ToStringInternal()
    {
      return "++" + this.Children.First().As<ScriptNode>().ToString();
    }
  }
}
