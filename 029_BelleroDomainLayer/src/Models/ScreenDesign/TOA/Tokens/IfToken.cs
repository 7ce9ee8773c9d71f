/*
 * If-statement token whose parts sit at fixed positions under its parent node: the condition at
 * child index 1 and the body statements beneath child index 2. ToScript renders them as if
 * (condition) { ... } with each statement followed by a newline. Saving nests the condition under
 * Condition and the non-null body tokens under Statements. Validation requires a non-empty body
 * before it checks the condition. The target service and root object come from the script node or
 * from the caller and pass unchanged to clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Resources;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// if文のトークンクラスです。
    /// </summary>
    public class IfToken : AbstractActionToken
    {
        #region フィールド変数

        /// <summary>
        /// シンボル共有エンジンのアクセスクラスを保持します。
        /// </summary>
        private IPropertyObject _rootObject;

        /// <summary>
        /// ターゲットサービスを保持します。
        /// </summary>
        private ITargetService _targetService;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The null check below runs only after the base constructor has already received the node.
        /// </summary>
        public IfToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // ターゲットサービスを取得する。
            this._targetService = node.ExternalResource;
            // The root object is taken from the script node's RootNode.
            this._rootObject = node.RootNode;

            // 種別を指定する。
            this.Type = TokenTypes.If;
        }

        /// <summary>
        /// Used for defaults and clones. The caller provides the service and root object that the
        /// script-node constructor would otherwise take from the node.
        /// </summary>
        public IfToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService targetService, IPropertyObject rootObject)
            : base(parentNode, data)
        {

            //// ターゲットサービスを取得する。
            this._targetService = targetService;
            this._rootObject = rootObject;

            // 種別を指定する。
            this.Type = TokenTypes.If;
        }

        #endregion

        /// <summary>
        /// デフォルトのif文クラスを返します。
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <param name="targetService">ターゲットサービス</param>
        /// <param name="rootObject">ルートオブジェクト</param>
        /// <returns>デフォルトのif文</returns>
        public static IToken CreateDefault(TokenNode parentNode, ITargetService targetService, IPropertyObject rootObject)
        {
            var dic = new Dictionary<string, object>();
            // The dictionary is empty because the condition and body live in the parent's child
            // nodes.
            return new IfToken(parentNode, dic, targetService, rootObject);
        }

        #region AbstractToken仮想メソッドのオーバーライド

        /// <summary>
        /// 指定したトークンの文字列表現 (スクリプト) を返します。
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            var sb = new StringBuilder();

            //// if文
            sb.Append("if (");
            // Requires at least two children. A condition slot without an AbstractToken appends
            // nothing, giving "if () {". For example, condition x > 1 with one body statement
            // a();\n renders "if (x > 1) {\na();\n\n}\n".
            sb.Append((this.ParentNode.Children[1].As<TokenNode>().Token as AbstractToken)?.ToScript());
            sb.Append(") {\n");

            // Only TokenNode children of the body node are rendered, and others are skipped.
            foreach (var child in this.ParentNode.Children[2].Children.OfType<TokenNode>())
            {
                sb.Append((child.Token as AbstractToken)?.ToScript());
                sb.Append("\n");
            }
            sb.Append("}\n");

            return sb.ToString();
        }
        /// <summary>
        /// このオブジェクトの複製を作成します。AbstractToken 用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            // The clone keeps this token's service and root object, since neither is part of the
            // clone dictionary.
            return new IfToken(this.ParentNode, this.GetCloneDictionary(false), this._targetService, this._rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "If");

            // The condition slot is indexed directly, so the parent needs at least two children. A
            // null entry at that index simply omits Condition.
            var node = this.ParentNode.Children[1];
            var condition = node != null ? node.As<TokenNode>()?.Token : null;
            if (condition != null)
            {
                dictionary.Add("Condition", (condition as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? condition.GetSaveDictionary());
            }

            var statements = new List<dynamic>();
            // A parent without a third child saves no body. Body nodes whose Token is null are
            // dropped.
            if (this.ParentNode.Children.Count > 2)
            {
                foreach (var token in this.ParentNode.Children[2].Children.OfType<TokenNode>().Select(x => x.Token).Where(x => x != null))
                {
                    statements.Add((token as AbstractToken)?.GetCloneDictionary(needValidationID)
                        ?? token.GetSaveDictionary());
                }
            }
            // An empty body leaves out the Statements key, so a missing key means no statements.
            if (statements.Any())
            {
                dictionary.Add("Statements", statements);
            }
        }

        /// <summary>
        /// 入力値チェックを行う。
        /// </summary>
        /// <param name="errors">エラー情報リスト</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // if語句を指定なし場合
            if (this.ValidateStatement(ref errors))
            {
                // 親クラスのチェックを行う。
                base.ValidateInternal(ref errors);

                //トラックボールのパーツはトリガー挿入後に切り替えが行われているため、トラックボールに切り替え後に挿入がされ
                //if文の子要素にTokenがついているのにも関わらずチェックでトークンがないものと判定されてしうため、判定前にチェック
                //指定のない場合
                if (this.ValidateChildConnected(this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null, ref errors)
                    && TOAHelper.ValidateObjectProperty(this.ParentNode.Children[1].ToTokenNode(), ref errors))
                {
                    // Trueを返すか？
                    TOAHelper.ValidateType(this.ParentNode.Children[1].ToTokenNode(), ref errors, TOAHelper.ValidList, "Bool, Condition");
                }
            }

        }

        /// <summary>
        /// if語句が指定されているかを確認する
        /// </summary>
        /// <param name="errors">エラー情報</param>
        /// <returns>入力があるとき：True、入力がないとき:False</returns>
        private bool ValidateStatement(ref IList<ErrorIdentifier> errors)
        {
            // Fewer than three children counts as having no body at all.
            var statementNode = this.ParentNode.Children.Count > 2 ? this.ParentNode.Children[2] : null;

            // Returning false makes ValidateInternal skip both the base checks and the condition
            // checks, so an empty body reports only this error.
            if (statementNode == null || !statementNode.Children.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOIFSTATEMENT"));
                return false;
            }

            return true;
        }

        #endregion
    }
}
