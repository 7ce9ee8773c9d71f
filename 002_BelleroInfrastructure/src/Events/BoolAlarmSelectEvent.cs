/*
 * Prism pub-sub event whose payload is a sequence of IAlarmGroup items.
 */
using Bellero.DomainLayer.Interface.Models.Alarm;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Events
{
    public class BoolAlarmSelectEvent : PubSubEvent<IEnumerable<IAlarmGroup>>
    {
    }
}
