using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// Application-wide events keyed by their argument type: a publish reaches every subscriber of that type.
    /// </summary>
    public interface IEventManager
    {
        /// <summary>Subscribes <paramref name="handler"/>; disposing the result ends the subscription.</summary>
        IDisposable Subscribe<TEventArgs>(Action<TEventArgs> handler);

        void Unsubscribe<TEventArgs>(Action<TEventArgs> handler);

        void Publish<TEventArgs>(TEventArgs eventArgs);
    }
}
