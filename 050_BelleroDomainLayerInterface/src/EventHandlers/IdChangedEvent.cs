/*
 * IdChangedEvent wraps an IdChangedEventArgs holding an old id, a new id and a type string.
 * CreateEvent is a null-checked factory that returns the event typed as IEventSubscribeBase.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class IdChangedEvent : EventSubscriber<IdChangedEventArgs>
    {
        public IdChangedEvent(IdChangedEventArgs eventArgs) : base(eventArgs)
        {
        }

        public static IEventSubscribeBase CreateEvent(IdChangedEventArgs idChangedEventArgs)
        {
            // Only this factory rejects null; the public constructor stores whatever it is given.
            if (idChangedEventArgs == null)
                throw new ArgumentNullException(nameof(idChangedEventArgs));
            return new IdChangedEvent(idChangedEventArgs);
        }
    }

    public class IdChangedEventArgs : EventArgs
    {
        public IdChangedEventArgs(int oldId, int newId, string type)
        {
            this.OldId = oldId;
            this.NewId = newId;
            Type = type;
        }

        public int NewId { get; }

        public int OldId { get; }

        public string Type { get; }
    }
}
