// UIEvent.cs
namespace System.Windows
{
    using System.Reactive.Linq;
    using System.Reactive;

    using BRASANO.MiviTia.Helpers;

    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// A FrameworkElementEventExtensions
    /// </summary>
    [CoverageExclude]
    public static class FrameworkElementEventExtensions
    {
        /// <summary>
        /// Turns the events a FrameworkElement raises into Rx observable sequences, each offered in
        /// two forms. The plain form uses Observable.FromEvent with a conversion lambda, so
        /// observers receive only the event args and the sender is dropped. The Pattern form uses
        /// Observable.FromEventPattern, so each item is an EventPattern that carries both sender
        /// and args. In both forms the add lambda attaches a handler to the source element when a
        /// subscription starts, and the remove lambda detaches it when the subscription is
        /// disposed. The methods share no state, and none of them replays an event that was raised
        /// before subscribing.
        /// </summary>
        public static IObservable<ContextMenuEventArgs> ContextMenuClosingAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<ContextMenuEventHandler, ContextMenuEventArgs>(
                h => (s, e) => h(e), h => source.ContextMenuClosing += h, h => source.ContextMenuClosing -= h);
        }

        /// <summary>
        /// FromEventPattern builds the handler of the given delegate type itself, so no conversion
        /// lambda is needed, and the sender is kept in each EventPattern.
        /// </summary>
        public static IObservable<EventPattern<ContextMenuEventArgs>> ContextMenuClosingPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<ContextMenuEventHandler, ContextMenuEventArgs>(
                h => source.ContextMenuClosing += h, h => source.ContextMenuClosing -= h);
        }

        /// <summary>
        /// Observers get the same ContextMenuEventArgs instance the element raised, so setting
        /// Handled on it is visible to the routed event.
        /// </summary>
        public static IObservable<ContextMenuEventArgs> ContextMenuOpeningAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<ContextMenuEventHandler, ContextMenuEventArgs>(
                h => (s, e) => h(e), h => source.ContextMenuOpening += h, h => source.ContextMenuOpening -= h);
        }

        public static IObservable<EventPattern<ContextMenuEventArgs>> ContextMenuOpeningPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<ContextMenuEventHandler, ContextMenuEventArgs>(
                h => source.ContextMenuOpening += h, h => source.ContextMenuOpening -= h);
        }

        /// <summary>
        /// Initialized is a plain CLR event with EventHandler and EventArgs, so the delegate and
        /// args type parameters are the non-generic pair. Subscribing after the element is
        /// initialized yields nothing, because past raises are not replayed.
        /// </summary>
        public static IObservable<EventArgs> InitializedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<EventHandler, EventArgs>(
                h => (s, e) => h(e), h => source.Initialized += h, h => source.Initialized -= h);
        }

        public static IObservable<EventPattern<EventArgs>> InitializedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<EventHandler, EventArgs>(
                h => source.Initialized += h, h => source.Initialized -= h);
        }

        /// <summary>
        /// Loaded is a routed event, and WPF can raise it more than once when the element leaves
        /// and re-enters the tree, so the sequence may emit several items.
        /// </summary>
        public static IObservable<RoutedEventArgs> LoadedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (s, e) => h(e), h => source.Loaded += h, h => source.Loaded -= h);
        }

        /// <summary>
        /// Like the plain form, this sequence never completes on its own, because an event has no
        /// end signal; dispose the subscription to detach the handler.
        /// </summary>
        public static IObservable<EventPattern<RoutedEventArgs>> LoadedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => source.Loaded += h, h => source.Loaded -= h);
        }

        /// <summary>
        /// Only the args are forwarded, so an observer that needs the element raising the request
        /// should use the Pattern variant below.
        /// </summary>
        public static IObservable<RequestBringIntoViewEventArgs> RequestBringIntoViewAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<RequestBringIntoViewEventHandler, RequestBringIntoViewEventArgs>(
                h => (s, e) => h(e), h => source.RequestBringIntoView += h, h => source.RequestBringIntoView -= h);
        }

        public static IObservable<EventPattern<RequestBringIntoViewEventArgs>> RequestBringIntoViewPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<RequestBringIntoViewEventHandler, RequestBringIntoViewEventArgs>(
                h => source.RequestBringIntoView += h, h => source.RequestBringIntoView -= h);
        }

        /// <summary>
        /// Each item's SizeChangedEventArgs carries the previous and new sizes, so an observer can
        /// compare them without keeping its own copy.
        /// </summary>
        public static IObservable<SizeChangedEventArgs> SizeChangedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<SizeChangedEventHandler, SizeChangedEventArgs>(
                h => (s, e) => h(e), h => source.SizeChanged += h, h => source.SizeChanged -= h);
        }

        public static IObservable<EventPattern<SizeChangedEventArgs>> SizeChangedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<SizeChangedEventHandler, SizeChangedEventArgs>(
                h => source.SizeChanged += h, h => source.SizeChanged -= h);
        }

        /// <summary>
        /// SourceUpdated is typed as the generic EventHandler&lt;DataTransferEventArgs&gt;, so that
        /// closed generic is passed as the delegate type and the lambda still unwraps it to the
        /// args alone.
        /// </summary>
        public static IObservable<DataTransferEventArgs> SourceUpdatedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => (s, e) => h(e), h => source.SourceUpdated += h, h => source.SourceUpdated -= h);
        }

        public static IObservable<EventPattern<DataTransferEventArgs>> SourceUpdatedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => source.SourceUpdated += h, h => source.SourceUpdated -= h);
        }

        /// <summary>
        /// Same shape as SourceUpdated, but wraps TargetUpdated, the element's event for the other
        /// direction of a binding transfer.
        /// </summary>
        public static IObservable<DataTransferEventArgs> TargetUpdatedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => (s, e) => h(e), h => source.TargetUpdated += h, h => source.TargetUpdated -= h);
        }

        public static IObservable<EventPattern<DataTransferEventArgs>> TargetUpdatedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => source.TargetUpdated += h, h => source.TargetUpdated -= h);
        }

        /// <summary>
        /// ToolTipClosing and ToolTipOpening share ToolTipEventHandler, so the two methods below
        /// differ only in which event the add and remove lambdas touch.
        /// </summary>
        public static IObservable<ToolTipEventArgs> ToolTipClosingAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<ToolTipEventHandler, ToolTipEventArgs>(
                h => (s, e) => h(e), h => source.ToolTipClosing += h, h => source.ToolTipClosing -= h);
        }

        public static IObservable<EventPattern<ToolTipEventArgs>> ToolTipClosingPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<ToolTipEventHandler, ToolTipEventArgs>(
                h => source.ToolTipClosing += h, h => source.ToolTipClosing -= h);
        }

        /// <summary>
        /// The args instance is the one WPF raised, so an observer that marks it handled affects
        /// that routed event.
        /// </summary>
        public static IObservable<ToolTipEventArgs> ToolTipOpeningAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<ToolTipEventHandler, ToolTipEventArgs>(
                h => (s, e) => h(e), h => source.ToolTipOpening += h, h => source.ToolTipOpening -= h);
        }

        public static IObservable<EventPattern<ToolTipEventArgs>> ToolTipOpeningPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<ToolTipEventHandler, ToolTipEventArgs>(
                h => source.ToolTipOpening += h, h => source.ToolTipOpening -= h);
        }

        /// <summary>
        /// Unloaded is also routed; the handler added here stays attached to the element until the
        /// subscription is disposed, which keeps the subscriber reachable from the element.
        /// </summary>
        public static IObservable<RoutedEventArgs> UnloadedAsObservable(this FrameworkElement source)
        {
            return Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
                h => (s, e) => h(e), h => source.Unloaded += h, h => source.Unloaded -= h);
        }

        public static IObservable<EventPattern<RoutedEventArgs>> UnloadedPatternAsObservable(this FrameworkElement source)
        {
            return Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => source.Unloaded += h, h => source.Unloaded -= h);
        }
    }
}
