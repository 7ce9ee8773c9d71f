/*
 * Represents a local declaration statement whose first child holds the declaration itself. Each
 * output delegates to that child. The Lua form places the child's text on its own indented line,
 * and the normalized and plain forms end with a semicolon.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.CodeAnalysis;

using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
  internal class LocalDeclarationStatementNode : IntermediateNode
  {
    #region Constructors and Destructors

    public LocalDeclarationStatementNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public LocalDeclarationStatementNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser, true)
    {
    }

    #endregion

    #region Public Methods and Operators

    public override string ToLuaString(int tabCount)
    {
      // The child is rendered with zero indentation, so this node adds the indentation and the
      // trailing newline to complete the Lua line.
      return Tabs(tabCount) + Children.First().As<ScriptNode>().ToLuaString(0) + "\n";
    }

    public override string ToNormalizedString()
    {
      // Only the first child is read; the statement adds the terminating semicolon itself.
      return Children.First().As<ScriptNode>().ToNormalizedString() + ";";
    }

    #endregion

    #region Methods

    protected override string ToStringInternal()
    {
      return Children.First().As<ScriptNode>() + ";";
    }

    #endregion
  }
}
