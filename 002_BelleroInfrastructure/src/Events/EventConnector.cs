/*
 * Forwards four domain-layer event types from a service event handler onto the Prism event
 * aggregator, republishing each as DomainLayerEventArgs<T>. NotifyFromDomainLayer creates one
 * shared instance under a lock, and that first construction subscribes all four types through
 * ConnectToCore, keeping the subscriptions in a single CompositeDisposable. Each incoming event is
 * passed to PublisAsPubSubEvent, which looks up the matching aggregator event and publishes the
 * same object. Dispose releases all four subscriptions together.
 */
using System;
using System.Reactive.Disposables;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public sealed class EventConnector : IDisposable
    {
        #region private members

        private static object gate = new object();
        /// <summary>
        /// Set by the first successful call and never cleared, so after Dispose later calls get the
        /// same instance back without subscribing again.
        /// </summary>
        private static EventConnector instance;
        private IEventAggregator _eventAggregator;

        private CompositeDisposable disposables;
        private IServiceEventHandler serviceEventHandler;

        #endregion

        private EventConnector(IServiceEventHandler handler, IEventAggregator eventAgg)
        {
            serviceEventHandler = handler;
            _eventAggregator = eventAgg;
        }

        public static IDisposable NotifyFromDomainLayer(IServiceEventHandler handler, IEventAggregator eventAggregator)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            if (eventAggregator == null)
            {
                throw new ArgumentNullException(nameof(eventAggregator));
            }

            // The handler and aggregator from the first call are the ones kept; later calls only
            // null-check their arguments and otherwise ignore them.
            if (instance == null)
            {
                lock (gate)
                {
                    // Checked again inside the lock so that two racing first calls create and
                    // subscribe only one instance.
                    if (instance == null)
                    {
                        instance = new EventConnector(handler, eventAggregator);
                        instance.NotifyFrom();
                    }
                }
            }

            return instance;
        }

        public void Dispose()
        {
            if (disposables != null)
            {
                disposables.Dispose();
                disposables = null;
            }
        }

        private IDisposable ConnectToCore<T>() where T : IEventSubscribeBase
        {
            return serviceEventHandler.Subscribe<T>(PublisAsPubSubEvent);
        }

        private void NotifyFrom()
        {
            // Disposes any earlier subscriptions before the collection is replaced.
            disposables?.Dispose();
            disposables = new CompositeDisposable();
            disposables.Add(this.ConnectToCore<ErrorStateChangedEvent>());
            disposables.Add(ConnectToCore<VariableTypeAddedEvent>());
            disposables.Add(ConnectToCore<TargetChangedEvent>());
            disposables.Add(ConnectToCore<PropertyObjectTypeChanged>());
        }

        private void PublisAsPubSubEvent<T>(T e) where T : IEventSubscribeBase
        {
            _eventAggregator.GetEvent<DomainLayerEventArgs<T>>().Publish(e);
        }
    }
}
