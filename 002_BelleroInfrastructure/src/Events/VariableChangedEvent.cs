/*
 * Prism event whose payload is an IVariableUniverseItem instance.
 */
using Bellero.Infrastructure.Interfaces.Variables;
using Microsoft.Practices.Prism.PubSubEvents;


namespace Bellero.Infrastructure.Events
{
    public class VariableChangedEvent : PubSubEvent<IVariableUniverseItem> { }
}
