/*
 * Prism event with an object payload that accepts subscriptions only on the publisher thread, so
 * its handlers run synchronously inside Publish.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class CopyingToStorageEvent : PubSubEvent<object>
    {
        public override SubscriptionToken Subscribe(Action<object> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<object> filter)
        {
            // Any other thread option throws InvalidOperationException before base registration,
            // so no subscription is created.
            if (threadOption != ThreadOption.PublisherThread)
                throw new InvalidOperationException();
            return base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }
    }
}
