/*
 * Prism event whose payload is an IUniverseItem instance.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SyncRecipeUniverseAndEditorEvent : PubSubEvent<IUniverseItem> { }
}
