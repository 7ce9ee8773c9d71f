/*
 * Prism event whose payload is mutable EventArgs holding the search text and a SearchSourceType.
 * Neither value is validated.
 */
using System;
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class QuickReferenceSearchEvent : PubSubEvent<QuickReferenceSearchEventArgs>
    {
    }

    public class QuickReferenceSearchEventArgs : EventArgs
    {
        public SearchSourceType SearchSourceType { get; set; }
        public string SearchText { get; set; }
    }
}
