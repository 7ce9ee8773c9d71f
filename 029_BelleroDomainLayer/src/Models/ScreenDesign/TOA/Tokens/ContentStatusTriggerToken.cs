/*
 * Trigger that fires on a panel's content status. The condition is held as a PanelConditionTypes
 * value and translated from and to the strings Active, Inactive and AfterFirstDrawing. The
 * constructor reads Condition from the data, and the save override writes Event and Condition
 * after the base entries. Cloning rebuilds the token from that saved form, so the load switch and
 * the save switch must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Resources;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// 表示条件トークンのトークンクラスです。
    /// </summary>
    public class ContentStatusTriggerToken : AbstractTriggerToken
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <param name="data">情報ディクショナリ</param>
        public ContentStatusTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // The initial value is replaced by TryGetValue. When the key is missing, when the
            // value is not a string, or when the string is unknown, no case matches and
            // SelectedCondition keeps its default.
            object condition = string.Empty;

            if (data.TryGetValue("Condition", out condition))
            {
                switch (condition as string)
                {
                    case "Active":
                        this.SelectedCondition = PanelConditionTypes.Active;
                        break;
                    case "Inactive":
                        this.SelectedCondition = PanelConditionTypes.Inactive;
                        break;
                    case "AfterFirstDrawing":
                        this.SelectedCondition = PanelConditionTypes.AfterFirstDrawing;
                        break;
                }
            }

            // 種別を指定する。
            this.Type = TokenTypes.ContentStatusTrigger;
        }

        /// <summary>
        /// Exposes all members of PanelConditionTypes, as returned by Enum.GetValues.
        /// </summary>
        public IEnumerable Conditions { get { return Enum.GetValues(typeof(PanelConditionTypes)); } }

        /// <summary>
        /// 表示トリガーの名前を取得します。
        /// </summary>
        public override string Name
        {
            get { return "ContentStatus"; }
        }

        /// <summary>
        /// ローカルオブジェクトトークンのみ追加可能か取得します。
        /// </summary>
        public override bool IsLocalOnly
        {
            get { return true; }
        }

        private PanelConditionTypes selectedCondition;

        /// <summary>
        /// 選択している条件を取得または設定します。
        /// </summary>
        public PanelConditionTypes SelectedCondition
        {
            get { return this.selectedCondition; }
            // Assignment goes through the base SetProperty helper rather than writing the field
            // directly.
            set { SetProperty(ref this.selectedCondition, value); }
        }

        public static ContentStatusTriggerToken CreateDefault(TokenNode parentNode)
        {
            // The default condition is Active. Event and ScreenId are passed in the data, but this
            // class's constructor reads only Condition.
            var conditions = new Dictionary<string, object>()
            {
                { "Event", "ContentStatus" },
                { "Condition", "Active" },
                { "ScreenId", 1 }
            };

            // Constructing through the normal constructor means a default token takes the same
            // parsing path as a loaded one.
            return new ContentStatusTriggerToken(parentNode, conditions);
        }

        /// <summary>
        /// オブジェクトの複製を作成します。AbstractToken 用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            return new ContentStatusTriggerToken(ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // Active is the fallback, so Active and any value not listed below both save as
            // "Active".
            var condition = "Active";
            switch (this.SelectedCondition)
            {
                case PanelConditionTypes.Inactive:
                    condition = "Inactive";
                    break;
                case PanelConditionTypes.AfterFirstDrawing:
                     condition = "AfterFirstDrawing";
                    break;
            }
            dictionary.Add("Event", "ContentStatus");

            dictionary.Add("Condition", condition);
        }
    }
}
