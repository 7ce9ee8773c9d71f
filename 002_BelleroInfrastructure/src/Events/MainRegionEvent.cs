/*
 * Prism event whose payload is a ViewItem instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class MainRegionEvent: PubSubEvent<ViewItem>
    {
    }
}
