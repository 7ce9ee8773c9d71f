using System.ComponentModel;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Condition Trigger Block ViewModel. Used when selecting the Condition Trigger block from the toolkit.
    /// </summary>
    public class ConditionTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Gets or sets Dead Band Value.
        /// </summary>
        public int DeadBandValue
        {
            get
            {
                return this.Model.DeadBandValue;
            }

            set
            {
                this.Model.DeadBandValue = value;
            }
        }

        /// <summary>
        /// Gets or sets Hold Delay Value.
        /// </summary>
        public int HoldDelayValue
        {
            get
            {
                return this.Model.HoldDelayValue;
            }

            set
            {
                this.Model.HoldDelayValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsDeadBand
        /// </summary>
        public bool IsDeadBand
        {
            get
            {
                return this.Model.IsDeadBand;
            }

            set
            {
                this.Model.IsDeadBand = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsHoldDelay
        /// </summary>
        public bool IsHoldDelay
        {
            get
            {
                return this.Model.IsHoldDelay;
            }

            set
            {
                this.Model.IsHoldDelay = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether LeftOperatorEnabled
        /// </summary>
        public bool LeftOperatorEnabled
        {
            get
            {
                // Assumes the right operator list includes "=="; choosing it turns off the left
                // operator.
                return this.RightSelectedOperatorType != "==";
            }
        }

        /// <summary>
        /// Gets LeftOperatorTypes.
        /// </summary>
        public System.Collections.IEnumerable LeftOperatorTypes
        {
            get
            {
                return OperationItemsLists.ConditionTriggerLeft;
            }
        }

        /// <summary>
        /// Gets or sets LeftSelectedOperatorType.
        /// </summary>
        public string LeftSelectedOperatorType
        {
            get
            {
                return this.Model.LeftSelectedOperatorType;
            }

            set
            {
                this.Model.LeftSelectedOperatorType = value;
            }
        }

        /// <summary>
        /// Gets RightOperatorTypes.
        /// </summary>
        public System.Collections.IEnumerable RightOperatorTypes
        {
            get
            {
                return OperationItemsLists.ConditionTriggerRight;
            }
        }

        /// <summary>
        /// Gets or sets the RightSelectedOperatorType.
        /// </summary>
        public string RightSelectedOperatorType
        {
            get
            {
                return this.Model.RightSelectedOperatorType;
            }

            set
            {
                this.Model.RightSelectedOperatorType = value;
                // Set through this view model, so LeftOperatorEnabled is raised here; a change
                // made on the token directly is handled in OnTokenPropertyChangedInternal.
                OnPropertyChanged("LeftOperatorEnabled");
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        private ConditionTriggerToken Model
        {
            get
            {
                return this.GetModel<ConditionTriggerToken>();
            }
        }

        /// <summary>
        /// Constructor for the Condition Trigger ViewModel.
        /// </summary>
        /// <param name="token">The token for the block.</param>
        public ConditionTriggerBlockViewModel(AbstractToken token)
            : base(token)
        {
        }

        /// <summary>
        /// Method that will be called when the token is changed internally.
        /// </summary>
        /// <param name="sender">Sending object.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // Covers changes to the token that do not come through this setter, such as undo and
            // redo.
            if (e.PropertyName == "RightSelectedOperatorType")
            {
                OnPropertyChanged("LeftOperatorEnabled");
            }
        }
    }
}
