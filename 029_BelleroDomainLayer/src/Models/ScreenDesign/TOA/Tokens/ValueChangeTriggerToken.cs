/*
 * Trigger token carrying a hold-delay flag and a delay value, loaded from and saved to a
 * dictionary. When saved, it also embeds the data of the token in the parent node's first child
 * under "Target". Validation requires that child to be connected, checks its object property, and
 * range-checks the delay only when the flag is set. CreateDefault starts from an empty dictionary,
 * leaving false and 0.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.SharedInterfaces.Interfaces;

    public class ValueChangeTriggerToken : AbstractTriggerToken
    {
        private int holdDelayValue;

        private bool isHoldDelay;

        public ValueChangeTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object value;
            // Values are parsed from ToString, so both stored bool or int values and their text
            // forms load. Missing or unparseable entries keep false and 0.
            if (data.TryGetValue("IsHoldDelay", out value) && bool.TryParse(value.ToString(), out bool isHoldDelay))
            {
                this.IsHoldDelay = isHoldDelay;
            }

            if (data.TryGetValue("HoldDelayValue", out value) && int.TryParse(value.ToString(), out int holdDelayValue))
            {
                this.HoldDelayValue = holdDelayValue;
            }

            this.Type = TokenTypes.ValueChangeTrigger;
        }

        public int HoldDelayValue
        {
            get
            {
                return this.holdDelayValue;
            }

            set
            {
                this.SetProperty(ref this.holdDelayValue, value);
            }
        }

        public bool IsHoldDelay
        {
            get
            {
                return this.isHoldDelay;
            }

            set
            {
                this.SetProperty(ref this.isHoldDelay, value);
            }
        }

        public static ValueChangeTriggerToken CreateDefault(TokenNode parentNode)
        {
            var data = new Dictionary<string, object>();

            return new ValueChangeTriggerToken(parentNode, data);
        }

        protected override IToken CloneInternal()
        {
            return new ValueChangeTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("IsHoldDelay", this.IsHoldDelay);
            dictionary.Add("HoldDelayValue", this.HoldDelayValue);

            // Only the first child of the parent node counts as the target; with no children, no
            // "Target" entry is written.
            var childNode = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (childNode?.Token != null)
            {
                // The clone dictionary is used when the child token derives from AbstractToken,
                // with needValidationID passed through; otherwise the child's save dictionary is
                // used.
                dictionary.Add("Target", (childNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? childNode.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<Interface.Models.Validations.ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The object-property check on the first child runs only when ValidateChildConnected
            // returns true.
            if (this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                TOAHelper.ValidateObjectProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors);
            }

            // The delay is checked against 0 to 30 under the key "DelayTime" only when the flag is
            // on. For example, 45 is checked with IsHoldDelay true, but passes this step unchecked
            // when it is false.
            if (this.IsHoldDelay)
            {
                this.ValidateIntRange(this.HoldDelayValue, 0, 30, "DelayTime", ref errors);
            }
        }
    }
}
