/*
 * Prism event whose payload is a single IVariable instance.
 */
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Prism.PubSubEvents;


namespace Bellero.Infrastructure.Events
{
    public class VariablePiRefresh : PubSubEvent<IVariable> { }
}
