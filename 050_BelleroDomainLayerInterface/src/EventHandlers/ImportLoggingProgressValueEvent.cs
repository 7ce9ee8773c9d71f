/*
 * Progress event forwarding its id to the UpdateProgressValueEvent constructor.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ImportLoggingProgressValueEvent : UpdateProgressValueEvent
    {
        public ImportLoggingProgressValueEvent(int id) : base(id)
        {
        }
    }
}
