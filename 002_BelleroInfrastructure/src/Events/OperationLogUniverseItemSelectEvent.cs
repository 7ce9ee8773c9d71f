/*
 * Prism pub-sub event whose payload is a sequence of ICommonAlarmGroup items.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.Infrastructure.Events
{
    public class OperationLogUniverseItemSelectEvent : PubSubEvent<IEnumerable<ICommonAlarmGroup>> { }
}
