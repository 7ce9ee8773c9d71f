using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// Delay ViewModel    
    /// </summary>    
    public class DelayOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DelayOperatorBlockViewModel(AbstractToken token) : base(token) { }
    }
}
