/*
 * Read-only payload pairing an id with its new name; it implements IEventSubscribeBase directly.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ConverterModifiedBindingEvent : IEventSubscribeBase
    {
        public ConverterModifiedBindingEvent(string newName, int id)
        {
            this.NewName = newName;
            this.Id = id;
        }

        public int Id { get; }

        public string NewName { get; }
    }
}
