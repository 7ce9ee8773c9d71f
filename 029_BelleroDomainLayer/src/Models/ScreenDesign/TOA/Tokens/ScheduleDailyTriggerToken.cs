using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Schedule Daily TriggerToken class model.
    /// </summary>
    public class ScheduleDailyTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private int hour;

        private int minutes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleDailyTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScheduleDailyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Missing or unparsable values fall back to 0, so a fresh token starts at 00:00; the
            // range check in ValidateInternal is the only guard against values such as 25 or -1.
            this.Hour = this.GetTime(data, "Hour");
            this.Minutes = this.GetTime(data, "Minutes");
            this.Type = TokenTypes.ScheduleDailyTrigger;
        }

        /// <summary>
        /// Gets or sets the hour.
        /// </summary>
        /// <value>
        /// The hour.
        /// </value>
        public int Hour
        {
            get { return this.hour; }
            set { this.SetProperty(ref this.hour, value, "Hour"); }
        }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>
        /// The minutes.
        /// </value>
        public int Minutes
        {
            get { return this.minutes; }
            set { this.SetProperty(ref this.minutes, value, "Minutes"); }
        }

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="key">The key.</param>
        /// <returns>integer value.</returns>
        private int GetTime(IDictionary<string, object> data, string key)
        {
            // Reads one integer setting from the loaded data and never throws on bad input.
            object value;
            int time;
            // A missing key yields 0 rather than leaving the field untouched, which matches the
            // field default anyway.
            if (data.TryGetValue(key, out value) == false)
            {
                return 0;
            }

            // Null is passed to int.TryParse as null so it fails and returns 0 instead of
            // throwing; a stored "7" or a boxed int 7 both yield 7.
            if (int.TryParse(value == null ? null : value.ToString(), out time) == false)
            {
                return 0;
            }

            return time;
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScheduleDailyTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScheduleDailyTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning goes through the save dictionary, so any property not written by
            // GetSaveDictionaryInternal is lost on copy.
            return new ScheduleDailyTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// Keys written here must match the keys read in the constructor, or load and clone drop
        /// the values.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Dictionary.Add throws if the base already wrote a key of the same name.
            dictionary.Add("Hour", this.Hour);
            dictionary.Add("Minutes", this.Minutes);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Bounds are inclusive: 0 and 23 pass, 24 is reported under the name "Hour".
            this.ValidateIntRange(this.Hour, 0, 23, "Hour", ref errors);
            this.ValidateIntRange(this.Minutes, 0, 59, "Minutes", ref errors);
        }
    }
}
