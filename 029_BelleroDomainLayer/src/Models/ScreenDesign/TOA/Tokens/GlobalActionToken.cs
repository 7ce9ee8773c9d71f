/*
 * Global action that holds a script text as BTScript together with an ITargetService. The script
 * is read from the data dictionary at construction and written back with a fixed Type on save.
 * Clones receive the same service instance and rebuild the script from the clone dictionary.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Resources;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// グローバルアクションのトークンクラスです。
    /// </summary>
    public class GlobalActionToken : AbstractActionToken
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <param name="data">情報ディクショナリ</param>
        public GlobalActionToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // 種別を指定する。
            this.Type = TokenTypes.GlobalAction;
            // The service is supplied by the caller, not read from the data, so it must be passed
            // again whenever the token is rebuilt.
            this.Service = service;
            object storedScript;

            if (data.TryGetValue("BTScript", out storedScript))
            {
                // A non-string value yields a null BTScript. An absent key also leaves it null.
                this.BTScript = storedScript as string;
            }
        }

        #region プロパティ

        private string btScript;

        /// <summary>
        /// BTScriptを設定します。
        /// </summary>
        public string BTScript
        {
            get { return this.btScript; }
            set { this.SetProperty(ref this.btScript, value); }
        }

        /// <summary>
        /// TargetServiceを取得します。
        /// </summary>
        public ITargetService Service { get; private set; }

        #endregion

        /// <summary>
        /// デフォルトのグローバルアクションのトークンクラスを返します。
        /// </summary>
        /// <param name="service">ターゲット情報サービスオブジェクト</param>
        /// <param name="parentNode">親ツリーノード</param>
        /// <returns>デフォルトのグローバルアクション</returns>
        public static GlobalActionToken CreateDefault(ITargetService service, TokenNode parentNode)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("Type", "GlobalAction");
            // The default starts with an empty script rather than null.
            dic.Add("BTScript", string.Empty);
            return new GlobalActionToken(service, parentNode, dic);
        }

        #region TriggerTokenBase仮想メソッドのオーバーライド

        /// <summary>
        /// このオブジェクトの複製を作成します。AbstractToken 用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            return new GlobalActionToken(this.Service, this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// The base version is not called and no child nodes are read, so Type and BTScript are the
        /// entire saved form. A null BTScript is written as null.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "GlobalAction");
            dictionary.Add("BTScript", this.BTScript);
        }
        #endregion
    }
}
