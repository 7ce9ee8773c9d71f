using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event for when a Region ID is changed.
    /// </summary>
    public class RegionIDChangedEvent : PubSubEvent<int>
    {
    }
}
