using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event raised when the selected screen has been loaded
    /// </summary>
    public class SelectedScreenLoadedEvent : PubSubEvent<IScreenModel>
    {
    }
}
