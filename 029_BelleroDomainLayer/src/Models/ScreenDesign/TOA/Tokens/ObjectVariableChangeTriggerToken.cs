/*
 * Trigger token that stores a target name and a property name as plain strings. The constructor
 * reads "Target" and "Property" from the data, and CreateDefault supplies empty values for both.
 * CloneInternal goes back through the constructor with the base clone dictionary.
 * GetSaveDictionaryInternal writes the pair under the event string "ObjectVariableChange".
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ObjectVariableChangeTriggerToken : AbstractTriggerToken
    {
        private string property;

        private string target;

        public ObjectVariableChangeTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Missing keys fall back to empty strings, so a token built from data starts with both
            // values set.
            this.Target = data.GetString("Target", string.Empty);
            this.Property = data.GetString("Property", string.Empty);
            this.Type = TokenTypes.ObjectVariableChangeTrigger;
        }

        public override string Name => "ObjectValueChange";

        public string Property
        {
            get => this.property;
            // The public setters accept null, and the save step turns null into an empty string.
            set => this.SetProperty(ref this.property, value, "Property", false);
        }

        public string Target
        {
            get => this.target;
            set => this.SetProperty(ref this.target, value, "Target", false);
        }

        public new static ObjectVariableChangeTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Event", "ObjectVariableChange");
            dictionary.Add("Target", string.Empty);
            dictionary.Add("Property", string.Empty);
            return new ObjectVariableChangeTriggerToken(parentNode, dictionary);
        }

        protected override IToken CloneInternal()
        {
            // Target and Property reach the copy only through the dictionary from
            // GetCloneDictionary.
            return new ObjectVariableChangeTriggerToken(base.ParentNode, base.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Event", "ObjectVariableChange");
            // A null value is saved as an empty string, so both keys are always written after the
            // base entries.
            dictionary.Add("Target", this.Target ?? string.Empty);
            dictionary.Add("Property", this.Property ?? string.Empty);
        }
    }
}
