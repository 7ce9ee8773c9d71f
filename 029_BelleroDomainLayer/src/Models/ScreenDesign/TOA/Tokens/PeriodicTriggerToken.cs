/*
 * Trigger token for a repeating period, held as an integer interval and an integer unit read from
 * "Period" and "Unit". CreateDefault builds a token with interval 1 and unit 1. Cloning rebuilds
 * the token from the clone dictionary, and saving writes both numbers back unchanged. Validation
 * adds a minimum-of-1 check on the interval to the base checks.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class PeriodicTriggerToken : AbstractTriggerToken
    {
        private int interval;

        /// <summary>
        /// Raw integer unit, taken from "Unit" and saved unchanged; nothing here maps it to a named
        /// unit.
        /// </summary>
        private int selectedUnit;

        public PeriodicTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Missing keys give 0, so a token loaded without "Period" fails the minimum check in
            // ValidateInternal until Interval is set to 1 or more.
            this.Interval = data.GetInt("Period", 0);
            this.SelectedUnit = data.GetInt("Unit", 0);
            this.Type = TokenTypes.PeriodicTrigger;
        }

        public int Interval
        {
            get => this.interval;
            set => this.SetProperty(ref this.interval, value, "Interval", false);
        }


        public int SelectedUnit
        {
            get => this.selectedUnit;
            set => this.SetProperty(ref this.selectedUnit, value, "SelectedUnit", false);
        }

        public new static PeriodicTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Event", "Periodic");
            dictionary.Add("Period", 1);
            dictionary.Add("Unit", 1);
            return new PeriodicTriggerToken(parentNode, dictionary);
        }

        protected override IToken CloneInternal()
        {
            return new PeriodicTriggerToken(base.ParentNode, base.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Event", "Periodic");
            // Saves the numbers under their dictionary keys, "Period" and "Unit", not under the
            // property names.
            dictionary.Add("Period", Interval);
            dictionary.Add("Unit", SelectedUnit);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Checks Interval against a minimum of 1 and reports any error under the key "Value".
            // Example: an interval of 0 or -5 adds an error to the shared list. SelectedUnit gets
            // no check here.
            this.ValidateIntMin(this.Interval, 1, "Value", ref errors);
        }
    }
}
