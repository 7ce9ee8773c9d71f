/*
 * Prism pub-sub event whose payload is a single bool value.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ShowAlarmEditorViewEvent : PubSubEvent<bool> { }
}
