/*
 * Two payload types: one with no data, and one carrying a single id fixed at construction.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ConverterPropertyChangedArgs : IEventSubscribeBase
    {
        public ConverterPropertyChangedArgs()
        {
        }
    }

    public class ConverterPropertyChangedBindingEvent : IEventSubscribeBase
    {
        public ConverterPropertyChangedBindingEvent(int id)
        {
            this.Id = id;
        }

        public int Id { get; }
    }
}
