using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IMenuGalleryModel extends from IModel model interface class.
    /// This interface allows to perform CRUD operations on a Menu Gallery model object.
    /// </summary>
    public interface IMenuGalleryModel : IModel
    {
        /// <summary>
        /// Method to calculate the layout
        /// </summary>
        void CalculateLayout();
    }
}
