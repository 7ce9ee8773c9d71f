using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// IfElse ViewModel    
    /// </summary>
    public sealed class IfElseBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IfElseBlockViewModel(AbstractToken token) : base(token) { }
    }
}
