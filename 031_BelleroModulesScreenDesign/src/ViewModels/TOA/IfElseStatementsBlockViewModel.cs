using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// IfElseStatements ViewModel    
    /// </summary>
    public sealed class IfElseStatementsBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IfElseStatementsBlockViewModel(AbstractToken token) : base(token) { }
    }
}
