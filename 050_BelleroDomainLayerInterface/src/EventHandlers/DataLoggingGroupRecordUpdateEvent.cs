/*
 * Event whose EventArgs pairs a string (Item1) with an int (Item2).
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DataLoggingGroupRecordUpdateEvent : EventSubscriber<Tuple<string, int>>
    {
        public DataLoggingGroupRecordUpdateEvent(Tuple<string, int> eventArgs) : base(eventArgs)
        {
        }
    }
}
