/*
 * Prism event whose payload bundles a type name, an id and a callback that takes a string; outside
 * code can read the three members but cannot replace them after construction.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ContextChangedEvent : PubSubEvent<ContextChangedEventArgs>
    {
    }

    public class ContextChangedEventArgs
    {
        /// <summary>
        /// Nothing is checked here, so any of the three values may arrive as null.
        /// </summary>
        public ContextChangedEventArgs(string typeName, string id, Action<string> getViewCallback)
        {
            GetViewCallback = getViewCallback;
            Id = id;
            TypeName = typeName;
        }

        public Action<string> GetViewCallback { get; private set; }
        public string Id { get; private set; }
        public string TypeName { get; private set; }
    }
}
