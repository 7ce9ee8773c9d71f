/*
 * Turns PropertyChangedForRelativeProperty of an IUpdateRelativeProperty into an observable of its
 * event args, so it can be filtered and composed with Rx operators.
 */
using System;
using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Models
{
    public static class UpdateRelativePropertyExtensions
    {
        /// <summary>
        /// Wraps PropertyChangedForRelativeProperty as an observable; disposing the subscription
        /// detaches the handler.
        /// </summary>
        public static IObservable<PropertyChangedEventArgs> PropertyChangedAsObservableForRelativeProperty(this IUpdateRelativeProperty self)
        {
            // The conversion lambda drops the sender. The handler is attached when someone
            // subscribes, not when this method runs.
            return System.Reactive.Linq.Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => (s, e) => h(e),
                h => self.PropertyChangedForRelativeProperty += h,
                h => self.PropertyChangedForRelativeProperty -= h);
        }
    }
}
