/*
 * Prism pub-sub event whose payload is an IUniverseItem; it declares no members of its own.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class SyncAlarmUniverseAndEditorEvent : PubSubEvent<IUniverseItem>
    {
    }
}
