using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// IfDo ViewModel    
    /// </summary>
    public sealed class IfDoBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IfDoBlockViewModel(AbstractToken token) : base(token) { }
    }
}
