using System;
using System.Collections.Generic;
using Domain.Core.Common;
using Prism.Events;

namespace Bellero.UI.Shared.Common
{
    /// <summary>
    /// The event manager over Prism's event aggregator: one event per argument type. Subscribers are held strongly
    /// until they unsubscribe, so a handler written as a lambda keeps receiving.
    /// </summary>
    public class EventManagerImpl : IEventManager
    {
        private readonly IEventAggregator _eventAggregator;

        public EventManagerImpl(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        }

        public IDisposable Subscribe<TEventArgs>(Action<TEventArgs> handler) =>
            _eventAggregator.GetEvent<PubSubEvent<TEventArgs>>().Subscribe(handler, ThreadOption.PublisherThread, true);

        public void Unsubscribe<TEventArgs>(Action<TEventArgs> handler) =>
            _eventAggregator.GetEvent<PubSubEvent<TEventArgs>>().Unsubscribe(handler);

        public void Publish<TEventArgs>(TEventArgs eventArgs) =>
            _eventAggregator.GetEvent<PubSubEvent<TEventArgs>>().Publish(eventArgs);
    }
}
