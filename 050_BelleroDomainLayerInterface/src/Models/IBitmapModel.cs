using System;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IBitmapModel extends from IModel model interface class.
    /// This interface allows to perform CRUD operations on a Bitmap model object.
    /// </summary>
    public interface IBitmapModel : IModel
    {
        /// <summary>
        /// Raised to redraw the animation. The play methods return the property object for
        /// playback.
        /// </summary>
        event EventHandler DrawAnimationEvent;

        int AddFrameRate();

        IPropertyObject PlayAnimationExecution();

        IPropertyObject PlayAtHiddenAnimationExecution();
    }
}
