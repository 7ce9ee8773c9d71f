/*
 * Drawable text item on the canvas; it adds no state beyond DeviceBase's names, kind, id and
 * position.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    public class TextObjectModel : DeviceBase
    {
        #region Constructors.
        public TextObjectModel()
        { 
        
        }
        #endregion  
    }
}
