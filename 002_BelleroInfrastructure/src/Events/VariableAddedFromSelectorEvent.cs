/*
 * Prism event whose payload is a mutable List of IVariable items; the same list object reaches
 * every subscriber.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class VariableAddedFromSelectorEvent : PubSubEvent<List<IVariable>> { }
}
