/*
 * Represents a script action that passes the token connected as its node's first child to
 * LogCustomMessage. ToScript embeds the child's script, and saving stores the child's dictionary
 * under "Source". Validation requires that child to be connected and to pass the object-property
 * check. It follows the same pattern as the language-change token but adds no type check on the
 * child.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;


namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
  public class LogCustomMessageOperatorToken : AbstractActionToken
    {

    public LogCustomMessageOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
    {
      Type = TokenTypes.LogCustomMessageOperator;
    }

    /// <summary>
    /// The statement node is only checked for its kind; the message argument is found later through
    /// ParentNode.
    /// </summary>
    public LogCustomMessageOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
    {
      if (!(node is ExpressionStatementNode))
      {
        throw new ArgumentException("node");
      }

      Type = TokenTypes.LogCustomMessageOperator;
    }

    public static IToken CreateDefault(TokenNode node)
    {
      return new LogCustomMessageOperatorToken(node, new Dictionary<string, object>());
    }

    public override string ToScript()
    {
        // The checks cover a missing parent, a parent with no children, or a missing token.
        var source = ParentNode != null && ParentNode.Children.Count > 0
          ? ParentNode.Children[0].ToTokenNode()?.Token as AbstractToken
          : null;
        var sourceStr = source?.ToScript() ?? IdentifierNameNode.DummyString;
        const string LogCustomMessageFunction = @"LogCustomMessage";

        // A connected child whose script is "msg" gives "LogCustomMessage(msg);\n".
        return FormattableString.Invariant($"{LogCustomMessageFunction}({sourceStr});\n");
    }

    protected override IToken CloneInternal()
    {
      // The copy is built through the dictionary constructor and shares ParentNode, so it sees the
      // same child.
      return new LogCustomMessageOperatorToken(ParentNode, GetCloneDictionary());
    }

    protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
    {
      const string LogCustomMessageType = @"LogCustomMessage";
      dictionary.Add(@"Type", LogCustomMessageType);

      // Without a connected child token no "Source" entry is written, so only "Type" is added
      // here.
      var targetNode = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
      if (targetNode != null && targetNode.Token != null)
      {
        // An AbstractToken child is saved through GetCloneDictionary with the needValidationID
        // flag, and any other token through GetSaveDictionary.
        dictionary.Add("Source",
            (targetNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
            targetNode.Token.GetSaveDictionary());
      }
    }

    protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
    {
      base.ValidateInternal(ref errors);

      var ret = ValidateChildConnected(
        ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors);

      // Children[0] is read only after the connection check passed, and the object-property result
      // is not used further because no check follows it.
      if (ret)
      {
        TOAHelper.ValidateObjectProperty(
        ParentNode.Children[0].ToTokenNode(), ref errors);
      }
    }
  }
}
