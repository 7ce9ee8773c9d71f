/*
 * ContentPanelEditedEvent wraps a ContentPanelEditedEventArgs holding a current and an old id.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ContentPanelEditedEvent : EventSubscriber<ContentPanelEditedEventArgs>
    {
        public ContentPanelEditedEvent(ContentPanelEditedEventArgs eventArgs) : base(eventArgs)
        {
        }
    }

    public class ContentPanelEditedEventArgs : EventArgs
    {
        /// <summary>
        /// Both ids default to -1, so any id a caller leaves unset reads as -1.
        /// </summary>
        public int CurrentId { get; set; } = -1;

        public int OldId { get; set; } = -1;
    }
    
}
