using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm; 

using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// DebugPrint view
    /// </summary>
    public class DebugPrintOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DebugPrintOperatorBlockViewModel(AbstractToken token) : base(token) { }
    }
}
