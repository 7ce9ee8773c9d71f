using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// InitializeVariable ViewModel    
    /// </summary>
    public class InitializeVariableOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public InitializeVariableOperatorBlockViewModel(AbstractToken token) : base(token) { }
    }
}
