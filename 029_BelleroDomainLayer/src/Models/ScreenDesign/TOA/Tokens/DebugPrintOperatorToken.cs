/*
 * Turns a debug-print step into script text of the form DebugPrint(source); where source is the
 * script of the first child of the parent node. The same first child is saved under "Source".
 * During validation it is checked for a connection and then for its object property. Construction
 * follows the same rules as the other action tokens: either a dictionary or an
 * expression-statement node.
 */
using System.Collections.Generic;
using System.Text;

using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// デバッグ演算子のトークン
    /// </summary>
    public class DebugPrintOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Builds the token from saved data, for loading and for CloneInternal.
        /// </summary>
        public DebugPrintOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
          : base(parentNode, data)
        {
            this.Type = TokenTypes.DebugPrintOperator;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public DebugPrintOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // As with the cancel token, only an expression-statement node is accepted, and any
            // other node raises ArgumentException.
            if (!(node is ExpressionStatementNode))
            {
                throw new System.ArgumentException("node");
            }

            this.Type = TokenTypes.DebugPrintOperator;
        }

        /// <summary>
        /// オブジェクトの生成
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static IToken CreateDefault(TokenNode node)
        {
            // An empty dictionary gives a token whose source is taken from the tree, not from
            // data.
            return new DebugPrintOperatorToken(node, new Dictionary<string, object>());
        }

        /// <summary>
        /// トークンをスクリプトに変換する
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // If there is no parent or no source token, IdentifierNameNode.DummyString is used, so
            // the script still has an argument. A parent with no children is treated the same
            // way.
            var source = ((this.ParentNode != null && this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode()?.Token as AbstractToken : null)?.ToScript()) ?? IdentifierNameNode.DummyString;

            // For example, a source token whose script is a.Text gives "DebugPrint(a.Text);\n".
            var builder = new StringBuilder("DebugPrint");

            builder.Append("(");
            builder.Append(source);
            builder.Append(");\n");
            return builder.ToString();
        }

        /// <summary>
        /// クローンを取得する
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // The clone keeps the same ParentNode, so it reads the same first child as its source.
            return new DebugPrintOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// ディクショナリにシリアライズする
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The tag "DebugPrint" lets a loader tell this entry apart from other action types.
            dictionary.Add("Type", "DebugPrint");

            // Only the first child of the parent is the source. With no children, or with a node
            // that has no token, nothing beyond Type is written.
            var source = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (source != null && source.Token != null)
            {
                // An AbstractToken saves itself through GetCloneDictionary, which honours
                // needValidationID. Any other IToken falls back to GetSaveDictionary.
                dictionary.Add("Source", (source.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? source.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        /// Base checks run first, then the source slot is checked.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // When the parent has no children, null is passed, and the result decides whether the
            // property check runs.
            var isConnected = this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors);

            if (isConnected)
            {
                // The property check runs only for a connected source, so an unconnected slot is
                // not checked further.
                TOAHelper.ValidateObjectProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors);
            }
        }
    }
}
