/*
 * Container action whose content is the token at the first child of its parent node. On save, that
 * child's dictionary is nested under Value next to a fixed Type of GlobalActionContainer. The
 * constructor reads nothing beyond what the base does, so the content always comes from the tree
 * rather than from the data dictionary.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Resources;
using Bellero.DomainLayer.Helpers.ScreenDesign;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// グローバルアクションのトークンクラスです。
    /// </summary>
    public class GlobalActionContainerToken : AbstractActionToken
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <param name="data">情報ディクショナリ</param>
        public GlobalActionContainerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // 種別を指定する。
            this.Type = TokenTypes.GlobalActionContainer;
        }

        public static GlobalActionContainerToken CreateDefault(TokenNode parentNode)
        {
            // Value starts as null. The contained action is attached as a child node, not through
            // this dictionary.
            var dic = new Dictionary<string, object>()
            {
                {"Type", "GlobalActionContainer"},
                {"Value", null}
            };
            var token = new GlobalActionContainerToken(parentNode, dic);
            return token;
        }

        /// <summary>
        /// オブジェクトの複製を作成します。AbstractToken 用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            return new GlobalActionContainerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Index 0 is read without a count check, so the parent must have at least one child
            // whenever the token is saved.
            var node = this.ParentNode.Children[0].ToTokenNode();

            dictionary.Add("Type", "GlobalActionContainer");

            // An empty child slot leaves out the Value key entirely instead of writing null.
            if (node.Token != null)
            {
                dictionary.Add("Value", (node.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? node.Token.GetSaveDictionary());
            }
        }
    }
}
