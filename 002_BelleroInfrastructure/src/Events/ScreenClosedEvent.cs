/*
 * Prism event whose payload is a sequence of integers.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;
namespace Bellero.Infrastructure.Events
{
    public class ScreenClosedEvent : PubSubEvent<IEnumerable<int>> { }
}
