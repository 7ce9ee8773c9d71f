/*
 * Prism event with an object payload that accepts subscriptions only on the publisher thread, so
 * its handlers run synchronously inside Publish.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SavingProjectEvent : PubSubEvent<object>
    {
        public override SubscriptionToken Subscribe(Action<object> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<object> filter)
        {
            // Any other thread option throws InvalidOperationException, and no subscription is
            // registered.
            if (threadOption != ThreadOption.PublisherThread)
                throw new InvalidOperationException();
            return base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }
    }
}
