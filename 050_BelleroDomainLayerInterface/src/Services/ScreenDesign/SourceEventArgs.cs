using System;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Event arguments that carry a value of type T from their source (IVirtualDisplay.DynamicDisplayChange).
    /// </summary>
    public class SourceEventArgs<T> : EventArgs
    {
    }
}
