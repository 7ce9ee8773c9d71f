/*
 * Prism pub-sub event carrying a single ITheme payload to subscribers.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SelectedThemeChangedEvent : PubSubEvent<ITheme>
    {
    }
}
