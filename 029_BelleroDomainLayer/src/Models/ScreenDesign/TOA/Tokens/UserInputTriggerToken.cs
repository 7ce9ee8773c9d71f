/*
 * Trigger token for user input whose only handled condition is Enter. The constructor looks at the
 * "Condition" entry of the data. CreateDefault and the save step work with "Event" = "UserInput"
 * and "EventType" = "Enter". Cloning passes the base clone dictionary back through the
 * constructor.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class UserInputTriggerToken : AbstractTriggerToken
    {
        private UserInputTypes selectedCondition;

        public UserInputTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object conditionValue = string.Empty;
            // Only the presence of the "Condition" key matters. Any value, including null or a
            // non-string, selects Enter. Without the key, SelectedCondition keeps its enum
            // default.
            if (data.TryGetValue("Condition", out conditionValue))
            {
                string condition = conditionValue as string;
                this.SelectedCondition = UserInputTypes.Enter;
                if (condition != null && condition == "Enter")
                {
                    this.SelectedCondition = UserInputTypes.Enter;
                }
            }

            this.Type = TokenTypes.UserInputTrigger;
        }

        /// <summary>
        /// Every value of UserInputTypes as a non-generic sequence.
        /// </summary>
        public System.Collections.IEnumerable Conditions => typeof(UserInputTypes).GetEnumValues();

        public override string Name => "UserInput";

        public UserInputTypes SelectedCondition
        {
            get => this.selectedCondition;
            set => this.SetProperty(ref this.selectedCondition, value, "SelectedCondition", false);
        }

        public new static UserInputTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Event", "UserInput");
            // This data has no "Condition" key, so the default token's condition comes from the
            // field's enum default, not from this "EventType" entry.
            dictionary.Add("EventType", "Enter");
            return new UserInputTriggerToken(parentNode, dictionary);
        }

        protected override IToken CloneInternal()
        {
            return new UserInputTriggerToken(base.ParentNode, base.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // The saved EventType is "Enter" whatever SelectedCondition holds.
            string eventType = "Enter";
            UserInputTypes userInputTypes = this.SelectedCondition;
            if (userInputTypes == UserInputTypes.Enter)
            {
                eventType = "Enter";
            }

            // These entries are added after the base entries in the same dictionary.
            dictionary.Add("Event", "UserInput");
            dictionary.Add("EventType", eventType);
        }
    }
}
