/*
 * Rx adapters for INotifyCollectionChanged, declared in System.Windows so that they are in scope
 * wherever that namespace is imported. One method yields only the event args. The other yields
 * EventPattern values that keep the sender beside the args.
 */
namespace System.Windows
{
    using System.Collections.Specialized;
    using System.Reactive;
    using System.Reactive.Linq;

    /// <summary>
    /// CollectionChanged of a collection as an observable: each subscriber attaches its own
    /// handler, and disposing the subscription detaches it.
    /// </summary>
    public static class NotifyCollectionChangedEventExtensions
    {
        public static IObservable<NotifyCollectionChangedEventArgs> CollectionChangedAsObservable(this INotifyCollectionChanged source)
        {
            // The conversion lambda drops the sender, so subscribers see only what changed, not
            // which collection changed.
            return Observable.FromEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                h => (sender, e) => h(e),
                h => source.CollectionChanged += h,
                h => source.CollectionChanged -= h);
        }

        public static IObservable<EventPattern<NotifyCollectionChangedEventArgs>> CollectionChangedPatternAsObservable(this INotifyCollectionChanged source)
        {
            // Each EventPattern carries the collection as Sender next to the args.
            return Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                h => source.CollectionChanged += h,
                h => source.CollectionChanged -= h);
        }
    }
}
