namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// An editor whose selected objects can change their z-order; FrontBackGroup hands its commands on to the active one.
    /// </summary>
    public interface IFrontBack
    {
        bool CanObjectBack { get; }

        bool CanObjectFront { get; }

        bool CanObjectScreenBottom { get; }

        bool CanObjectScreenTop { get; }

        void ObjectBack();

        void ObjectFront();

        void ObjectScreenBottom();

        void ObjectScreenTop();
    }
}
