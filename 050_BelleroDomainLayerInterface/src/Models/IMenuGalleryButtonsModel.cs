using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IMenuGalleryButtonsModel extends from IModel model interface class.
    /// This interface allows to perform CRUD operations on a Menu Gallery Buttons model object.
    /// </summary>
    public interface IMenuGalleryButtonsModel : IModel
    {
        /// <summary>
        /// Recomputes the button layout.
        /// </summary>
        void CalculateLayout();
    }
}
