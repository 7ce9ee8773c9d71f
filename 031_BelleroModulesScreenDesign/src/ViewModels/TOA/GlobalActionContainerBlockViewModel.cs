using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// View Model of globalActionContainer Block object
    /// </summary>
    public sealed class GlobalActionContainerBlockViewModel : AbstractBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalActionContainerBlockViewModel(AbstractToken token) : base(token) { }
    }
}
