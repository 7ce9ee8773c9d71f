using System;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IVirtualDisplay extends from IEditor<VirtualDisplayModel> design interface class.
    /// Provides editor functionalites for Virtual Display.
    /// </summary>
    public interface IVirtualDisplay : IEditor<VirtualDisplayModel>
    {
        /// <summary>
        /// The argument carries a nullable bool, so the display state may be unknown.
        /// </summary>
        event EventHandler<SourceEventArgs<bool?>> DynamicDisplayChange;
        
        void RefreshPreview();
    }
}
