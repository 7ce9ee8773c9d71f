using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Schedule Hourly TriggerToken class model.
    /// </summary>
    public class ScheduleHourlyTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private int minutes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleHourlyTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScheduleHourlyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object value;
            int minutes;
            // Unlike the other schedule tokens, a stored null value makes value.ToString() throw
            // here instead of being skipped.
            if (data.TryGetValue("Minutes", out value) && int.TryParse(value.ToString(), out minutes))
            {
                // When the key is absent or not an integer, Minutes keeps its default of 0.
                this.Minutes = minutes;
            }

            // Type is set after the base constructor, so the base cannot rely on it during its own
            // initialisation.
            this.Type = TokenTypes.ScheduleHourlyTrigger;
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
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScheduleHourlyTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScheduleHourlyTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt from the save dictionary, so only Minutes and what the base
            // saves survive cloning.
            return new ScheduleHourlyTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// Gets the save information.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="needValidationID">The need validation identifier.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // The key "Minutes" must match the one read in the constructor for load and clone to
            // round-trip.
            dictionary.Add("Minutes", this.Minutes);
        }

        /// <summary>
        /// Validates the internal.
        /// </summary>
        /// <param name="errors">The errors.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Inclusive range: 0 to 59 passes, 60 is reported.
            this.ValidateIntRange(this.Minutes, 0, 59, "Minutes", ref errors);
        }
    }
}
