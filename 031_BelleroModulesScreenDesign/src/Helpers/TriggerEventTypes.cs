namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// The events an object's script can handle on the events tab: touch (left button), right
    /// mouse button and mouse hover, each but the clicks also with a delay.
    /// </summary>
    public enum TriggerEventTypes
    {
        Click,
        RightPress,
        RightPressWithDelay,
        RightRelease,
        RightReleaseWithDelay,
        RightHold,
        RightHoldWithDelay,
        RightDoubleClick,
        MouseRightClick,
        MouseRightPress,
        MouseRightPressWithDelay,
        MouseRightRelease,
        MouseRightReleaseWithDelay,
        MouseRightHold,
        MouseRightHoldWithDelay,
        MouseRightDoubleClick,
        MouseEnter,
        MouseEnterWithDelay,
        MouseLeave,
        MouseLeaveWithDelay
    }
}
