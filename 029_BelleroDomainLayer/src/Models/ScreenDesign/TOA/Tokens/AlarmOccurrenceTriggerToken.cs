/*
 * Models an alarm-occurrence trigger whose group, condition text and severity (1 to 30) are loaded
 * from a dictionary and saved back to one, along with a comment text and two comment flags.
 * Setting the group name resets condition and severity to defaults unless the group is the system
 * error group. The loading constructor therefore saves the loaded values before applying a bound
 * name and then restores them. For the system error group, save leaves out condition and severity
 * and validation skips the severity range.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.SharedInterfaces.Interfaces;

    public sealed class AlarmOccurrenceTriggerToken : AlarmGroupSelectTriggerToken
    {
        private string selectedCondition;
        /// <summary>
        /// Starts at 1, the lowest value ValidateInternal accepts.
        /// </summary>
        private int severityValue = 1;

        public AlarmOccurrenceTriggerToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
        {
            this.IsBindingSupport = true;
            this.IsSupportAllGroups = true;
            this.IsSupportSystemErrorGroup = true;

            // A null stored condition leaves the field null.
            if (data.TryGetValue("Condition", out object condition))
            {
                if (condition != null)
                {
                    this.SelectedCondition = condition.ToString();
                }
            }

            if (data.TryGetValue("Severity", out object severity))
            {
                // Parsing the value's text accepts both a boxed number and a string; for example,
                // "12" gives 12, and text that is not a number keeps 1.
                if (int.TryParse(severity.ToString(), out int value))
                {
                    this.SeverityValue = value;
                }
            }

            this.Type = TokenTypes.AlarmOccurrenceTrigger;

            var operandValue = GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(operandValue))
            {
                var loadedCondition = this.SelectedCondition;
                var loadedSeverity = this.SeverityValue;
                this.SelectedObjectName = operandValue;
                // A null loaded condition is not restored, so the default that the setter just
                // picked stays.
                if (loadedCondition != null)
                {
                    this.SelectedCondition = loadedCondition;
                }

                this.SeverityValue = loadedSeverity;
            }

            // These comment fields are read after the binding step, so the setter's reset does not
            // touch them.
            this.IsCommentAdded = GetData<bool>("IsCommentAdded", data);
            this.IsCommentOpen = GetData<bool>("IsCommentOpen", data);
            this.Text = GetData<string>("Text", data);
        }

        public string SelectedCondition
        {
            get { return this.selectedCondition; }
            set { this.SetProperty(ref this.selectedCondition, value); }
        }

        public override string SelectedObjectName
        {
            get
            {
                return base.SelectedObjectName;
            }

            set
            {
                // Setting any group other than the system error group resets condition and
                // severity to their defaults; the loading constructor puts the loaded values back
                // after it sets the name from the binding.
                base.SelectedObjectName = value;

                // The comparison ignores case under the current culture, so a differently cased
                // system error group name also keeps its condition and severity.
                if (!string.Equals(
                       this.SelectedObjectName,
                       StringConstants.SystemErrorGroup,
                       System.StringComparison.CurrentCultureIgnoreCase))
                {
                    this.SelectedCondition = OperationItemsLists.AlarmOccurrenceConditions.First();
                    this.SeverityValue = 1;
                }

            }
        }

        public int SeverityValue
        {
            get
            {
                return this.severityValue;
            }

            set
            {
                this.SetProperty(ref this.severityValue, value);
            }

        }

        public static AlarmOccurrenceTriggerToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var data = new Dictionary<string, object>();
            var token = new AlarmOccurrenceTriggerToken(service, parentNode, data, rootObject);
            // Setting the name first may reset condition and severity, but not for the system
            // error group, so the next two lines set the defaults in every case.
            token.SelectedObjectName = token.Objects?.FirstOrDefault()?.Name;
            token.SelectedCondition = OperationItemsLists.AlarmOccurrenceConditions.First();
            token.SeverityValue = 1;
            return token;
        }

        protected override IToken CloneInternal()
        {
            this.UnsubscribeEvents();
            // The copy is rebuilt through the loading constructor, so only values present in the
            // clone dictionary survive.
            return new AlarmOccurrenceTriggerToken(this.Service, this.ParentNode, this.GetCloneDictionary(false), this.rootObject);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // This check ignores case ordinally, unlike the setter's current-culture check; for
            // the system error group, reloading leaves condition null and severity 1.
            if (!string.Equals(
                    this.SelectedObjectName,
                    StringConstants.SystemErrorGroup,
                    System.StringComparison.OrdinalIgnoreCase))
            {
                dictionary.Add("Condition", this.SelectedCondition);
                dictionary.Add("Severity", this.SeverityValue);
            }

            dictionary.Add("Text", this.Text);
            dictionary.Add("IsCommentAdded", this.IsCommentAdded);
            dictionary.Add("IsCommentOpen", this.IsCommentOpen);
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The match against "When Occur" is exact and case-sensitive; otherwise severity must
            // fall between 1 and 30, so 0 or 31 adds an error and 30 passes.
            if (this.SelectedCondition != "When Occur" && 
                !string.Equals(
                   this.SelectedObjectName,
                   StringConstants.SystemErrorGroup,
                   System.StringComparison.CurrentCultureIgnoreCase))
            {
                ValidateIntRange(this.SeverityValue, 1, 30, "Severity", ref errors);
            }
        }
    }
}
