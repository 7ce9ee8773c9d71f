/*
 * Models an if statement from a parsed script as a node whose children are, in order, the
 * condition, the then-branch and, optionally, an else clause. The node can be turned into a source
 * dictionary, where the condition's entry carries the then-branch operations and any else
 * operations form a second statement. It can also be rendered as a Lua action table, with an
 * IfSuccessFailAction form for conditions that call Success( and an IfElseAction form for all
 * others. Normalized and plain text forms are produced as well. Each output reads children by
 * position, so the child order is required.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.CodeAnalysis;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
  internal class IfStatementNode : IntermediateNode
  {
    #region Constructors and Destructors

    /// <summary>
    /// Rebuilds the node from a previously stored dictionary.
    /// </summary>
    public IfStatementNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    /// <summary>
    /// Builds the node from a Roslyn syntax node.
    /// </summary>
    public IfStatementNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser, true)
    {
    }

    #endregion

    #region Public Methods and Operators

    public override IDictionary<string, object> GetExpressionSourceDictionary()
    {
      // The condition's own dictionary is reduced through TOAHelper.GetTargetData and stored under
      // "Condition" before it is merged with the branch operations.
      var statement = Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
      var conditionDict = new Dictionary<string, object> { { "Condition", TOAHelper.GetTargetData(statement) } };
      var statementDict = Children.Skip(1).First().As<ScriptNode>().GetExpressionSourceDictionary();
      // If any child is an ElseClauseNode, the third child is read as the else clause; otherwise
      // only the condition and then-branch contribute.
      if (this.Children.OfType<ElseClauseNode>().Any())
      {
        var elseClauseNode = Children.Skip(2).First().As<ScriptNode>().GetExpressionSourceDictionary();
        // The result holds a "Statements" list of two entries: the condition dictionary with the
        // then-branch "Operations", followed by a dictionary holding only the else "Operations".
        return CreateSourceDictionary(conditionDict, statementDict, elseClauseNode);
      }

      // Without an else clause, "Statements" holds a single entry: the condition dictionary with
      // the then-branch "Operations" copied in.
      return CreateElseClauseSourceDictionary(conditionDict, statementDict);
    }
    
    /// <summary>
    /// Mirrors GetExpressionSourceDictionary but builds each child's dictionary with
    /// GetSourceDictionary instead of GetExpressionSourceDictionary.
    /// </summary>
    public override IDictionary<string, object> GetSourceDictionary()
    {
      var statement = Children.First().As<ScriptNode>().GetSourceDictionary();
      var conditionDict = new Dictionary<string, object> { { "Condition", TOAHelper.GetTargetData(statement) } };
      var statementDict = Children.Skip(1).First().As<ScriptNode>().GetSourceDictionary();
      if (this.Children.OfType<ElseClauseNode>().Any())
      {
        var elseClauseNode = Children.Skip(2).First().As<ScriptNode>().GetSourceDictionary();
        return CreateSourceDictionary(conditionDict, statementDict, elseClauseNode);
      }

      return CreateElseClauseSourceDictionary(conditionDict, statementDict);
    }

    public override string ToLuaString(int tabCount)
    {
      var condition = Children.First().As<ScriptNode>();
      var statement = Children.ElementAt(1).As<ScriptNode>();
      if (IsAsyncAction(condition))
      {
        // The body is the Lua text of every ScriptNode child after the condition, concatenated and
        // indented one level deeper. An else clause child is therefore included in OnSuccess as
        // well.
        return Tabs(tabCount) + "IfSuccessFailAction { " + condition.Children.Skip(1).First().As<ScriptNode>().ToExpressionString() + ", NameList = names, Context = context, OnSuccess = " + this.Children.OfType<ScriptNode>().Skip(1).Aggregate(string.Empty, (acc, x) => acc = acc + x.ToLuaString(tabCount + 1)) + Tabs(tabCount) + "}, \n";
      }

      // The condition is embedded inside double quotes, with backslashes and quotes in its
      // expression text escaped for the Lua string.
      return Tabs(tabCount) + "IfElseAction { If = \"" + condition.ToExpressionString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\", " + CreateContentNames(condition) + ", NameList = names, Context = context, ExpressionEvaluationResult = " + this.Children.OfType<ScriptNode>().Skip(1).Aggregate(string.Empty, (acc, x) => acc = acc + x.ToLuaString(tabCount + 1)) + Tabs(tabCount) + "},\n";
    }

    public override string ToNormalizedString()
    {
      var condition = Children.First().As<ScriptNode>();
      var statement = Children.ElementAt(1).As<ScriptNode>();
      // Every ScriptNode child after the condition is appended in its normalized form, each
      // followed by a newline.
      return "if (" + condition.ToNormalizedString() + ") " + this.Children.OfType<ScriptNode>().Skip(1).Aggregate(string.Empty, (acc, x) => acc = acc + x.ToNormalizedString() + "\n");
    }

    #endregion

    #region Methods

    protected override string ToStringInternal()
    {
      var condition = Children.First().As<ScriptNode>();
      var statement = Children.ElementAt(1).As<ScriptNode>();
      return "if (" + condition + ") " + this.Children.OfType<ScriptNode>().Skip(1).Aggregate(string.Empty, (acc, x) => acc = acc + x + "\n");
    }

    /// <summary>
    /// For pairs ("A", "b") and ("C", "d") this produces ContentNames = {{type = "A", name = "b"},
    /// {type = "C", name = "d"}, }. An empty list gives ContentNames = {}, and a null node gives an
    /// empty string.
    /// </summary>
    private static string CreateContentNames(ScriptNode valueNode)
    {
      if (valueNode == null)
      {
        return string.Empty;
      }

      var contentNames = valueNode.Parser.CreateContentNames(valueNode);
      var builder = new StringBuilder();
      builder.Append("ContentNames = {");
      foreach (var x in contentNames)
      {
        builder.Append("{type = ");
        builder.Append("\"");
        builder.Append(x.Item1);
        builder.Append("\"");
        builder.Append(", name = ");
        builder.Append("\"");
        builder.Append(x.Item2);
        builder.Append("\"");
        builder.Append("}, ");
      }

      builder.Append("}");

      return builder.ToString();
    }

    /// <summary>
    /// The first argument is changed in place: its "Operations" entry is replaced by the one from
    /// data, and the same dictionary object is wrapped as the only element of "Statements".
    /// </summary>
    private static IDictionary<string, object> CreateElseClauseSourceDictionary(IDictionary<string, object> statementDict, IDictionary<string, object> data)
    {
      statementDict["Operations"] = data["Operations"];
      return new Dictionary<string, object>
                   {
                     { "Statements", new List<object> { statementDict } }
                   };
    }

    /// <summary>
    /// A node counts as an async action only if it is an InvocationExpressionNode and its text
    /// starts with "Success(", ignoring case; any other node type returns false.
    /// </summary>
    private static bool IsAsyncAction(ScriptNode node)
    {
      var inode = node as InvocationExpressionNode;
      if (inode == null)
      {
        return false;
      }

      return inode.ToString().StartsWith("Success(", StringComparison.OrdinalIgnoreCase);
    }

    private IDictionary<string, object> CreateSourceDictionary(Dictionary<string, object> statementDict, IDictionary<string, object> data, IDictionary<string, object> data2)
    {
      // As in the no-else case, the first dictionary is changed in place and reused as the first
      // statement.
      statementDict["Operations"] = data["Operations"];
      var newdict = new Dictionary<string, object>();
      var elseStatement = new Dictionary<string, object>();
      elseStatement["Operations"] = data2["Operations"];
      newdict["Statements"] = new List<object> { statementDict, elseStatement };
      return newdict;
    }

    #endregion
  }
}
