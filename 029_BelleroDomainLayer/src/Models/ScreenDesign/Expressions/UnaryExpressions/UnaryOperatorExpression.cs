/*
 * Base for single-operand operators such as `~` and `!`; every rendering reads the first child.
 * Normalized and plain text prefix Operator, while Lua, array and expression strings and the
 * default formula use LuaOperator, which defaults to Operator. The two source-dictionary methods
 * register a formula built over the child's source data and return a reference to that
 * expression's ResultValue. Subclasses supply Operator and may override LuaOperator or GetFormula.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
  internal abstract class UnaryOperatorExpression : IntermediateNode
  {
    public abstract string Operator { get; }

    protected UnaryOperatorExpression(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    protected UnaryOperatorExpression(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser, true)
    {
    }

    /// <summary>
    /// Override when the target language spells the operator differently from the symbol.
    /// </summary>
    protected virtual string LuaOperator
    {
      get
      {
        return this.Operator;
      }
    }

    /// <summary>
    /// With no children an empty dictionary is returned. Otherwise the child's source dictionary
    /// and GetFormula feed TOAHelper, and the data is passed to RegisterExpression on every call.
    /// The reference names the Expressions object under the returned id, which is empty when no
    /// generator service is reachable.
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
        {"Object", new List<object>(){"Expressions", expression}},
        {"Property", new List<object>(){"ResultValue"}}
      };
    }

    /// <summary>
    /// Same as GetSourceDictionary, except the child's GetExpressionSourceDictionary supplies the
    /// data.
    /// </summary>
    public override IDictionary<string, object> GetExpressionSourceDictionary()
    {
      if (this.Children.Count < 1)
        return new Dictionary<string, object>();

      var expressionGeneratorService = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
      var scriptNode = this.Children.FirstOrDefault()?.As<ScriptNode>();
      var sourceDictionary = scriptNode?.GetExpressionSourceDictionary();
      var expressionData = TOAHelper.GetExpressionData(new Dictionary<string, object>(), sourceDictionary, GetFormula, true, false);
      var expression = expressionGeneratorService?.RegisterExpression(expressionData) ?? string.Empty;

      return new Dictionary<string, object>()
      {
        {"Object", new List<object>(){"Expressions", expression}},
        {"Property", new List<object>(){"ResultValue"}}
      };
    }

    /// <summary>
    /// First throws on an empty child list, so the string renderers require a child, unlike the
    /// source-dictionary methods.
    /// </summary>
    public override string ToArrayString()
    {
      return this.LuaOperator + this.Children.First().As<ScriptNode>().ToArrayString();
    }

    public override string ToExpressionString()
    {
      return this.LuaOperator + this.Children.First().As<ScriptNode>().ToExpressionString();
    }

    /// <summary>
    /// The child is rendered with a tab count of 0 and joined directly after the operator, with no
    /// space.
    /// </summary>
    public override string ToLuaString(int tabCount)
    {
      return (this.LuaOperator + this.Children.First().As<ScriptNode>().ToLuaString(0));
    }

    public override string ToNormalizedString()
    {
      return this.Operator + this.Children.First().As<ScriptNode>().ToNormalizedString();
    }

    /// <summary>
    /// Only the right argument is read. With LuaOperator not and a right value of flag, the result
    /// is not (flag).
    /// </summary>
    protected virtual string GetFormula(string left, string right)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", this.LuaOperator, right);
    }

    protected override string ToStringInternal()
    {
      return this.Operator + this.Children.First().As<ScriptNode>().ToString();
    }

    /// <summary>
    /// Yields the same text as ToStringInternal.
    /// </summary>
    protected virtual string ToStringOfRightSide()
    {
      return this.Operator + this.Children.First().As<ScriptNode>().ToString();
    }
  }
}
