/*
 * Turns the HandlePathLayersChanged event into an observable of its event arguments, dropping the
 * sender. Each subscription attaches a handler, and disposing that subscription detaches it.
 */
using System;

using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models
{
    public static class SelectLayerExtensions
    {
        #region 拡張メソッド

        public static IObservable<HandlePathLayersChangedEventArgs> HandlePathLayersChangedAsObservable(
            this ISelectLayer self)
        {
            return System.Reactive.Linq.Observable.FromEvent<EventHandler<HandlePathLayersChangedEventArgs>,
                HandlePathLayersChangedEventArgs>(
                    h => (s, e) => h(e),
                    h => self.HandlePathLayersChanged += h,
                    h => self.HandlePathLayersChanged -= h);
        }

        #endregion
    }
}
