using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event for showing the screen.
    /// Also used for opening the Design tab, so the 2nd param is hackish.
    /// </summary>
    public class ShowScreenDesignViewEvent : PubSubEvent<Tuple<IScreenModel, bool>>
    {
    }
}
