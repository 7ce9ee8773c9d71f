/*
 * Models a script action that picks one operation type for exporting the operation log and turns
 * it into a single script call. The selection comes from a saved dictionary, from a parsed
 * statement node, or from CreateDefault. ToScript and GetSaveDictionaryInternal then write it back
 * out, and the "OperationType" entry they save is the one the dictionary constructor reads again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
  public sealed class ExportOperationLogOperatorToken : AbstractActionToken
  {
    #region constructor

    public ExportOperationLogOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
    {
      // 0 is passed as the fallback value, and whatever int comes back is cast to the enum as is,
      // while ToScript accepts only New and Append.
      SelectedOperationType = (ExportOperationLogOperationType)data.GetInt("OperationType", 0);
      Type = TokenTypes.ExportOperationLogOperator;
    }

    public ExportOperationLogOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
    {
      if (!(node is ExpressionStatementNode))
      {
        throw new ArgumentException("node");
      }

      // Unlike the dictionary constructor, this one takes the selection from the statement's own
      // children.
      UpdatePropertiesFromNode(node);
      Type = TokenTypes.ExportOperationLogOperator;
    }

    #endregion

    #region property

    public IEnumerable<ExportOperationLogOperationType> OperationTypes
    {
      // Enum.GetValues orders the values by their underlying numbers, so any list built from this
      // follows that order.
      get { return Enum.GetValues(typeof(ExportOperationLogOperationType)).OfType<ExportOperationLogOperationType>(); }
    }

    private ExportOperationLogOperationType currentOperationType;
    public ExportOperationLogOperationType SelectedOperationType
    {
      get { return currentOperationType; }
      set { SetProperty(ref currentOperationType, value); }
    }

    #endregion

    #region function

    public static IToken CreateDefault(TokenNode node)
    {
      // The empty dictionary gives the constructor's fallback 0, and the initializer then sets New
      // explicitly.
      return new ExportOperationLogOperatorToken(node, new Dictionary<string, object>())
      {
        SelectedOperationType = ExportOperationLogOperationType.New,
      };
    }

    public override string ToScript()
    {
      // For Append this yields the Func name from TOAProperty.ExportOperationLogOperator followed
      // by ".Append();" and a newline.
      return FormattableString.Invariant($"{TOAProperty.ExportOperationLogOperator.Func}.{ExportOperationLogOperationTypeToString(currentOperationType)}();\n");
    }

    protected override IToken CloneInternal()
    {
      // The copy is rebuilt through the dictionary constructor from the base class's clone
      // dictionary and keeps the same ParentNode.
      return new ExportOperationLogOperatorToken(ParentNode, GetCloneDictionary());
    }

    protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
    {
      dictionary.Add("Type", "ExportOperationLog");
      // The enum is written as its int value widened to long, which the dictionary constructor
      // reads back through GetInt.
      dictionary.Add("OperationType", (long)(int)SelectedOperationType);
    }

    private string ExportOperationLogOperationTypeToString(ExportOperationLogOperationType type)
    {
      switch (type)
      {
        case ExportOperationLogOperationType.New: return "New";
        case ExportOperationLogOperationType.Append: return "Append";
        default: throw new ArgumentException("type");
      }
    }

    private void UpdatePropertiesFromNode(ScriptNode node)
    {
      // A statement with no children leaves the selection at its field default.
      if (node.Children.Count < 1)
      {
        return;
      }

      ExportOperationLogOperationType parsedValue;
      // The name is read from the last child of the first child's first child. First() throws when
      // either inner list is empty, and text that Enum.TryParse rejects leaves the selection
      // unchanged.
      if (Enum.TryParse(node.Children.First().Children.First().Children.Last().ToString(),
        out parsedValue))
      {
        SelectedOperationType = parsedValue;
      }
    }

    #endregion
  }
}
