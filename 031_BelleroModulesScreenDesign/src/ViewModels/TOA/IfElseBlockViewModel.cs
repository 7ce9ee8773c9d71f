using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.ScreenDesign.Services.ViewModel; 

using Bellero.SharedInterfaces.Models.TOA.Blocks;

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
