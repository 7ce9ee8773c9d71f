using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    /// <summary>
    /// Select layer for <see cref="CompoundObjectViewModel"/>.
    /// </summary>
    public class ObjectSelectLayer : SelectLayer, IObjectSelectLayer
    {
        /// <summary>
        /// Passes false as the second base argument; what that flag controls is defined in
        /// SelectLayer.
        /// </summary>
        public ObjectSelectLayer(IGraphicObjectViewModel obj) : base(obj, false)
        {
        }

        /// <summary>
        /// Gets the Viewmodel.
        /// </summary>
        public new IGraphicObjectViewModel GraphicObject => base.GraphicObject;
    }
}
