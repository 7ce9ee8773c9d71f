using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Schedule Monthly TriggerToken class model.
    /// </summary>
    public class ScheduleMonthlyTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private int hour;

        private int minutes;
        private string selectedDates;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleMonthlyTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScheduleMonthlyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object valueObj;
            int timeValue;
            // The dates value is kept as an opaque string; this class never parses or splits it.
            if (data.TryGetValue("Dates", out valueObj) == true)
            {
                // A non-string value is ignored, leaving SelectedDates null.
                string dates = valueObj as string;
                if (dates != null)
                {
                    this.SelectedDates = dates;
                }
            }

            // A null or non-integer value leaves Hour at 0 rather than failing the load.
            if (data.TryGetValue("Hour", out valueObj) == true && valueObj != null
                && int.TryParse(valueObj.ToString(), out timeValue))
            {
                this.Hour = timeValue;
            }

            if (data.TryGetValue("Minutes", out valueObj) == true && valueObj != null
                && int.TryParse(valueObj.ToString(), out timeValue))
            {
                this.Minutes = timeValue;
            }

            this.Type = TokenTypes.ScheduleMonthlyTrigger;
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
        /// Gets or sets the selected dates.
        /// </summary>
        /// <value>
        /// The selected dates.
        /// </value>
        public string SelectedDates
        {
            get { return this.selectedDates; }
            set { this.SetProperty(ref this.selectedDates, value, "SelectedDates"); }
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScheduleMonthlyTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScheduleMonthlyTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning round-trips through the save dictionary, so a null SelectedDates stays null
            // in the copy.
            return new ScheduleMonthlyTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // SelectedDates may be null here, and null is stored under "Dates" as is.
            dictionary.Add("Dates", this.SelectedDates);
            dictionary.Add("Hour", this.Hour);
            dictionary.Add("Minutes", this.Minutes);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // An empty or null date selection only produces a warning, so the design can still be
            // built.
            if (string.IsNullOrEmpty(this.SelectedDates) == true)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEDATE"));
            }

            // Hour and Minutes are checked even when no date is chosen, so several messages can
            // come back at once.
            this.ValidateIntRange(this.Hour, 0, 23, "Hour", ref errors);
            this.ValidateIntRange(this.Minutes, 0, 59, "Minutes", ref errors);
        }
    }
}
