using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IMenuGalleryButtons extends IEditor<MenuGalleryButtonsModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<MenuGalleryButtonsModel> interface.
    /// MenuGalleryButtonsModel provides the model implementations for Menu Gallery buttons.
    /// </summary>
    public interface IMenuGalleryButtons : IEditor<MenuGalleryButtonsModel>
    {
        /// <summary>
        /// Recomputes the button layout. The same operation exists on IMenuGalleryButtonsModel.
        /// </summary>
        void CalculateLayout();
    }
}
