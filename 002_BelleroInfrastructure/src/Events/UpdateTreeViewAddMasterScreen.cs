/*
 * Prism pub-sub event whose payload is a single int value.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class UpdateTreeViewAddMasterScreen : PubSubEvent<int>
    {
    }
}
