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
    /// Schedule Weekly TriggerToken class model.
    /// </summary>
    public class ScheduleWeeklyTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private int hour;

        private int minutes;
        private string selectedWeeks;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleWeeklyTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScheduleWeeklyTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object valueObj;
            int timeValue;
            // The weeks selection is kept as an opaque string; this class never parses it.
            if (data.TryGetValue("Weeks", out valueObj) == true)
            {
                // Any non-string value is ignored and SelectedWeeks stays null.
                string weeks = valueObj as string;
                if (weeks != null)
                {
                    this.SelectedWeeks = weeks;
                }
            }

            // A null or unparsable hour is skipped and Hour stays 0.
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

            this.Type = TokenTypes.ScheduleWeeklyTrigger;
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
        /// Gets or sets the selected weeks.
        /// </summary>
        /// <value>
        /// The selected weeks.
        /// </value>
        public string SelectedWeeks
        {
            get { return this.selectedWeeks; }
            set { this.SetProperty(ref this.selectedWeeks, value, "SelectedWeeks"); }
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScheduleWeeklyTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScheduleWeeklyTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt from the save dictionary, so fields must be saved to survive
            // cloning.
            return new ScheduleWeeklyTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // A null SelectedWeeks is saved as null under "Weeks".
            dictionary.Add("Weeks", this.SelectedWeeks);
            dictionary.Add("Hour", this.Hour);
            dictionary.Add("Minutes", this.Minutes);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // No weekday chosen gives a warning, reusing the same message key as the date-based
            // tokens.
            if (string.IsNullOrEmpty(this.SelectedWeeks) == true)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEDATE"));
            }

            // Inclusive bounds: Hour 0 to 23, Minutes 0 to 59.
            this.ValidateIntRange(this.Hour, 0, 23, "Hour", ref errors);
            this.ValidateIntRange(this.Minutes, 0, 59, "Minutes", ref errors);
        }
    }
}
