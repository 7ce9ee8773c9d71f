/*
 * Prism event whose payload is a sequence of integers.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Events
{
    public class RemoveDriverRequestedFromEditor : PubSubEvent<IEnumerable<int>> { }

}
