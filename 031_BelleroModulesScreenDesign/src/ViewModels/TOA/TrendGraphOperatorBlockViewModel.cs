/*
 * Backs a trend-graph action block on a screen object. The chosen operation decides which of the
 * data-point and frequency fields the view shows, and every edited value is stored on the token.
 * The visibility flags are derived from SelectedOperation. They are raised both when the view sets
 * it and when the token reports the change itself, so edits from either side keep the fields in
 * step.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class TrendGraphOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {
        public TrendGraphOperatorBlockViewModel(AbstractToken token) : base(token)
        {
            // Empty
        }

        public int DataPoint
        {
            get { return Model.DataPoint; }
            set { Model.DataPoint = value; }
        }

        public bool DataPointVisibility
        {
            get
            {
                // True only for the new and past data-point operations.
                return SelectedOperation == TrendGraphOperations.NewDataPoint || SelectedOperation == TrendGraphOperations.PastDataPoint;
            }
        }

        public int Frequency
        {
            get { return Model.Frequency; }
            set { Model.Frequency = value; }
        }

        /// <summary>
        /// The frequency field applies only to the new and past time steps.
        /// </summary>
        public bool FrequencyVisibility
        {
            get
            {
                return SelectedOperation == TrendGraphOperations.NewTime ||
                       SelectedOperation == TrendGraphOperations.PastTime;
            }
        }

        public IEnumerable Operations
        {
            // Unlike Units, this list comes from the shared OperationItemsLists rather than from
            // Enum.GetValues.
            get { return OperationItemsLists.TrendGraphOperationsList; }
        }

        public TrendGraphOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set
            {
                Model.SelectedOperation = value;
                // Both visibility flags depend on the operation, so they are re-raised after the
                // token is updated.
                OnPropertyChanged(() => this.DataPointVisibility);
                OnPropertyChanged(() => this.FrequencyVisibility);
            }
        }

        public FrequencyUnits SelectedUnit
        {
            get { return Model.SelectedUnit; }
            set { Model.SelectedUnit = value; }
        }

        public IEnumerable Units
        {
            get { return Enum.GetValues(typeof (FrequencyUnits)); }
        }

        private TrendGraphOperatorToken Model
        {
            get { return GetModel<TrendGraphOperatorToken>(); }
        }

        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // A token-side operation change refreshes both visibility flags and returns. The
            // string names must match the visibility property names above, or the view will not
            // update.
            if (e.PropertyName == nameof(this.SelectedOperation))
            {
                this.OnPropertyChanged("DataPointVisibility");
                this.OnPropertyChanged("FrequencyVisibility");
                return;
            }

            // A new selected object refreshes the object list offered by the base class.
            if (e.PropertyName == nameof(this.SelectedObjectName))
            {
                OnPropertyChanged(() => this.ObjectNames);
            }
        }
    }
}
