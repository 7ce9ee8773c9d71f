/*
 * Represents a script action that names one object from the screen tree whose target-type setting
 * is "DataDisplay" and emits a `DataDisplayInputModeChange(name);` line. A token can be parsed
 * from an expression statement, restored from a saved dictionary plus a root object, or made by
 * CreateDefault, which picks the first matching object. Objects filters the root and its
 * descendants with CheckType. ToScript writes the chosen name back out, and the save dictionary
 * adds a "Type" entry naming this action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class DataDisplayInputModeChangeOperatorToken : ScreenObjectSelectActionToken
    {
        /// <summary>
        /// DataDisplayInputModeChangeToken
        /// </summary>
        /// <param name="parentNode">has value</param>
        /// <param name="node">expression node</param>
        public DataDisplayInputModeChangeOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // A node that is not an ExpressionStatementNode makes this null, so the chain below
            // ends in the throw; otherwise its first child, as a ScriptNode, is the call whose
            // arguments are read.
            var expressionNode = node as ExpressionStatementNode;
            var initializerNode = expressionNode?.Children.FirstOrDefault().As<ScriptNode>() ??
                                  throw new ArgumentOutOfRangeException(
                                      nameof(node),
                                      "The value of node is either not expression node or does not have any child with type script node");

            // The parsed name is looked up under rootObject; if rootObject is null or nothing
            // matches, SelectedObjectName becomes null.
            this.UpdatePropertiesFromNode(initializerNode);
            this.Type = Interface.TokenTypes.DataDisplayOperator;
        }

        public DataDisplayInputModeChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(parentNode, data, root)
        {
            this.Type = Interface.TokenTypes.DataDisplayOperator;
        }

        public override bool IsLocalOnly => true;

        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                // A null rootObject or a null DescendantsAndSelf result gives an empty read-only
                // collection, so callers can enumerate without a null check.
                var possibleObjects = this.rootObject?.DescendantsAndSelf()?.Where(this.CheckType) ??
                                      new ReadOnlyCollection<IPropertyObject>(new List<IPropertyObject>());
                return possibleObjects;
            }
        }

        public static Interface.Models.ScreenDesign.TOA.IToken CreateDefault(TokenNode parentNode, IPropertyObject root)
        {
            var rt = new DataDisplayInputModeChangeOperatorToken(parentNode, new Dictionary<string, object>(), root);
            // With no matching object, FirstOrDefault yields null and the token starts with no
            // selection.
            rt.SelectedObjectName = rt.Objects?.FirstOrDefault()?.Name;
            return rt;
        }

        public override string ToScript()
        {
            var sb = new StringBuilder();
            // Example: SelectedObjectName "Display1" gives
            // "DataDisplayInputModeChange(Display1);\n", and a null name gives
            // "DataDisplayInputModeChange();\n", because appending a null string adds nothing.
            sb.Append("DataDisplayInputModeChange");
            sb.Append("(");
            sb.Append(this.SelectedObjectName);
            sb.Append(");\n");
            return sb.ToString();
        }

        protected override Interface.Models.ScreenDesign.TOA.IToken CloneInternal()
        {
            // UnsubscribeEvents runs on this instance first; the copy is built from
            // GetCloneDictionary(false) and reuses this token's ParentNode and rootObject.
            this.UnsubscribeEvents();
            return new DataDisplayInputModeChangeOperatorToken(this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // If the dictionary is a Dictionary, Add throws when the base call has already written
            // a "Type" key.
            dictionary.Add("Type", "DataDisplayInputModeChange");
        }

        /// <summary>
        /// Check the Token type against the passed target
        /// </summary>
        /// <param name="target">PropertyObject with MyInfo Setting</param>
        /// <returns>BoolValue</returns>
        private bool CheckType(IPropertyObject target)
        {
            // Matching is ordinal, so the settings must give exactly "DataDisplay", with the same
            // casing.
            return string.Equals(
                TOAHelper.GetBlocklyTargetObjectType(target.GetSettings()),
                "DataDisplay",
                StringComparison.Ordinal);
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // The call node needs at least two children, because the argument list is the second;
            // with fewer, SelectedObjectName keeps the value set by the base constructor.
            if (node.Children.Count < 2)
            {
                return;
            }

            var childNode = node.Children[1].As<ScriptNode>();
            // The text of the first ScriptNode argument is the object name; any missing piece
            // along the chain gives an empty string.
            var dataDisplayName = childNode?.Children?.OfType<ScriptNode>().FirstOrDefault()?.ToString() ??
                                  string.Empty;

            // Unlike Objects, this lookup does not check the DataDisplay type, so any object under
            // rootObject with exactly this name is accepted; with no match the name becomes null.
            this.SelectedObjectName = this.rootObject
                ?.DescendantsAndSelf()?.FirstOrDefault(x =>
                    string.Equals(
                        x.Name,
                        dataDisplayName,
                        StringComparison.Ordinal))?.Name;
        }
    }
}
