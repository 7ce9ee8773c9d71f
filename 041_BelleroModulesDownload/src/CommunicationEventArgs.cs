/*
 * Carries communication event data: the error-argument dictionary is fixed at construction, while
 * every other property can be set freely.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.Download
{
    public class CommunicationEventArgs: EventArgs
    {
        public CommunicationEventArgs(Dictionary<string,string> errorArgs)
        {
            ErrorArgs = errorArgs;
        }
        public string Description { get; set; }
        /// <summary>
        /// Keeps the caller's dictionary reference as is, so later changes to that dictionary show
        /// here; a null argument is accepted.
        /// </summary>
        public Dictionary<string, string> ErrorArgs { get; }
        public string ErrorMessage { get; set; }
       
        public string TargetName { get; set; }
      
        public double TransferProgress { get; set; }
      
        public string Type { get; set; }
    }
}
