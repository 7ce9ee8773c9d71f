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
    /// Schedule Yearly TriggerToken class model.
    /// </summary>
    public class ScheduleYearlyTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private int hour;

        private int minutes;
        private string selectedDates;
        private string selectedMonths;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleYearlyTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScheduleYearlyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object valueObj;
            int timeValue;
            // Months and dates are both kept as opaque strings and only checked for emptiness.
            if (data.TryGetValue("Months", out valueObj) == true)
            {
                // A non-string value is dropped, leaving SelectedMonths null.
                string months = valueObj as string;
                if (months != null)
                {
                    this.SelectedMonths = months;
                }
            }

            // The same valueObj variable is reused; each TryGetValue overwrites it, so earlier
            // results do not leak.
            if (data.TryGetValue("Dates", out valueObj) == true)
            {
                string dates = valueObj as string;
                if (dates != null)
                {
                    this.SelectedDates = dates;
                }
            }

            // A null or unparsable hour is skipped and Hour keeps its default of 0.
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

            this.Type = TokenTypes.ScheduleYearlyTrigger;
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
        /// Gets or sets the selected months.
        /// </summary>
        /// <value>
        /// The selected months.
        /// </value>
        public string SelectedMonths
        {
            get { return this.selectedMonths; }
            set { this.SetProperty(ref this.selectedMonths, value, "SelectedMonths"); }
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScheduleYearlyTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScheduleYearlyTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning round-trips through the save dictionary, so all four settings must be
            // written there to be copied.
            return new ScheduleYearlyTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Null selections are stored as null under their keys.
            dictionary.Add("Months", this.SelectedMonths);
            dictionary.Add("Dates", this.SelectedDates);
            dictionary.Add("Hour", this.Hour);
            dictionary.Add("Minutes", this.Minutes);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // Months and dates are checked separately, so a token with neither selection gets two
            // warnings.
            if (string.IsNullOrEmpty(this.SelectedMonths) == true)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEMONTH"));
            }

            // This reads the field directly while the months check uses the property; both see the
            // same value.
            if (string.IsNullOrEmpty(this.selectedDates) == true)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEDATE"));
            }

            // Time checks still run when the selection warnings fire.
            this.ValidateIntRange(this.Hour, 0, 23, "Hour", ref errors);
            this.ValidateIntRange(this.Minutes, 0, 59, "Minutes", ref errors);
        }
    }
}
