using System;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Payload published when the layout type of a screen's root container has changed.
    /// </summary>
    public class LayoutTypeChangedEventArgs : IEventPayload
    {
        /// <summary>
        /// Only root-container layout changes publish this payload.
        /// </summary>
        public LayoutTypeChangedEventArgs(Guid screenUniqueId)
        {
            ScreenUniqueId = screenUniqueId;
        }

        /// <summary>
        /// Gets the unique id of the screen whose layout type changed.
        /// </summary>
        public Guid ScreenUniqueId { get; }
    }
}
