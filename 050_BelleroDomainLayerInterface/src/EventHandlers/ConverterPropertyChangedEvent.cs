/*
 * Read-only payload carrying one id, set by the constructor.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ConverterPropertyChangedEvent : IEventSubscribeBase
    {
        public ConverterPropertyChangedEvent(int id)
        {
            this.Id = id;
        }

        public int Id { get; }
    }
}
