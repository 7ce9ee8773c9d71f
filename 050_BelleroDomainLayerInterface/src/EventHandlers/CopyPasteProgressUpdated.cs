/*
 * Progress event that passes its id straight to the UpdateProgressValueEvent constructor, adding
 * nothing.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class CopyPasteProgressUpdated : UpdateProgressValueEvent
    {
        public CopyPasteProgressUpdated(int id) : base(id)
        {
        }
    }
}
