/*
 * Contract for the set of select layers. Layers are added with a group-outline flag, removed by
 * view model, or cleared.
 */
using System.Collections.Generic;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface ISelectLayerContainer
    {
        bool IsMovable { get; }
        IEnumerable<ISelectLayer> Layers { get; }

        void AddLayer(IGraphicObjectViewModel vieModel, bool groupOutline);
        void ClearLayers();
        void RemoveLayer(IGraphicObjectViewModel vieModel);
    }
}
