/*
 * Holds the delegates one gesture calls for press, drag, release and context menu. Any of them may
 * be null, and MouseBehaviorManager checks for null before invoking each one.
 */
using System;

namespace BRASANO.MiviTia.Models.MouseBehavior
{
    public class MouseBehaviorState : Interfaces.Internal.IMouseBehaviorState
    {
        /// <summary>
        /// ContextMenuOpeningAction also stays null unless a factory sets it.
        /// </summary>
        public MouseBehaviorState()
        {
            this.LeftButtonDownAction = null;
            this.DraggingAction = null;
            this.LeftButtonUpAction = null;
        }

        #region Properties

        public Action<MouseBehaviorStateParameter> ContextMenuOpeningAction
        {
            get;
            set;
        }

        public Action<MouseBehaviorStateParameter> DraggingAction
        {
            get;
            set;
        }

        public Action<MouseBehaviorStateParameter> LeftButtonDownAction
        {
            get;
            set;
        }

        public Action<MouseBehaviorStateParameter> LeftButtonUpAction
        {
            get;
            set;
        }

        #endregion Properties
    }
}
