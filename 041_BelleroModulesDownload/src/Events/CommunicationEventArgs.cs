/*
 * Property bag passed with communication events, carrying target, progress and error details.
 * Unset properties stay null, or 0 for TransferProgress.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.Download.Events
{
    public class CommunicationEventArgs : EventArgs
    {
        public string Description { get; set; }
        public Dictionary<string, string> ErrorArgs { get; set; }
        public string ErrorMessage { get; set; }
        public string TargetName { get; set; }
        public double TransferProgress { get; set; }
        public string Type { get; set; }
    }
}
