using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IOneLineFreehand extends from IEditor<OneLineFreehandModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<OneLineFreehandModel> interface.
    /// OneLineFreehandModel provides the model implementations for One-Line Freehand.
    /// </summary>
    public interface IOneLineFreehand : IEditor<OneLineFreehandModel>
    {
        /// <summary>
        /// Function to RePosition AssociatedPoints during RealTimeVariable change
        /// </summary>
        /// <param name="isXChanged"></param>
        void SetAssociatedPoints(bool isXChanged);

        /// <summary>
        /// Function to RePosition AssociatedPoints during User Input Drag Move
        /// </summary>
        /// <param name="r"></param>
        void SetAssociatedPoints(IRectangle r);

    }
}
