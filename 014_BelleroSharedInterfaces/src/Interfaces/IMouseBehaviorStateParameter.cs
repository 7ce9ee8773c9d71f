using System.Windows;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// This interface describes the location within a screen that a given DesignObject is located
    /// as well as it's original, on behavior driven information.
    /// </summary>
    public interface IMouseBehaviorStateParameter
    {
        Point ClickPoint { get; set; }

        /// <summary>
        /// Carries a category string for the object, of the kind ModelType now enumerates.
        /// </summary>
        string DisplayKey { get; set; }

        bool Dragging { get; set; }

        /// <summary>
        /// ClickPoint is where the press started and DragPoint is the current drag position.
        /// </summary>
        Point DragPoint { get; set; }

        /// <summary>
        /// HandleIndex and EndHandleIndex identify resize or pipe handles by index.
        /// </summary>
        int EndHandleIndex { get; set; }

        int HandleIndex { get; set; }

        /// <summary>
        /// Each modifier key has two flags: one for pressed at click time, one for held during the
        /// drag.
        /// </summary>
        bool IsAltKey { get; set; }

        bool IsAltKeyDragging { get; set; }

        bool IsControlKey { get; set; }

        bool IsControlKeyDragging { get; set; }

        bool IsSelectedObject { get; set; }

        bool IsShiftKey { get; set; }

        bool IsShiftKeyDragging { get; set; }

        bool IsSpaceKey { get; set; }

        bool IsSpaceKeyDragging { get; set; }

        bool MovedObject { get; set; }

        /// <summary>
        /// OldObject and StartingPointObject are untyped; their meaning depends on Operation.
        /// </summary>
        object OldObject { get; set; }

        string Operation { get; set; }

        object StartingPointObject { get; set; }
    }
}
