/*
 * Generic Prism event in which each closed type T is a separate event; EventConnector republishes
 * domain-layer notifications through it.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class DomainLayerEventArgs<T> : PubSubEvent<T> where T : IEventSubscribeBase { }
}
