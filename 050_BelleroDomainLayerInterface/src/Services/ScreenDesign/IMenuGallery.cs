using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IMenuGallery extends from IEditor<MenuGalleryModel> design interface class.
    /// Provides editor functionalites for Menu Gallery.
    /// </summary>
    public interface IMenuGallery : IEditor<MenuGalleryModel>
    {
        /// <summary>
        /// Method to calculate the layout
        /// </summary>
        void CalculateLayout();
    }
}
