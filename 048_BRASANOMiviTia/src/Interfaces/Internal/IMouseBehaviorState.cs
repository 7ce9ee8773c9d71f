/*
 * Four settable delegate slots, one per mouse event kind, each taking a
 * MouseBehaviorStateParameter.
 */
using System;
using BRASANO.MiviTia.Models.MouseBehavior;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IMouseBehaviorState
    {
        #region Interface Property

        Action<MouseBehaviorStateParameter> ContextMenuOpeningAction { get; set; }

        Action<MouseBehaviorStateParameter> DraggingAction { get; set; }

        Action<MouseBehaviorStateParameter> LeftButtonDownAction { get; set; }
        Action<MouseBehaviorStateParameter> LeftButtonUpAction { get; set; }

        #endregion


    }
}
