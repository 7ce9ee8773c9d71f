using System.ComponentModel;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// ExportLogData viewmodel
    /// </summary>
    public class ExportLogDataOperatorBlockViewModel : LoggingGroupSelectActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExportLogDataOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// Is it additional output or not
        /// </summary>
        public bool EnableAppend
        {
            get { return Model.EnableAppend; }
            set { Model.EnableAppend = value; }
        }
        /// <summary>
        /// Takes the latest value or the average value
        /// </summary>
        public bool IsLatest
        {
            // Stored straight on the token; this view model keeps no state of its own for it.
            get { return Model.IsLatest; }
            set { Model.IsLatest = value; }
        }
        /// <summary>
        /// Token property changed handler
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // When SelectedObjectName changes on the token, ObjectNames is raised again so the
            // bound list follows the new selection.
            if (e.PropertyName == "SelectedObjectName")
                OnPropertyChanged(() => ObjectNames);
        }
        /// <summary>
        /// Model
        /// </summary>
        private ExportLogDataOperatorToken Model
        {
            get { return this.GetModel<ExportLogDataOperatorToken>(); }
        }
    }
}
