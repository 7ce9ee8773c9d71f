/*
 * Backs the alarm-occurrence trigger block, adding a condition list, a selected condition and a
 * severity value to the alarm group selection it inherits. These properties read and write the
 * AlarmOccurrenceTriggerToken obtained from the base class. The condition selector is hidden while
 * the chosen object is the system error group.
 */
using System.Collections;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class AlarmOccurrenceTriggerBlockViewModel : AlarmGroupSelectTriggerBlockViewModel
    {
        #region Constructors
        public AlarmOccurrenceTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        public IEnumerable Conditions => OperationItemsLists.AlarmOccurrenceConditions;

        /// <summary>
        /// The comparison with StringConstants.SystemErrorGroup ignores case. Any other name,
        /// including null, leaves the condition visible.
        /// </summary>
        public bool ConditionVisibility => !string.Equals(SelectedObjectName, StringConstants.SystemErrorGroup, System.StringComparison.OrdinalIgnoreCase);

        public string SelectedCondition
        {
            get { return Model.SelectedCondition; }
            set { Model.SelectedCondition = value; }
        }

        public override string SelectedObjectName
        {
            get { return base.SelectedObjectName; }
            set
            {
                base.SelectedObjectName = value;
                // Re-announced after the base setter, so the view shows or hides the condition as
                // soon as the group changes.
                OnPropertyChanged(() => ConditionVisibility);
            }
        }

        public int SeverityValue
        {
            get { return Model.SeverityValue; }
            set
            {
                // An equal severity returns early, so the token is not written again.
                if (Model.SeverityValue == value)
                {
                    return;
                }

                Model.SeverityValue = value;
            }
        }
        #endregion

        #region Private Properties

        private AlarmOccurrenceTriggerToken Model => GetModel<AlarmOccurrenceTriggerToken>();

        #endregion
    }
}
