/*
 * Prism pub-sub event carrying an AddScreenParameter payload to subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ExecAddScreen : PubSubEvent<AddScreenParameter> { }
}
