/*
 * Represents a variable declaration whose first child is the declared type and whose second child
 * is the declarator. The normalized and plain text forms join the two with a space. The Lua form
 * drops the type, because Lua locals are untyped, and writes "local" in front of the declarator's
 * Lua text.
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
  internal class VariableDeclarationNode : IntermediateNode
  {
    #region Constructors and Destructors

    public VariableDeclarationNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
      : base(service, rootNode, data, parser)
    {
    }

    public VariableDeclarationNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
      : base(service, rootNode, node, parser, true)
    {
    }

    #endregion

    #region Public Methods and Operators

    public override string ToLuaString(int tabCount)
    {
      // The tabCount argument is ignored and no newline is added; LocalDeclarationStatementNode
      // supplies the indentation and line end. If the declarator renders as x = 1, the result is
      // local x = 1.
      var variableDeclaratorNode = Children.ElementAt(1).As<ScriptNode>();
      return "local " + variableDeclaratorNode.ToLuaString(0);
    }

    public override string ToNormalizedString()
    {
      var returnType = Children.First().As<ScriptNode>();
      var variableDeclaratorNode = Children.ElementAt(1).As<ScriptNode>();
      // If the type renders as int and the declarator renders as x = 1, the result is int x = 1,
      // with no semicolon; the enclosing local declaration adds it.
      return returnType.ToNormalizedString() + " " + variableDeclaratorNode.ToNormalizedString();
    }

    #endregion

    #region Methods

    protected override string ToStringInternal()
    {
      var returnType = Children.First().As<ScriptNode>();
      var variableDeclaratorNode = Children.ElementAt(1).As<ScriptNode>();
      return returnType + " " + variableDeclaratorNode;
    }

    #endregion
  }
}
