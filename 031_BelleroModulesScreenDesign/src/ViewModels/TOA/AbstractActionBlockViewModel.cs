/*
 * Marks blocks as action blocks; the token passes to the base block view model unchanged.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public abstract class AbstractActionBlockViewModel : AbstractBlockViewModel
    {
        public AbstractActionBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
