/*
 * Prism event whose payload is a DataGridItemPropertyChangeEventArgs instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class EquipmentPropertyChangedEvent : PubSubEvent<DataGridItemPropertyChangeEventArgs>
    {
    }
}
