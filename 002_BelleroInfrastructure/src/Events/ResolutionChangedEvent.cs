using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event raised when the Screen Resolution is changed
    /// </summary>
    public class ResolutionChangedEvent : PubSubEvent<ITargetResolution>
    {
    }
}
