/*
 * Models an alarm status-change trigger holding an alarm category (HiHi, Hi, Lo or LoLo) and a
 * condition text. Both are read from string keys in a dictionary and written back under the same
 * keys. Saving also embeds the dictionary of the token in the parent node's first child as
 * "Target", and validation checks that same child is connected. Cloning rebuilds the token from
 * its clone dictionary.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.SharedInterfaces.Interfaces;

    public class AlarmStatusChangeTriggerToken : AbstractTriggerToken
    {
        private AlarmType selectedCategory;
        private string selectedCondition;

        public AlarmStatusChangeTriggerToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // The initial value only satisfies the out parameter and is always overwritten by
            // TryGetValue.
            object value = string.Empty;

            if (data.TryGetValue("AlarmCategory", out value))
            {
                // A value that is not a string, or text not listed here, leaves the category at
                // the enum default.
                switch (value as string)
                {
                    case "HiHi":
                        this.SelectedCategory = AlarmType.HiHi;
                        break;

                    case "Hi":
                        this.SelectedCategory = AlarmType.Hi;
                        break;

                    case "Lo":
                        this.SelectedCategory = AlarmType.Lo;
                        break;

                    case "LoLo":
                        this.SelectedCategory = AlarmType.LoLo;
                        break;
                }
            }

            if (data.TryGetValue("Condition", out value))
            {
                if (value != null)
                {
                    this.SelectedCondition = value.ToString();
                }
            }

            // The type tag is set last, after the category and condition have been read.
            this.Type = TokenTypes.AlarmStatusChangeTrigger;
        }

        public AlarmType SelectedCategory
        {
            get { return this.selectedCategory; }
            set { this.SetProperty(ref this.selectedCategory, value); }
        }

        public string SelectedCondition
        {
            get { return this.selectedCondition; }
            set { this.SetProperty(ref this.selectedCondition, value); }
        }

        public static AlarmStatusChangeTriggerToken CreateDefault(TokenNode parentNode)
        {
            var data = new Dictionary<string, object>();
            // The empty dictionary sets nothing in the constructor, so the object initializer
            // supplies the first status condition and HiHi.
            var token = new AlarmStatusChangeTriggerToken(parentNode, data)
            {
                SelectedCondition = DomainLayer.Helpers.OperationItemsLists.AlarmStatusConditions.First(),
                SelectedCategory = AlarmType.HiHi
            };

            return token;
        }

        protected override IToken CloneInternal()
        {
            return new AlarmStatusChangeTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Condition", this.SelectedCondition);

            // HiHi is the fallback, so HiHi and any unlisted category are both saved as "HiHi".
            var category = "HiHi";
            switch (this.SelectedCategory)
            {
                case AlarmType.Hi:
                    category = "Hi";
                    break;
                case AlarmType.Lo:
                    category = "Lo";
                    break;
                case AlarmType.LoLo:
                    category = "LoLo";
                    break;
                default:
                    break;
            }

            dictionary.Add("AlarmCategory", category);
            // The first child of the parent node is the target; with no children, no "Target"
            // entry is written.
            var target = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;

            if (target != null && target.Token != null)
            {
                // For an AbstractToken, its clone dictionary (honouring needValidationID) is used;
                // otherwise the token's save dictionary is used.
                dictionary.Add("Target", (target.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? target.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // The child check looks at the same first child that the save step embeds as "Target".
            this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors);
        }
    }
}
