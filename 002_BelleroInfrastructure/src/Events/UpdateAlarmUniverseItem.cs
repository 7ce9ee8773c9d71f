/*
 * Prism pub-sub event whose payload tuples a string sequence, an AlarmConditionType and a string.
 */
using Bellero.Infrastructure.Defines;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Events
{
    public class UpdateAlarmUniverseItem : PubSubEvent<Tuple<IEnumerable<string>, AlarmConditionType, string> > { }
}
