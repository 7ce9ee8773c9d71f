namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Marks a type as a domain layer event that the service event handler can publish and that
    /// subscribers can receive.
    /// </summary>
    public interface IEventSubscribeBase
    {
    }
}
