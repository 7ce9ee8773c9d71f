/*
 * Prism event with a string payload that accepts subscriptions only on the publisher thread, so
 * its handlers run synchronously within Publish.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ProjectCreatingEvent : PubSubEvent<string>
    {
        public override SubscriptionToken Subscribe(Action<string> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<string> filter)
        {
            // Other thread options throw InvalidOperationException, and the handler is not
            // subscribed.
            if (threadOption != ThreadOption.PublisherThread)
                throw new InvalidOperationException();
            return base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }
    }
}
