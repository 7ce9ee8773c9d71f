/*
 * Models the bitwise complement `~` over one child expression, inheriting source dictionaries and
 * text output from the unary base. Because LuaOperator is not overridden, `~` appears in Lua,
 * array and expression strings. Only the registered formula differs: it calls a library function
 * instead of placing the operator before the operand.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal class BitwiseNotExpressionNode : UnaryOperatorExpression
  {
    public BitwiseNotExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public BitwiseNotExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser)
    {
    }

    public override string Operator
    {
      get
      {
        return "~";
      }
    }

    /// <summary>
    /// The left argument is ignored. A right value of x gives ExpLib.bnot(x).
    /// </summary>
    protected override string GetFormula(string left, string right)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0}({1})", "ExpLib.bnot", right);
    }
  }
}
