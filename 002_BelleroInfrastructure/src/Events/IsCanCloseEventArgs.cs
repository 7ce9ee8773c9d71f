using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    using System;

    /// <summary>
    /// To check whether universe or editor can be allowed to close or not. If close is allowed, the unsaved CanvasInformation is discarded  
    /// </summary>
    public class IsCanCloseEventArgs : PubSubEvent<Action<bool>>
    {
        /// <summary>
        /// CanClose and IsShellClose live on the event class itself, not on the Action payload.
        /// </summary>
        public bool CanClose { get; set; }

        public bool IsShellClose { get; set; }
    }
}
