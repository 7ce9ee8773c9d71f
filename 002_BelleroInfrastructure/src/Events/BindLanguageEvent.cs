/*
 * Prism event whose payload is a sequence of screen models.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class BindLanguageEvent : PubSubEvent<IEnumerable<IScreenModel>> { }
}
