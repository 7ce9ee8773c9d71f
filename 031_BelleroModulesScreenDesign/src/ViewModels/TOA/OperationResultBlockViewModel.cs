/*
 * Operation-result action block with no members beyond the shared action-block base.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class OperationResultBlockViewModel : AbstractActionBlockViewModel
    {
        public OperationResultBlockViewModel(AbstractToken token) : base(token)
        {
        }
    }
}
