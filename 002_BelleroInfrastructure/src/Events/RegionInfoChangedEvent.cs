/*
 * Prism event whose payload is a sequence of IRegionInfo items, which subscribers enumerate
 * themselves.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class RegionInfoChangedEvent : PubSubEvent<IEnumerable<IRegionInfo>>
    {
    }
}
