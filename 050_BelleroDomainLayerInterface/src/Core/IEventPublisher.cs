namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Publishes a domain layer event to the subscribers of its type.
    /// </summary>
    public interface IEventPublisher
    {
        void Publish<TEvent>(TEvent eventObj) where TEvent : IEventSubscribeBase;
    }
}
