/*
 * Exposes an InactivityTriggerToken's Time as a bindable int, with reads and writes passed
 * straight to the token.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// Inactivity ViewModel    
    /// </summary>
    public class InactivityTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InactivityTriggerBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// activate observation interval
        /// </summary>
        public int Time
        {
            get { return Model.Time; }
            // Any int, including zero or a negative number, is stored unchanged; no range check or
            // notification happens here.
            set { Model.Time = value; }
        }

        /// <summary>
        /// Model
        /// </summary>        
        private InactivityTriggerToken Model
        {
            // Re-fetched through GetModel on every use.
            get { return this.GetModel<InactivityTriggerToken>(); }
        }
    }
}
