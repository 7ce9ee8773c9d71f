/*
 * Progress event that passes its id straight to the UpdateProgressValueEvent constructor.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ImportLanguageProgressValueEvent : UpdateProgressValueEvent
    {
        public ImportLanguageProgressValueEvent(int id) : base(id)
        {
        }
    }
}
