/*
 * Edits a PeriodicTriggerToken's interval and unit. The unit is held as an int on the token, and
 * SelectedDisplayUnit turns it into display text by looking it up in
 * OperationItemsLists.PeriodicUnits. Setting SelectedUnit notifies SelectedDisplayUnit so the text
 * follows the number.
 */
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm; 

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// Periodic ViewModel    
    /// </summary>
    public class PeriodicTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PeriodicTriggerBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// Interval
        /// </summary>
        public int Interval
        {
            get { return Model.Interval; }
            set { Model.Interval = value; }
        }

        /// <summary>
        /// Selected display unit
        /// </summary>
        public string SelectedDisplayUnit
        {
            get
            {
                // Returns the Key of the first PeriodicUnits entry whose Value equals
                // SelectedUnit; if several entries share that value, the earliest one wins.
                return OperationItemsLists.PeriodicUnits.FirstOrDefault(x => x.Value == SelectedUnit).Key;
            }
        }

        /// <summary>
        /// Selected unit
        /// </summary>
        public int SelectedUnit
        {
            get { return Model.SelectedUnit; }
            set
            {
                Model.SelectedUnit = value;
                // Raised after the model write, because SelectedDisplayUnit reads the new unit
                // back from Model.
                OnPropertyChanged(() => SelectedDisplayUnit);
            }
        }        

        /// <summary>
        /// Model
        /// </summary>
        private PeriodicTriggerToken Model
        {
            get { return this.GetModel<PeriodicTriggerToken>(); }
        }
    }
}
