/*
 * Prism pub-sub event whose payload pairs an int with a string.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class ScreenIDChangedEvent : PubSubEvent<Tuple<int, string>>
    {
    }
}
