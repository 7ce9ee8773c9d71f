/*
 * Maps a property model to its graphic object view model.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IGraphicObjectViewModelFactory
    {
        IGraphicObjectViewModel GetObject(IPropertyObject model);
    }
}
