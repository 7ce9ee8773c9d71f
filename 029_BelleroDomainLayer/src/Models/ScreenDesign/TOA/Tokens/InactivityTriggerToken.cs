namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;

    /// <summary>
    /// Used to handle inactivity triggers
    /// </summary>
    public class InactivityTriggerToken : AbstractTriggerToken
    {
        private int time;

        /// <summary>Initializes a new instance of the <see cref="InactivityTriggerToken" /> class.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public InactivityTriggerToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            object value = string.Empty;
            int timeInt;
            // A missing "Time", or one that is not a number, leaves Time at 0, and 0 fails
            // validation.
            if (data.TryGetValue("Time", out value) && int.TryParse(value.ToString(), out timeInt))
            {
                this.Time = timeInt;
            }

            this.Type = TokenTypes.InactivityTrigger;
        }

        /// <summary>
        /// Gets or sets the Time.
        /// </summary>
        /// <value>
        /// The Time.
        /// </value>
        public int Time
        {
            get { return this.time; }
            set { this.SetProperty(ref this.time, value, "Time"); }
        }

        /// <summary>Creates the default inactivity trigger token.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>Returns the token of type InactivityTriggerToken</returns>
        public static InactivityTriggerToken CreateDefault(TokenNode parentNode)
        {
            var data = new Dictionary<string, object>();
            return new InactivityTriggerToken(parentNode, data)
            {
                Time = 1
            };
        }

        /// <inheritdoc/>
        protected override IToken CloneInternal()
        {
            return new InactivityTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <inheritdoc/>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Time", this.Time);
        }

        /// <inheritdoc/>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Time must lie between 1 and 60, both ends included; "Value" is the field name used
            // in the error.
            this.ValidateIntRange(this.Time, 1, 60, "Value", ref errors);
        }
    }
}
