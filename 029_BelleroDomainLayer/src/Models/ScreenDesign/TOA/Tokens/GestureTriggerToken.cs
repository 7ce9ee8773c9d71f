/*
 * Gesture trigger that turns the EventType, HoldTime and DelayTime entries of a data dictionary
 * into typed properties and writes them back on save. The first child of the parent node is saved
 * as Target. Names map to GestureTypes through a switch at load, and through GestureTypeMap on
 * save and in GetGestureType, with Click as the fallback for unknown names. A delay is kept only
 * for press, hold and release gestures when EnableDelay is set, and the hold time is validated
 * only for Hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Resources;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// ジェスチャートリガーのトークンクラスです。
    /// </summary>
    public class GestureTriggerToken : GestureTriggerTokenBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <param name="data">情報ディクショナリ</param>
        public GestureTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // 情報ディクショナリから、残りの情報を抜き出して、プロパティにセットする。
            object storedValue = string.Empty;

            var eventType = string.Empty;
            // When EventType is absent or not a string, SelectedGesture keeps whatever the base
            // constructor left. Any unrecognised string becomes Click.
            if (data.TryGetValue("EventType", out storedValue))
            {
                eventType = storedValue as string;

                if (eventType != null)
                {
                    switch (eventType)
                    {
                        case "Press":
                            this.SelectedGesture = GestureTypes.Press;
                            break;
                        case "Release":
                            this.SelectedGesture = GestureTypes.Release;
                            break;
                        case "Hold":
                            this.SelectedGesture = GestureTypes.Hold;
                            break;
                        case "DoubleClick":
                            this.SelectedGesture = GestureTypes.DoubleClick;
                            break;
                        default:
                            this.SelectedGesture = GestureTypes.Click;
                            break;
                    }
                }
            }

            // Parsing the value's ToString accepts both an int and a numeric string, such as 1000
            // or "1000". A null value makes TryParse fail, so HoldTime is left unchanged.
            if (data.TryGetValue("HoldTime", out storedValue) && int.TryParse(storedValue != null ? storedValue.ToString() : null, out int holdTime))
            {
                this.HoldTime = holdTime;
            }

            // A parseable DelayTime both enables the delay and sets it, while a present but
            // unparseable value changes neither. A missing key sets DelayTime to 10 and leaves
            // EnableDelay off, so a token saved without a delay reloads with 10 ready for when the
            // delay is switched on.
            if (data.TryGetValue("DelayTime", out storedValue))
            {
                if (int.TryParse(storedValue != null ? storedValue.ToString() : null, out int delayTime))
                {
                    this.EnableDelay = true;
                    this.DelayTime = delayTime;
                }
            }
            else
            {
                this.DelayTime = 10;
            }
            // 種別を指定する。
            this.Type = TokenTypes.GestureTrigger;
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
        /// ジェスチャートリガーの名前を取得します。
        /// </summary>
        public override string Name
        {
            get { return "Gesture"; }
        }


        /// <summary>
        /// クローン作成の抽象メソッドのオーバーライド
        /// </summary>
        /// <returns></returns>
        protected override GestureTriggerTokenBase CreateCloneInstance()
        {
            // Supplies the base class with a fresh instance built from the clone dictionary.
            return new GestureTriggerToken(ParentNode, GetCloneDictionary(false));
        }

        protected override Interface.GestureTypes GetGestureType(string gestureName)
        {
            var selectedGesture = GestureTypes.Click;
            // Names absent from GestureTypeMap resolve to Click, matching the default case of the
            // constructor's switch.
            if (GestureTypeMap.ContainsKey(gestureName))
            {
                selectedGesture = GestureTypeMap[gestureName];
            }
            return selectedGesture;
        }


        /// <summary>
        /// デフォルトのジェスチャートリガークラスを返します。
        /// </summary>
        /// <param name="parentNode">親ツリーノード</param>
        /// <returns>デフォルトのジェスチャートリガー</returns>
        public static GestureTriggerToken CreateDefault(TokenNode parentNode)
        {
            // There is no DelayTime key, so the constructor gives the default DelayTime 10 with
            // EnableDelay off. HoldTime starts at 1000, which passes the Hold minimum of 100.
            var conditions = new Dictionary<string, object>()
            {
                { "Event", "Gesture" },
                { "EventType", "Click" },
                { "Source", string.Empty },
                { "HoldTime", 1000 }
            };

            return new GestureTriggerToken(parentNode, conditions);
        }


        /// <summary>
        /// オブジェクトの複製を作成します。AbstractToken用。
        /// </summary>
        /// <returns>複製</returns>
        protected override IToken CloneInternal()
        {
            // The four properties are copied after construction, so values edited since the clone
            // dictionary was built take precedence over what parsing produced.
            return new GestureTriggerToken(ParentNode, this.GetCloneDictionary(false))
            {
                SelectedGesture = this.SelectedGesture,
                HoldTime = this.HoldTime,
                DelayTime = this.DelayTime,
                EnableDelay = this.EnableDelay
            };
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // Reverse lookup that takes the first map entry whose value equals SelectedGesture. If
            // none matches, the default pair has a null Key and "Click" is written.
            var eventType = this.GestureTypeMap.FirstOrDefault(x => x.Value.Equals(this.SelectedGesture)).Key ?? "Click";
            dictionary.Add("EventType", eventType);
            // HoldTime is saved for every gesture, even those that never use it.
            dictionary.Add("HoldTime", HoldTime);

            // DelayTime is written only for Press, Hold and Release with EnableDelay on. Any other
            // gesture reloads with EnableDelay off and DelayTime 10.
            if (this.SelectedGesture == GestureTypes.Press || this.SelectedGesture == GestureTypes.Hold ||
                this.SelectedGesture == GestureTypes.Release)
            {
                if (this.EnableDelay)
                {
                    dictionary.Add("DelayTime", DelayTime);
                }
            }

            //TriggerタグはSourceを持てない。
            var child = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
            if (child != null && child.Token != null)
            {
                // The nested child dictionary goes under Target, the key this trigger uses in
                // place of Source.
                dictionary.Add("Target", (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? child.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        /// The result of the connection check does not gate the delay and hold checks, so those run
        /// even when no child is connected.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // 親クラスのチェック
            base.ValidateInternal(ref errors);

            //指定のない場合
            this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors);

            // Any enabled delay on a gesture other than Click or DoubleClick must be at least 1.
            if (this.EnableDelay && this.SelectedGesture != GestureTypes.Click && this.SelectedGesture != GestureTypes.DoubleClick)
            {
                ValidateIntMin(this.DelayTime, 1, "DelayTime", ref errors);
            }

            if (this.SelectedGesture == GestureTypes.Hold)
            {
                // Only Hold checks the hold time. For example, 50 adds an error, while the default
                // 1000 passes.
                ValidateIntMin(this.HoldTime, 100, "HoldTime", ref errors);
            }
        }
    }
}
