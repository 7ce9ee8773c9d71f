/*
 * Prism pub-sub event carrying a single IScreenModel payload to subscribers.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ScreenSelectedEvent : PubSubEvent<IScreenModel>
    {
    }
}
