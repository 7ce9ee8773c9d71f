// Stand-in for Prism 5's Microsoft.Practices.Prism.PubSubEvents (outside library, not served by NuGet):
// an event aggregator handing out one event object per event type, and events that deliver a payload
// to their subscribers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    var newEvent = new TEventType { SynchronizationContext = syncContext };
                    events[typeof(TEventType)] = newEvent;
                    return newEvent;
                }

                return (TEventType)existing;
            }
        }
    }

    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread,
    }

    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid token = Guid.NewGuid();
        private Action<SubscriptionToken> unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            this.unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && token.Equals(other.token);

        public override bool Equals(object obj) => ReferenceEquals(this, obj) || Equals(obj as SubscriptionToken);

        public override int GetHashCode() => token.GetHashCode();

        public void Dispose()
        {
            unsubscribeAction?.Invoke(this);
            unsubscribeAction = null;
        }
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>One subscriber: its action (held weakly unless kept alive), thread option and filter.</summary>
        protected internal sealed class Subscription
        {
            private readonly Delegate strongAction;
            private readonly WeakReference weakTarget;
            private readonly System.Reflection.MethodInfo method;

            public Subscription(Delegate action, Delegate filter, ThreadOption threadOption, bool keepAlive)
            {
                if (keepAlive || action.Target == null)
                {
                    strongAction = action;
                }
                else
                {
                    weakTarget = new WeakReference(action.Target);
                    method = action.Method;
                    ActionType = action.GetType();
                }

                // This stub holds the filter strongly even when keepAlive is false, so the
                // filter's target stays alive. Prism 5 holds the filter weakly, like the action.
                Filter = filter;
                ThreadOption = threadOption;
                ActionMethod = action.Method;
                ActionTarget = new WeakReference(action.Target);
            }

            public Type ActionType { get; }
            public Delegate Filter { get; }
            public ThreadOption ThreadOption { get; }
            public SubscriptionToken Token { get; set; }
            public System.Reflection.MethodInfo ActionMethod { get; }
            public WeakReference ActionTarget { get; }

            /// <summary>The action, or null when its target has been collected.</summary>
            public Delegate GetAction()
            {
                if (strongAction != null)
                {
                    return strongAction;
                }

                var target = weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(ActionType, target, method);
            }
        }

        protected SubscriptionToken InternalSubscribe(Subscription subscription)
        {
            var token = new SubscriptionToken(Unsubscribe);
            subscription.Token = token;
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return token;
        }

        protected void InternalPublish(object payload)
        {
            List<Subscription> current;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.GetAction() == null);
                current = subscriptions.ToList();
            }

            foreach (var subscription in current)
            {
                var action = subscription.GetAction();
                if (action == null)
                {
                    continue;
                }

                if (subscription.Filter != null && !(bool)subscription.Filter.DynamicInvoke(payload))
                {
                    continue;
                }

                Dispatch(subscription.ThreadOption, action, payload);
            }
        }

        private void Dispatch(ThreadOption option, Delegate action, object payload)
        {
            Action invoke = () =>
            {
                if (action.Method.GetParameters().Length == 0)
                {
                    action.DynamicInvoke();
                }
                else
                {
                    action.DynamicInvoke(payload);
                }
            };

            switch (option)
            {
                // This stub runs a UIThread subscription on the publisher's thread when no
                // synchronization context was captured. Prism 5 instead throws
                // InvalidOperationException when such a subscription is made, because the
                // aggregator was not created on the UI thread.
                case ThreadOption.UIThread when SynchronizationContext != null:
                    SynchronizationContext.Post(_ => invoke(), null);
                    break;
                case ThreadOption.BackgroundThread:
                    ThreadPool.QueueUserWorkItem(_ => invoke());
                    break;
                default:
                    invoke();
                    break;
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => Equals(s.Token, token));
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                return subscriptions.Any(s => Equals(s.Token, token));
            }
        }

        protected void UnsubscribeAction(Delegate action)
        {
            lock (subscriptions)
            {
                // This stub removes every subscription with the same method and target. Prism 5's
                // Unsubscribe(subscriber) removes only the first match, so a handler subscribed
                // twice still has one subscription there.
                subscriptions.RemoveAll(s => s.ActionMethod == action.Method && ReferenceEquals(s.ActionTarget.Target, action.Target));
            }
        }

        protected bool ContainsAction(Delegate action)
        {
            lock (subscriptions)
            {
                return subscriptions.Any(s => s.ActionMethod == action.Method && ReferenceEquals(s.ActionTarget.Target, action.Target));
            }
        }
    }

    /// <summary>An event without payload.</summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            return InternalSubscribe(new Subscription(action, null, threadOption, keepSubscriberReferenceAlive));
        }

        public virtual void Publish() => InternalPublish(null);

        public virtual void Unsubscribe(Action subscriber) => UnsubscribeAction(subscriber);

        public virtual bool Contains(Action subscriber) => ContainsAction(subscriber);
    }

    /// <summary>An event whose subscribers receive a payload of type <typeparamref name="TPayload"/>.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            return InternalSubscribe(new Subscription(action, filter, threadOption, keepSubscriberReferenceAlive));
        }

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber) => UnsubscribeAction(subscriber);

        public virtual bool Contains(Action<TPayload> subscriber) => ContainsAction(subscriber);
    }
}
