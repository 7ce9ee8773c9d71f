/*
 * Represents a script action that calls LanguageChange on whatever token is connected as the first
 * child of its node. ToScript embeds that child's own script, and GetSaveDictionaryInternal stores
 * the child's dictionary under "Source". ValidateInternal checks in turn that the child is
 * connected, passes the object-property check and has an accepted type. The token holds no
 * selection of its own beyond what the base class reads.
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
  public class LanguageChangeOperatorToken : AbstractActionToken
    {

    public LanguageChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
    {
      Type = TokenTypes.LanguageChangeOperator;
    }

    /// <summary>
    /// Only the node's kind is checked; the argument is found later through ParentNode rather than
    /// read from this node.
    /// </summary>
    public LanguageChangeOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
    {
      if (!(node is ExpressionStatementNode))
      {
        throw new ArgumentException("node");
      }

      Type = TokenTypes.LanguageChangeOperator;
    }

    public static IToken CreateDefault(TokenNode node)
    {
      return new LanguageChangeOperatorToken(node, new Dictionary<string, object>());
    }

    public override string ToScript()
    {
        // Children[0] is read only when a child is connected, so an empty child list falls back
        // to the placeholder.
        var source = (ParentNode != null && ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null)?.Token as AbstractToken;
        var sourceStr = source?.ToScript() ?? IdentifierNameNode.DummyString;
        const string LanguageChangeFunction = @"LanguageChange";

        // A connected child whose script is "x" gives "LanguageChange(x);\n".
        return FormattableString.Invariant($"{LanguageChangeFunction}({sourceStr});\n");
    }

    protected override IToken CloneInternal()
    {
      // The copy goes through the dictionary constructor and shares the same ParentNode, so it
      // keeps the same connected child.
      return new LanguageChangeOperatorToken(ParentNode, GetCloneDictionary());
    }

    protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
    {
      const string LanguageChangeType = @"LanguageChange";
      dictionary.Add(@"Type", LanguageChangeType);

      // ParentNode must be non-null here, because its Children are read without the null check
      // that ToScript makes.
      var targetNode = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
      if (targetNode != null && targetNode.Token != null)
      {
        // A child that is an AbstractToken is saved through GetCloneDictionary with the
        // needValidationID flag. Any other token, or a null clone dictionary, falls back to the
        // child's plain GetSaveDictionary.
        dictionary.Add("Source",
            (targetNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
            targetNode.Token.GetSaveDictionary());
      }
    }

    protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
    {
      base.ValidateInternal(ref errors);

      // Each check runs only when the previous one passed, so an unconnected child reports only
      // the connection error and Children[0] is never read from an empty list.
      var ret = ValidateChildConnected(
        ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors);

      if (ret)
      {
        ret = TOAHelper.ValidateObjectProperty(
        ParentNode.Children[0].ToTokenNode(), ref errors);
      }

      if (ret)
      {
        // The child's type must also match TOAHelper.ValidDataTypeList, with "Number" passed as an
        // extra argument.
        TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, TOAHelper.ValidDataTypeList, "Number");
      }
    }
  }
}
