/*
 * Exposes a DataLoggingOperatorToken to binding: the full list of DataLoggingOperations to choose
 * from, and the chosen operation, which is read from and written straight to the token. The
 * inherited ObjectNames is refreshed when the token's SelectedObjectName changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm; 

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// DataLogging view    
    /// </summary>
    public class DataLoggingOperatorBlockViewModel : LoggingGroupSelectActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataLoggingOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// Available data logging action collection
        /// </summary>
        public IEnumerable Operations
        {
            // Enum.GetValues builds a new array on each read, ordered by the values' unsigned
            // magnitude.
            get { return Enum.GetValues(typeof(DataLoggingOperations)); }
        }
        /// <summary>
        /// Selected operation
        /// </summary>
        public DataLoggingOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            // Stored straight on the token; this setter raises no notification of its own.
            set { Model.SelectedOperation = value; }
        } 
        /// <summary>
        /// Token property changed handler
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // Only an exact, case-sensitive SelectedObjectName match refreshes ObjectNames.
            if (e.PropertyName == "SelectedObjectName")
                OnPropertyChanged(() => ObjectNames);
        }
        /// <summary>
        /// Model
        /// </summary>
        private DataLoggingOperatorToken Model
        {
            get { return this.GetModel<DataLoggingOperatorToken>(); }
        }
    }
}
