using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event to notify that the Tree View with the given ID needs to be updated.
    /// </summary>
    public class PanelTreeViewUpdateTreeEvent : PubSubEvent<int>
    {
    }
}
