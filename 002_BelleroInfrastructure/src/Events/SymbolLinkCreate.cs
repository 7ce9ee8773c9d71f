/*
 * Prism event whose payload is a SymbolLinkFileInformation instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SymbolLinkCreate : PubSubEvent<SymbolLinkFileInformation>
    {
    }
}
