using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Content Change Block ViewModel.
    /// </summary>
    public class ContentChangeOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentChangeOperatorBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public ContentChangeOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
