/*
 * Prism event whose payload is a dictionary of display info keyed by string.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class AddDriverEvent : PubSubEvent<IDictionary<string, IDisplayInfo>>
    {
    }
}
