/*
 * Same shape as the id-changed pair: IdChangingEventArgs holds an old id, a new id and a type
 * string, and CreateEvent builds the event after a null check.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class IdChangingEvent : EventSubscriber<IdChangingEventArgs>
    {
        public IdChangingEvent(IdChangingEventArgs eventArgs) : base(eventArgs)
        {
        }

        public static IEventSubscribeBase CreateEvent(IdChangingEventArgs idChangingEventArgs)
        {
            // A null argument throws ArgumentNullException here, while calling the constructor
            // directly would store null as EventArgs.
            if (idChangingEventArgs == null)
                throw new ArgumentNullException(nameof(idChangingEventArgs));
            return new IdChangingEvent(idChangingEventArgs);
        }
    }

    public class IdChangingEventArgs : EventArgs
    {
        public IdChangingEventArgs(int oldId, int newId, string type)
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
