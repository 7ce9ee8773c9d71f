using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    /// Rx over the Prism events of the screen host: an event seen as an observable sequence of its
    /// payloads, and a subscription that does not keep its subscriber alive.
    /// </summary>
    public static class EventObservableExtensions
    {
        /// <summary>
        /// Each payload published on the event after subscribing is pushed to the observer;
        /// disposing the subscription unsubscribes from the event.
        /// </summary>
        public static IObservable<TPayload> ToObservable<TPayload>(this PubSubEvent<TPayload> pubSubEvent)
        {
            return Observable.Create<TPayload>(observer =>
            {
                var token = pubSubEvent.Subscribe(observer.OnNext, ThreadOption.PublisherThread, true);
                return Disposable.Create(() => pubSubEvent.Unsubscribe(token));
            });
        }

        /// <summary>
        /// Subscribes holding the handler's target only weakly: once the target has been collected,
        /// the next value ends the subscription instead of calling the handler.
        /// </summary>
        public static IDisposable WeakSubscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            var method = onNext.Method;
            var target = onNext.Target == null ? null : new WeakReference(onNext.Target);
            var subscription = new SingleAssignmentDisposable();
            subscription.Disposable = source.Subscribe(value =>
            {
                var handlerTarget = target?.Target;
                if (target != null && handlerTarget == null)
                {
                    subscription.Dispose();
                    return;
                }

                method.Invoke(handlerTarget, new object[] { value });
            });
            return subscription;
        }
    }
}
