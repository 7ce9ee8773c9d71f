using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// To check whether there are unsaved changes or not. If close is allowed, the signal is sent to discard the aplication environment unsaved informaion
    /// </summary>
    public class RequestClosingProjectEvent : PubSubEvent<IsCanCloseEventArgs>
    {
    }
}
