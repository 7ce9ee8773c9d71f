/*
 * Progress event forwarding its id to UpdateProgressValueEvent and adding a read-only key string.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ImportVariableProgressValueEvent : UpdateProgressValueEvent
    {
        public ImportVariableProgressValueEvent(int id, string key) : base(id)
        {
            this.Key = key;
        }

        public string Key { get; }
    }
}
