/*
 * Contract for mouse gesture handlers, grouped by what was hit and by event. The hit targets are
 * graphic object, movable object, container, handle, handle path, outside the screen and pan. The
 * events are left button down and up, dragging, and context menu opening. Each handler takes the
 * shared state parameter. Four queries report whether the Alt, Control, Shift and Space keys are
 * pressed, and ObjectSelectionMode is exposed read-only.
 */
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Models.MouseBehavior;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IMouseBehaviorAction
    {
        #region Interface Property

        ObjectSelectionMode ObjectSelectionMode { get; }

        #endregion


        #region Interface Methods

        /// <summary>
        /// These handlers match the Action&lt;MouseBehaviorStateParameter&gt; slots of
        /// IMouseBehaviorState, so they can be assigned there as method groups.
        /// </summary>
        void ContainerGraphicObject_Dragging(MouseBehaviorStateParameter stateParameter);
        void ContainerGraphicObject_LeftButtonUp(MouseBehaviorStateParameter stateParameter);
        void GraphicObject_LeftButtonDown(MouseBehaviorStateParameter stateParameter);
        void Handle_ContextMenuOpening(MouseBehaviorStateParameter stateParameter);
        void Handle_Dragging(MouseBehaviorStateParameter stateParameter);
        void Handle_LeftButtonDown(MouseBehaviorStateParameter stateParameter);
        void Handle_LeftButtonUp(MouseBehaviorStateParameter stateParameter);
        void HandlePath_ContextMenuOpening(MouseBehaviorStateParameter stateParameter);
        void HandlePath_Dragging(MouseBehaviorStateParameter stateParameter);
        /// <summary>
        /// This is the only handler taking the IMouseBehaviorStateParameter interface rather than
        /// the concrete class, so it cannot be assigned to those slots directly.
        /// </summary>
        void HandlePath_LeftButtonDown(IMouseBehaviorStateParameter stateParameter);
        bool IsAltKey();
        bool IsControlKey();
        bool IsShiftKey();
        bool IsSpaceKey();
        void MovableGraphicObject_Dragging(MouseBehaviorStateParameter stateParameter);
        void MovableGraphicObject_LeftButtonUp(MouseBehaviorStateParameter stateParameter);
        void OutsideScreen_LeftButtonDown(MouseBehaviorStateParameter stateParameter);
        void Pan_Dragging(MouseBehaviorStateParameter stateParameter);

        #endregion


    }
}
