/*
 * Prism pub-sub event whose payload tuples two ints and two strings.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class ScreenDeletingEvent : PubSubEvent<Tuple<int, int, string, string>>
    {
    }
}
