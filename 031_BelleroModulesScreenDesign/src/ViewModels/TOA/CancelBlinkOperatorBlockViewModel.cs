using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    ///     The model used for user to stop one shape flashing if it is configed to flash and it is flashing
    /// </summary>
    public sealed class CancelBlinkOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors
        public CancelBlinkOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Exposed publicly so the view can bind straight to the token; the block has no other
        /// settings.
        /// </summary>
        public CancelBlinkOperatorToken Model => GetModel<CancelBlinkOperatorToken>();
        #endregion
    }
}
