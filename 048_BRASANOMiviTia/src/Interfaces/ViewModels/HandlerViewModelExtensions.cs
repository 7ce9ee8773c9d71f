/*
 * Turns the HandlePathsChanged event of an IHandlerViewModel into an IObservable of its event
 * arguments.
 */
using System;
using System.Reactive.Linq;
using BRASANO.MiviTia.Events;

namespace BRASANO.MiviTia.Interfaces.ViewModels
{
    /// <summary>
    /// Defines extension methods for <see cref="IHandlerViewModel"/> objects.
    /// </summary>
    public static class HandlerViewModelExtensions
    {
        public static IObservable<HandlePathsChangedEventArgs> HandlePathsChangedAsObservable(
            this IHandlerViewModel self)
        {
            // The conversion drops the sender and passes on only e. The handler is added to
            // HandlePathsChanged while there are subscribers and removed when they are disposed.
            return Observable.FromEvent<EventHandler<HandlePathsChangedEventArgs>,HandlePathsChangedEventArgs>(
                h => (s, e) => h(e),
                h => self.HandlePathsChanged += h,
                h => self.HandlePathsChanged -= h);
        }
    }
}
