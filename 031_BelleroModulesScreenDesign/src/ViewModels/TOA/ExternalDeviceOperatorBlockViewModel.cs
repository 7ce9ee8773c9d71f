/*
 * Binds an ExternalDeviceOperatorToken to the editor. The operations come from the whole
 * ExternalDeviceOperations enum, while the storage choices are whatever the token's
 * ExternalStorages returns, and both selections pass straight through to the token.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// External device ViewModel    
    /// </summary>
    public class ExternalDeviceOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalDeviceOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// get Operations list 
        /// </summary>
        public IEnumerable Operations
        {
            // Every enum value is offered, ordered by unsigned magnitude, and a new array is built
            // on each read.
            get { return Enum.GetValues(typeof(ExternalDeviceOperations)); }
        }
        /// <summary>
        /// Selected operation
        /// </summary>
        public ExternalDeviceOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            // Stored on the token as given, with no notification raised here.
            set { Model.SelectedOperation = value; }
        }
        /// <summary>
        /// Selected storage
        /// </summary>
        public Storages SelectedStorage
        {
            get { return Model.SelectedStorage; }
            set { Model.SelectedStorage = value; }
        }
        /// <summary>
        /// storages
        /// </summary>
        public IEnumerable Storages
        {
            // Unlike Operations, this list is supplied by the token rather than built from an enum
            // here.
            get { return Model.ExternalStorages; }
        }
        
        /// <summary>
        /// Model
        /// </summary>
        private ExternalDeviceOperatorToken Model
        {
            get { return this.GetModel<ExternalDeviceOperatorToken>(); }
        }
    }
}
