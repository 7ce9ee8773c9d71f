/*
 * Prism event with an Action<bool> payload that also exposes a settable CanSearchCancel flag.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class IsSearchCancelEventArgs : PubSubEvent<Action<bool>>
    {
        public bool CanSearchCancel { get; set; }
        
    }
    
}
