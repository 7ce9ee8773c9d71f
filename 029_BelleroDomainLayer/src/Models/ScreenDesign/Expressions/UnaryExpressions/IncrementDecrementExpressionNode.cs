/*
 * Shared base for `++` and `--` nodes. It turns an increment or decrement into a registered
 * expression for source lookups, and into a Lua assignment that applies the literal 1. Subclasses
 * supply the Lua operator name and their own text forms, and decrement subclasses replace the
 * adding formula.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal abstract class IncrementDecrementExpressionNode : IntermediateNode
  {
    /// <summary>
    /// Operation name handed to CreateAssignmentString; the shown subclasses return Add or Sub.
    /// </summary>
    protected abstract string LuaOperator { get; }

    protected IncrementDecrementExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    protected IncrementDecrementExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser, true)
    {
    }

    /// <summary>
    /// Action name passed to the parser when the assignment string is built.
    /// </summary>
    protected virtual string FunctionName
    {
      get
      {
        return "SetFieldAction";
      }
    }

    /// <summary>
    /// With no children this returns an empty dictionary. Otherwise the first child's source data
    /// and GetFormula are registered, and a reference to the result is returned; the id is empty
    /// when no generator service is reachable.
    /// </summary>
    public override IDictionary<string, object> GetSourceDictionary()
    {
      if (this.Children.Count < 1)
        return new Dictionary<string, object>();

      var expressionGeneratorService = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
      var scriptNode = this.Children.FirstOrDefault()?.As<ScriptNode>();
      var sourceDictionary = scriptNode?.GetSourceDictionary();
      var expressionData = TOAHelper.GetExpressionData(new Dictionary<string, object>(), sourceDictionary, GetFormula, true, false);
      var expression = expressionGeneratorService?.RegisterExpression(expressionData) ?? string.Empty;

      return new Dictionary<string, object>()
      {
        {"Object", new List<object>() {"Expressions", expression} },
        {"Property", new List<object>(){ "ResultValue"}}
      };
    }

    /// <summary>
    /// Parses a numeric literal node for 1, then has the parser build the assignment from this
    /// node, FunctionName, the Value property, LuaOperator and that literal.
    /// </summary>
    public override string ToLuaString(int tabCount)
    {
      var node = new Dictionary<string, object>();

      node["Type"] = "NumericLiteralExpression";
      node["Expression"] = "1";
      var expressionNode = this.Parser.Parse(this.ExternalResource, this.RootNode, node);
      return this.Parser.CreateAssignmentString(this, this.FunctionName, "Value", this.LuaOperator, expressionNode);
    }

    /// <summary>
    /// Adds one: a right value of count gives count + 1.
    /// </summary>
    protected virtual string GetFormula(string left, string right)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0} + 1", right);
    }
  }
}
