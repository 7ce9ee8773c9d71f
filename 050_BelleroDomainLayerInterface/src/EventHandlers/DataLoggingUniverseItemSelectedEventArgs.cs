/*
 * Despite the Args suffix, this is an event whose EventArgs is one ILoggingGroup.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DataLoggingUniverseItemSelectedEventArgs : EventSubscriber<ILoggingGroup>
    {
        public DataLoggingUniverseItemSelectedEventArgs(ILoggingGroup eventArgs) : base(eventArgs)
        {
        }
    }
}
