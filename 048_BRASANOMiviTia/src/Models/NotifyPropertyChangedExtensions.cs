using System;
using System.ComponentModel;

namespace BRASANO.MiviTia.Models
{
    public static class NotifyPropertyChangedExtensions
    {
        /// <summary>
        /// Wraps PropertyChanged as an observable. Each subscriber attaches its own handler, and
        /// disposing the subscription detaches it.
        /// </summary>
        public static IObservable<PropertyChangedEventArgs> PropertyChangedAsObservable(this INotifyPropertyChanged self)
        {
            return System.Reactive.Linq.Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => (s, e) => h(e),
                h => self.PropertyChanged += h,
                h => self.PropertyChanged -= h);
        }
    }
}
