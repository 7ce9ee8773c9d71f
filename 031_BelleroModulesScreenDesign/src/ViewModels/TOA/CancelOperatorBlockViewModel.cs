using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Cancel Operator Block ViewModel.
    /// </summary>
    public class CancelOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CancelOperatorBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The token</param>
        public CancelOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
