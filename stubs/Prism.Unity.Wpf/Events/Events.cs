// Stand-in for Prism 7's event aggregator (Prism.Events): typed publish/subscribe events, one instance per event type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public bool Equals(SubscriptionToken other) => other != null && _token == other._token;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _token.GetHashCode();

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }
    }

    public abstract class EventBase
    {
        internal SynchronizationContext SynchronizationContext { get; set; }
    }

    /// <summary>Event carrying a payload of type <typeparamref name="TPayload"/>.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private sealed class Subscription
        {
            private readonly Action<TPayload> _strongAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            public readonly Predicate<TPayload> Filter;
            public readonly ThreadOption ThreadOption;
            public readonly SubscriptionToken Token;

            public Subscription(Action<TPayload> action, bool keepAlive, ThreadOption threadOption, Predicate<TPayload> filter, SubscriptionToken token)
            {
                // A static method or a strong subscription keeps the delegate; otherwise only a weak
                // reference to its target is held.
                if (keepAlive || action.Target == null)
                {
                    _strongAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }

                // Prism also holds the filter weakly when keepSubscriberReferenceAlive is false;
                // this stub always keeps the filter by a strong reference.
                Filter = filter;
                ThreadOption = threadOption;
                Token = token;
            }

            public Action<TPayload> GetAction()
            {
                if (_strongAction != null)
                {
                    return _strongAction;
                }

                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }

            public bool Matches(Action<TPayload> action) =>
                _strongAction != null ? _strongAction == action : ReferenceEquals(_target.Target, action.Target) && _method == action.Method;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) =>
            Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(action, keepSubscriberReferenceAlive, threadOption, filter, token));
            }

            return token;
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                // Prism removes only the first subscription whose action matches; this stub
                // removes every match, so a handler subscribed twice is dropped entirely.
                _subscriptions.RemoveAll(s => s.Matches(subscriber));
            }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.Matches(subscriber));
            }
        }

        public virtual void Publish(TPayload payload)
        {
            List<(Subscription, Action<TPayload>)> targets = new List<(Subscription, Action<TPayload>)>();
            lock (_subscriptions)
            {
                // Subscribers whose target was collected are dropped here.
                foreach (var subscription in _subscriptions.ToList())
                {
                    var action = subscription.GetAction();
                    if (action == null)
                    {
                        _subscriptions.Remove(subscription);
                    }
                    else
                    {
                        targets.Add((subscription, action));
                    }
                }
            }

            foreach (var (subscription, action) in targets)
            {
                if (subscription.Filter != null && !subscription.Filter(payload))
                {
                    continue;
                }

                switch (subscription.ThreadOption)
                {
                    // Prism throws InvalidOperationException when something subscribes with
                    // ThreadOption.UIThread and the aggregator was built without a
                    // SynchronizationContext; this stub accepts that subscription and, with a null
                    // context, falls to the default case and runs the handler on the publishing
                    // thread.
                    case ThreadOption.UIThread when SynchronizationContext != null:
                        SynchronizationContext.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    /// <summary>Event without payload.</summary>
    public class PubSubEvent : EventBase
    {
        private readonly PubSubEvent<object> _inner = new PubSubEvent<object>();

        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false)
        {
            _inner.SynchronizationContext = SynchronizationContext;
            // keepSubscriberReferenceAlive is ignored here: the wrapping lambda is always held
            // strongly, so the subscriber stays alive until it is unsubscribed, whereas Prism
            // keeps only a weak reference unless that argument is true.
            return _inner.Subscribe(_ => action(), threadOption, true, null);
        }

        public void Unsubscribe(SubscriptionToken token) => _inner.Unsubscribe(token);

        public void Publish()
        {
            _inner.SynchronizationContext = SynchronizationContext;
            _inner.Publish(null);
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        // The context of the thread that builds the aggregator serves UIThread subscriptions.
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _synchronizationContext };
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }
}
