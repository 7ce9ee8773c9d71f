using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IChangeScreen extends from IEditor<ChangeScreenModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<ChangeScreenModel> interface.
    /// ChangeScreenModel provides the model implementations for ChangeScreen.
    /// </summary>
    public interface IChangeScreen : IEditor<ChangeScreenModel>
    {
        /// <summary>
        /// For ChangeScreenHandler
        /// </summary>
        void UnselectExpandedOption();
    }
}
