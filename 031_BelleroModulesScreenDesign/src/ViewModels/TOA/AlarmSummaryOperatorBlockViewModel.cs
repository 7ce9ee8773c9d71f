using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class AlarmSummaryOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {
        #region Constructors
        public AlarmSummaryOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        public IEnumerable<AlarmConditionTypes> Conditions => AlarmSummaryOperatorToken.Conditions;

        /// <summary>
        /// Gets whether the selected condition is set hide flag.
        /// </summary>
        public bool IsSetHideFlagSelected
        {
            // True only for SetHideFlag; the view uses it to show the hide flag type choice.
            get { return SelectedCondition == AlarmConditionTypes.SetHideFlag; }
        }

        /// <summary>
        ///    Gets or sets the selected condition.
        /// </summary>
        public AlarmConditionTypes SelectedCondition
        {
            get { return Model.SelectedCondition; }
            set { Model.SelectedCondition = value; }
        }

        /// <summary>
        ///    Gets or sets the selected hide flag type.
        /// </summary>
        public AlarmSetHideFlagType SelectedSetHideFlagType
        {
            get { return Model.SelectedSetHideFlagType; }
            set { Model.SelectedSetHideFlagType = value; }
        }

        public IEnumerable<AlarmSetHideFlagType> SetHideFlags => AlarmSummaryOperatorToken.SetHideFlags;

        private AlarmSummaryOperatorToken Model => GetModel<AlarmSummaryOperatorToken>();

        /// <summary>
        ///     The this method is override to provide more property for AlarmSummaryOperator's SelectedCondition which not exist in Interface IBuildToken.
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // The token raises these names; this view model maps them onto its derived properties
            // so the hide flag option and object list follow model changes made from any source.
            if (e.PropertyName == nameof(SelectedCondition))
            {
                OnPropertyChanged(nameof(IsSetHideFlagSelected));
            }
            else if(e.PropertyName == nameof(SelectedObjectName))
            {
                OnPropertyChanged(() => ObjectNames);
            }
        }

        #endregion
    }
}
