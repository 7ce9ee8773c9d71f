/*
 * Block view model over a DataDisplayInputModeChangeOperatorToken whose only behaviour of its own
 * is to raise a change notification for the inherited ObjectNames when the token reports a
 * SelectedObjectName change.
 */
using System.ComponentModel;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// DataDisplayInputModeChange view    
    /// </summary>
    public class DataDisplayInputModeChangeOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataDisplayInputModeChangeOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// Model
        /// </summary>        
        private DataDisplayInputModeChangeOperatorToken Model
        {
            // Fetched through the base GetModel on each access rather than cached.
            get { return this.GetModel<DataDisplayInputModeChangeOperatorToken>(); }
        }
        /// <summary>
        /// Token property changed handler
        /// </summary>        
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // The match is ordinal and case-sensitive, so any other property name, including null,
            // raises nothing.
            if (e.PropertyName == "SelectedObjectName")
                OnPropertyChanged(() => ObjectNames);
        }
    }
}
