/*
 * Models pre-decrement. Text forms put `--` before the operand, the Lua assignment uses the Sub
 * operator with the literal 1, and the registered formula subtracts 1. Apart from where `--`
 * appears in text, it behaves like PostDecrementExpressionNode.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal class PreDecrementExpressionNode : IncrementDecrementExpressionNode
  {
    public PreDecrementExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public PreDecrementExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser)
    {
    }

    protected override string LuaOperator
    {
      get
      {
        return "Sub";
      }
    }

    /// <summary>
    /// Requires at least one child, since First throws on an empty list. A child normalizing to i
    /// yields --i.
    /// </summary>
    public override string ToNormalizedString()
    {
      return "--" + this.Children.First().As<ScriptNode>().ToNormalizedString();
    }

    protected override string ToStringInternal()
    {
      return "--" + this.Children.First().As<ScriptNode>().ToString();
    }

    /// <summary>
    /// For a right value of i the formula is i - 1; without this override the base would add 1.
    /// </summary>
    protected override string GetFormula(string left, string right)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0} - 1", right);
    }
  }
}
