namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// An event that carries one payload.
    /// </summary>
    public interface IEventSubscriber<out T>
    {
        T EventArgs { get; }
    }
}
