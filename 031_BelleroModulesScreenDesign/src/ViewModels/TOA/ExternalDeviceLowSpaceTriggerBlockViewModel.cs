using System;
using System.Collections;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// ExternalDeviceLowSpace ViewModel    
    /// </summary>
    public class ExternalDeviceLowSpaceTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalDeviceLowSpaceTriggerBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// External devices
        /// </summary>
        public Storages SelectedStorage
        {
            // This setter does not check the value against the filtered Storages list, so any enum
            // value can still be stored.
            get { return Model.SelectedStorage; }
            set { Model.SelectedStorage = value; }
        }
        /// <summary>
        /// free space
        /// </summary>
        public int Space
        {
            // Passed to the token as given; no range check is made here, so zero or a negative
            // number is kept.
            get { return Model.Space; }
            set { Model.Space = value; }
        }
        /// <summary>
        /// storages which can be observed
        /// </summary>
        public IEnumerable Storages
        {
            // Every storage, in enum order.
            get { return Enum.GetValues(typeof(Storages)).Cast<Storages>();}
        }
               
        /// <summary>
        /// Model
        /// </summary>
        private ExternalDeviceLowSpaceTriggerToken Model
        {
            get { return this.GetModel<ExternalDeviceLowSpaceTriggerToken>(); }
        }      
    }
}
