using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// Application-wide events keyed by their argument type: a publish reaches every subscriber of that type.
    /// </summary>
    public interface IEventManager
    {
        void Subscribe<TEventArgs>(Action<TEventArgs> handler);

        void Unsubscribe<TEventArgs>(Action<TEventArgs> handler);

        void Publish<TEventArgs>(TEventArgs eventArgs);
    }
}
