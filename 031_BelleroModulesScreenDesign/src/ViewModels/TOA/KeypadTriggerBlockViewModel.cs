using System;
using System.Collections;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// Keypad trigger view    
    /// </summary>
    public class KeypadTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KeypadTriggerBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// get condition list for button
        /// </summary>
        public IEnumerable Conditions
        {
            get { return Enum.GetValues(typeof(KeypadTypes)); }
        }

        /// <summary>
        /// Selected keypad type
        /// </summary>
        public KeypadTypes SelectedCondition
        {
            get { return Model.SelectedCondition; }
            set { Model.SelectedCondition = value; }
        } 

        /// <summary>
        /// Model
        /// </summary> 
        private KeypadTriggerToken Model
        {
            get { return this.GetModel<KeypadTriggerToken>(); }
        }
    }
}
