/*
 * A layer holding a settable, wrapped graphic object view model.
 */
namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IWrappedGraphicObjectViewModelLayer
    {
        IGraphicObjectViewModel WrappedGraphicObjectViewModel { get; set; }
    }
}
