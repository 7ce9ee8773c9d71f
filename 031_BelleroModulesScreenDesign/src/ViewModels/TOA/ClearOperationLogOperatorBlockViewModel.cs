/*
 * Backs the clear-operation-log action block, which has no settings of its own and adds nothing to
 * AbstractActionBlockViewModel.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ClearOperationLogOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors
        public ClearOperationLogOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion
    }
}
