/*
 * Prism event whose payload is an ObjectSelectionMode value.
 */
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SelectionModeChangedEvent : PubSubEvent<ObjectSelectionMode> { }
}
