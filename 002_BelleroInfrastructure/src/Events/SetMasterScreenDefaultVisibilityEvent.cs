using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event for setting the master screen visibility so it shows if a given screen has no master defined
    /// </summary>
    public class SetMasterScreenDefaultVisibilityEvent : PubSubEvent<IScreenModel>
    {
    }
}
