/*
 * Event data that carries a single integer offset for offset-change notifications.
 */
using System;

namespace Bellero.PropertyInspector.Events
{
    public class OffsetChangedEventArgs : EventArgs
    {
        public int Offset { get; set; }
    }
}
