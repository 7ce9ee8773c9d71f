namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The z-order changes FrontBackGroup.ObjectZOrder takes by name.
    /// </summary>
    public enum ObjectOrder
    {
        BringFront,
        SendBack,
        MoveForward,
        MoveBackward,
    }
}
