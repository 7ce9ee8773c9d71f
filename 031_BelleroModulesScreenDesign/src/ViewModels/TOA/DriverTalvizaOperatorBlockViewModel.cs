using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// DriverTalviza view    
    /// </summary>
    public class DriverTalvizaOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DriverTalvizaOperatorBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// get ethernet list 
        /// </summary>
        public IEnumerable Ethernets
        {
            // The choices come from the token, not from an enum, so they may differ from one token
            // to the next.
            get { return Model.Ethernets; }
        }

        /// <summary>
        /// get operation list 
        /// </summary>
        public IEnumerable Operations
        {
            // Every DriverTalvizaOperations value is offered, in declaration order.
            get { return Enum.GetValues(typeof(DriverTalvizaOperations)); }
        }

        /// <summary>
        /// Selected Ethernet
        /// </summary>
        public string SelectedEthernet
        {
            // Kept as a string on the token; nothing here checks that it is one of the entries in
            // Ethernets.
            get { return Model.SelectedEthernet; }
            set { Model.SelectedEthernet = value; }
        } 

        /// <summary>
        /// Selected operation
        /// </summary>
        public DriverTalvizaOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }

        /// <summary>
        /// Model
        /// </summary>
        private DriverTalvizaOperatorToken Model
        {
            // The token passed to the constructor must be a DriverTalvizaOperatorToken for these
            // properties to work.
            get { return this.GetModel<DriverTalvizaOperatorToken>(); }
        }
    }
}
