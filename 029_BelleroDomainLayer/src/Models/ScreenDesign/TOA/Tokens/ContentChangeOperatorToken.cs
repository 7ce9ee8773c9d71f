/*
 * Represents a content-change action whose single operand is not stored in the token but read from
 * the first child of its parent tree node. ToScript renders that child as ContentChange(target);
 * and uses the identifier placeholder when there is no child. Saving nests the child's dictionary
 * under Source. Validation runs in stages: the property check runs only once a child is connected,
 * and the type check only after that passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Resources;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// コンテンツ変更演算子のトークンクラスです。
    /// </summary>
    public class ContentChangeOperatorToken : AbstractActionToken
    {
        #region コンストラクタ

        /// <summary>
        /// Builds the token from a data dictionary. This constructor reads no keys itself, because
        /// the operand comes from the tree rather than from the data.
        /// </summary>
        public ContentChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // 種別を指定する。
            this.Type = TokenTypes.ContentChangeOperator;
        }

        /// <summary>
        /// Builds the token from a parsed script node. Only ExpressionStatementNode is accepted. A
        /// null node also fails the is test below, but only after the base constructor has already
        /// run.
        /// </summary>
        public ContentChangeOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Any other statement kind raises ArgumentException, so callers must dispatch on node
            // type before choosing this token.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // 種別を指定する。
            this.Type = TokenTypes.ContentChangeOperator;
        }
        #endregion

        /// <summary>
        /// ローカルオブジェクトトークンのみ追加可能か取得します。
        /// </summary>
        public override bool IsLocalOnly
        {
            get { return true; }
        }
        /// <summary>
        /// デフォルトのコンテンツ変更演算子のトークンクラスを返します。
        /// </summary>
        /// <param name="node">親ツリーノード</param>
        /// <returns>デフォルトのコンテンツ変更演算子</returns>
        public static IToken CreateDefault(TokenNode node)
        {
            // The default token carries an empty dictionary, since its only content, the operand,
            // lives in the parent node's first child.
            var dic = new Dictionary<string, object>();
            return new ContentChangeOperatorToken(node, dic);
        }

        /// <summary>
        /// 指定したトークンの文字列表現 (スクリプト) を返します。
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // The operand is the first child of the parent node; a parent with no children
            // yields no operand, so the placeholder is used.
            var child = ParentNode != null && ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;

            // Falls back to the placeholder when the child's token is not an AbstractToken or
            // renders null. For example, a child rendering a.b produces "ContentChange(a.b);\n".
            var target = (child?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            var sb = new StringBuilder();

            sb.Append("ContentChange");
            sb.Append("(");
            sb.Append(target);
            sb.Append(");\n");

            return sb.ToString();
        }

        #region TriggerTokenBase仮想メソッドのオーバーライド

        /// <summary>
        /// このオブジェクトの複製を作成します。AbstractToken 用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            // Cloning round-trips through the clone dictionary, passing false for the same flag
            // that GetSaveDictionaryInternal forwards as needValidationID.
            return new ContentChangeOperatorToken(ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// This override does not call the base version, so Type and, when a child token exists,
        /// Source are the only entries it adds.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "ContentChange");

            // Unlike ToScript, this has no null check on ParentNode, so saving requires the token
            // to be attached to a parent.
            var child = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
            if (child != null && child.Token != null)
            {
                // Prefers the child's GetCloneDictionary so the needValidationID flag carries into
                // the nested entry. It falls back to GetSaveDictionary for tokens that are not
                // AbstractToken, or when that call yields null.
                dictionary.Add("Source", (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? child.Token.GetSaveDictionary());
            }
        }
        /// <summary>
        /// 入力値チェックを行います。
        /// </summary>
        /// <param name="errors">エラー情報リスト</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // 親クラスのチェック
            base.ValidateInternal(ref errors);
            //指定のない場合
            if (ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                //指定した参照先が閲覧不可である場合
                if (TOAHelper.ValidateObjectProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors))
                {
                    //指定した参照先が数値型でない場合
                    TOAHelper.ValidateType(this.ParentNode.Children[0].ToTokenNode(), ref errors, TOAHelper.ValidDataTypeList, "Number");
                }
            }
        }

        #endregion
    }
}
