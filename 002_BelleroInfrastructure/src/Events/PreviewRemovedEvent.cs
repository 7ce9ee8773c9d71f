/*
 * Prism event whose payload is a ViewInfo instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class PreviewRemovedEvent: PubSubEvent<ViewInfo>
    {
    }
}
