using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Subscribes callbacks to domain layer events by event type.
    /// </summary>
    public interface IServiceEventHandler
    {
        IEventSubscriptionToken Subscribe<TEvent>(Action<TEvent> action) where TEvent : IEventSubscribeBase;

        void Unsubscribe(IEventSubscriptionToken subscriptionToken);
    }
}
