namespace Bellero.DomainLayer.EventHandlers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.Utilities;

    /// <summary>
    /// <para>Class used for Service specific event handling.</para>
    /// </summary>
    /// <remarks>
    /// This class is used for Service specific event handling.
    /// There is no guarantee on the delivery of message.
    /// Please use this class when you have a Producer and Subscriber
    /// both within Bellero.DomainLayer as this event handling will be
    /// able to handle only in the same app domain.
    /// </remarks>
    [Serializable]
    public class ServiceEventHandler : IServiceEventHandler, IEventPublisher
    {
        /// <summary>
        /// _subscribers holds the list of Event Subscribers based and the Call back function that has
        /// to be called based when the event is raised
        /// </summary>
        [NonSerialized]
        private readonly ConcurrentDictionary<Type, ImmutableList<Subscriber>> _subscribers = new ConcurrentDictionary<Type, ImmutableList<Subscriber>>();

        /// <summary>
        /// Default Instance object for this class 
        /// </summary>
        private static readonly ServiceEventHandler Default = new ServiceEventHandler();

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceEventHandler" /> class.
        /// </summary>
        internal ServiceEventHandler()
        {
        }

        /// <summary>
        /// This function publishes the event with the specified event args
        /// </summary>
        /// <typeparam name="TEvent">Type of event object to be raised</typeparam>
        /// <param name="eventObj">Event object that has to be passed to all the subscribers</param>
        /// <remarks>
        /// This function publishes the event with the specified event args
        /// </remarks>
        public void Publish<TEvent>(TEvent eventObj) where TEvent : IEventSubscribeBase
        {
            if (null != eventObj)
            {
               
                // The lookup uses the runtime type of the object. A subscriber registered for a
                // base type or an interface is not called when a derived event is published.
                var tEvent = eventObj.GetType();
                ImmutableList<Subscriber> subscribers;
                // Only the snapshot is read under the lock. Because the list is immutable,
                // callbacks run outside the lock and may subscribe or unsubscribe without
                // deadlocking.
                lock (_subscribers)
                {
                    if (!_subscribers.TryGetValue(tEvent, out subscribers))
                    {
                        return;
                    }
                }

                List<Subscriber> subscribersToKill = new List<Subscriber>();

               
                foreach (Subscriber subscriber in subscribers.Data)
                {
                   
                    // An exception thrown by a callback, wrapped in a TargetInvocationException,
                    // propagates out of Publish and stops the remaining subscribers from being
                    // called.
                    if (!subscriber.Invoke(eventObj))
                    {
                        subscribersToKill.Add(subscriber);
                        
                    }
                    
                }
               
                if (subscribersToKill.Count > 0)
                {
                    lock (_subscribers)
                    {
                        // The list is read again here because other threads may have changed it
                        // while the callbacks ran.
                        if (_subscribers.TryGetValue(tEvent, out subscribers))
                        {
                            foreach (Subscriber subscriber in subscribersToKill)
                            {
                                subscribers = subscribers.Remove(subscriber);
                            }

                            _subscribers[tEvent] = subscribers;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is used for subscribing for the event based on the TEvent object specified
        /// </summary>
        /// <typeparam name="TEvent">Type of event object </typeparam>
        /// <param name="action">Action call back method to be called when the event of type TEvent is raised</param>
        /// <returns> Returns an IEventSubscriptionToken object </returns>
        public IEventSubscriptionToken Subscribe<TEvent>(Action<TEvent> action) where TEvent : IEventSubscribeBase
        {
            // A null callback returns a null token. Unsubscribe accepts null, so passing that
            // token back is harmless.
            if (null == action)
            {
                return null;
            }

            IEventSubscriptionToken eventSubscriptionToken = null;

            lock (_subscribers)
            {
                var eventType = typeof(TEvent);

                // The lookup and the write-back both happen under the lock, so concurrent
                // subscriptions cannot lose each other's additions.
                var subscribers = _subscribers.GetOrAdd(eventType, key => { return ImmutableList<Subscriber>.Empty; });

                var newSubscriber = new Subscriber();
                newSubscriber.Subscribe(action);
                subscribers = subscribers.Add(newSubscriber);

                _subscribers[eventType] = subscribers;

                eventSubscriptionToken = new EventSubscriptionToken<TEvent>(this, newSubscriber);
            }

            return eventSubscriptionToken;
        }

        /// <summary>
        /// This function is used to Unsubscribe for a specific event based on a token received when the
        /// event was subscribed. There may be cases when we need to unsubscribe and that would be time when the
        /// Unsubscribe function has to be called
        /// </summary>
        /// <param name="subscriptionToken">Subscription token that was received when we subscribed for event </param>
        /// <remarks>This function is used to Unsubscribe for a specific event based on the tokenID received</remarks>
        public void Unsubscribe(IEventSubscriptionToken subscriptionToken)
        {
            if (null != subscriptionToken)
            {
                subscriptionToken.Dispose();
            }
        }

        /// <summary>
        /// This function returns the default instance object of this class on call
        /// </summary>
        /// <returns>ServiceEventHandler object is returned</returns>
        internal static ServiceEventHandler GetDefaultEventHandler()
        {
            return Default;
        }

        /// <summary>
        /// This class is a subscriber class that stores the value to be passed.
        /// </summary>
        private class Subscriber
        {
            /// <summary>
            /// This variable stores the callback function that has to be called
            /// </summary>
            private Delegate _method;

            /// <summary>
            /// This variable stores the weak reference of the subscription event 
            /// </summary>
            private WeakReference _reference;

            /// <summary>
            /// Invoke is called when the event is raised and the callback has to be called 
            /// </summary>
            /// <typeparam name="TEvent">Type of event to be handled</typeparam>
            /// <param name="eventObj">Event object sent along when the event was raised</param>
            /// <returns>True - if the dynamic invocation is successful, False - if the subscriber doen not reference(subscribed) is not alive and unsuccessful invocation.</returns>
            public bool Invoke<TEvent>(TEvent eventObj) where TEvent : IEventSubscribeBase
            {
                object target = null;
                if (_reference != null)
                {
                    target = _reference.Target;
                }

                // If the target has been collected, this returns false, and Publish then removes
                // the subscriber.
                if (!IsAlive())
                { 
                    return false;
                }

                if (target != null)
                {
                    // For an instance callback the target is passed as the first argument to the
                    // open delegate built in Subscribe.
                    _method.DynamicInvoke(target, eventObj);
                }
                else
                {
                    _method.DynamicInvoke(eventObj);
                }
                
                return true;
            }

            /// <summary>
            /// This function is links the event to the method so that when the event is called the corresponding function
            /// can be called. It is called from the Service event handler class when the event occurs and the function corresponding
            /// to the reference has to be called
            /// </summary>
            /// <typeparam name="TEvent">Type of event </typeparam>
            /// <param name="subscriber">Action method that has to be called when the event occurs</param>
            public void Subscribe<TEvent>(Action<TEvent> subscriber)
            {
                var target = subscriber.Target;
                if (target != null)
                {
                    // Only a weak reference to the target is kept, so subscribing does not keep
                    // the target alive. A lambda's closure object with no other reference may be
                    // collected before anything is published.
                    _reference = new WeakReference(target);

                    var typeEventArg = typeof(TEvent);
                    // This builds an open-instance delegate of type Action<target, event> that
                    // does not capture the target, which is what lets the target be held weakly.
                    var handlerType = typeof(Action<,>).MakeGenericType(target.GetType(), typeEventArg);
                    _method = Delegate.CreateDelegate(handlerType, subscriber.Method);
                }
                else
                {
                    _reference = null;
                    // Static callbacks are kept strongly, so they stay subscribed until their
                    // token is disposed.
                    _method = subscriber;
                }
            }

            /// <summary>
            /// This function returns a boolean if the reference is alive
            /// </summary>
            /// <returns>Returns if the subscribed event is alive to invoke the call back</returns>
            private bool IsAlive()
            {
                return (_reference == null || _reference.IsAlive);
            }
        }

        /// <summary>
        /// This class is an event subscription class that stores the parent and the subscriber to be unsubscribed if Dispose()
        /// function is called
        /// </summary>
        /// <typeparam name="T">The event type is based on T and the event is unsubscribed</typeparam> 
        private class EventSubscriptionToken<T> : IEventSubscriptionToken 
        {
            /// <summary>
            /// parent class to which the event is to be unsubscribed initialized
            /// </summary>
            private readonly ServiceEventHandler _parent;
          
            /// <summary>
            /// subscriber variable which contains the subscriber who is current unsubscribed
            /// </summary>
            private readonly Subscriber _subscriber;

            /// <summary>
            /// Constructor function
            /// </summary>
            /// <param name="parent">This contains the information of the parent instance to which the event has to be unsubsribed</param>
            /// <param name="subscriber">This contains the clas object of the subscriber to which the event ahs to be unsubscriber to</param>
            public EventSubscriptionToken(ServiceEventHandler parent, Subscriber subscriber)
            {
                _parent = parent;
                _subscriber = subscriber;
            }

            /// <summary>
            /// This function is called when the subscription token has to be unsubscribed.
            /// It gets the information of the parant class and unsubscribes the token.
            /// </summary>
            public void Dispose()
            {
                lock (_parent._subscribers)
                {
                    // The subscription is looked up under typeof(T), which is the type it was
                    // registered with. Disposing the token twice does nothing.
                    if (_parent._subscribers.TryGetValue(typeof(T), out var subscribers))
                    {
                        subscribers = subscribers.Remove(_subscriber);
                        _parent._subscribers[typeof(T)] = subscribers;
                    }
                }
            }
        }
    }
}
