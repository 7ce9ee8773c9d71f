/*
 * Plain property bag describing a data change: which entity changed, why, from which service, plus
 * arbitrary keyed data.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.Download.Events
{
    public class DataChangedEventArgs : EventArgs
    {
        public string EntityType { get; set; }
        public Dictionary<string,object> EventData { get; set; }
        public string Reason { get; set; }
        public string ServiceName { get; set; }
    }
}
