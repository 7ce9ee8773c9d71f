/*
 * Represents a script step that always turns into a fixed cancel call. It can be built from a
 * saved dictionary or from a parsed node, and the parsed node must be an expression statement. It
 * saves back to a dictionary tagged "Cancel". The class adds no fields of its own, so a clone
 * carries only what GetCloneDictionary returns.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Cancel演算子のトークン
    /// </summary>
    public class CancelOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="data"></param>
        public CancelOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Both constructors set the type tag themselves after the base constructor has run.
            this.Type = TokenTypes.CancelOperator;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public CancelOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression-statement node is accepted. Any other node, including null,
            // raises ArgumentException, and this check happens only after the base constructor has
            // already taken the node.
            if (!(node is ExpressionStatementNode))
            {
                throw new System.ArgumentException("node");
            }

            this.Type = TokenTypes.CancelOperator;
        }

        /// <summary>
        /// オブジェクトの生成
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static IToken CreateDefault(TokenNode node)
        {
            // An empty dictionary gives a fresh token built only from base defaults.
            return new CancelOperatorToken(node, new Dictionary<string, object>());
        }

        /// <summary>
        /// トークンをスクリプトに変換する
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // The output is constant and does not depend on the parent node or its children.
            return "Cancel();\n";
        }

        /// <summary>
        /// クローンを取得する
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // The clone is attached to the same ParentNode, and false is passed for the validation
            // ID.
            return new CancelOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// ディクショナリにシリアライズする
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Only the type tag is written, because the token has no operand to save.
            dictionary.Add("Type", "Cancel");
        }
    }
}
