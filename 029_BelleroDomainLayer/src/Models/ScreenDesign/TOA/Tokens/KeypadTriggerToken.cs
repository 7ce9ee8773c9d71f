/*
 * Trigger token for keypad events that keeps one of two conditions, Show or Hidden, and converts
 * it to and from the "EventType" string of its data dictionary. The constructor parses the
 * dictionary, and CreateDefault builds a dictionary that selects Show. CloneInternal rebuilds a
 * copy by passing the base clone dictionary back through the constructor.
 * GetSaveDictionaryInternal writes the condition back as a string.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class KeypadTriggerToken : AbstractTriggerToken
    {
        public KeypadTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object eventType = string.Empty;
            // The condition is set only when "EventType" holds a string. Any string other than
            // exactly "Hidden" selects Show, because string.Equals is ordinal and case-sensitive,
            // so "hidden" becomes Show. A missing or non-string value leaves the field at its enum
            // default.
            if (data.TryGetValue("EventType", out eventType) && eventType is string)
            {
                this.SelectedCondition = KeypadTypes.Show;
                if (string.Equals((string)eventType, "Hidden"))
                {
                    this.SelectedCondition = KeypadTypes.Hidden;
                }
            }
            base.Type = TokenTypes.KeypadTrigger;
        }

        /// <summary>
        /// Yields every value of KeypadTypes as a non-generic sequence.
        /// </summary>
        public IEnumerable Conditions
        {
            get
            {
                return typeof(KeypadTypes).GetEnumValues();
            }
        }

        public override string Name
        {
            get
            {
                return "Keypad";
            }
        }

        public KeypadTypes SelectedCondition
        {
            get
            {
                return this.selectedCondition;
            }
            set
            {
                base.SetProperty(ref this.selectedCondition, value, "SelectedCondition", false);
            }
        }

        public new static KeypadTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Event", "Keypad");
            dictionary.Add("EventType", "Show");
            return new KeypadTriggerToken(parentNode, dictionary);
        }

        protected override IToken CloneInternal()
        {
            // The copy's condition comes from whatever "EventType" the dictionary from
            // GetCloneDictionary holds.
            return new KeypadTriggerToken(base.ParentNode, base.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Mirrors the constructor: Hidden is saved as "Hidden" and every other value as
            // "Show".
            string eventType = "Show";
            KeypadTypes keypadTypes = this.SelectedCondition;
            if (keypadTypes == KeypadTypes.Hidden)
            {
                eventType = "Hidden";
            }
            dictionary.Add("Event", "Keypad");
            dictionary.Add("EventType", eventType);
        }

        private KeypadTypes selectedCondition;
    }
}
