// Stand-in for TransferManagerInterface (see TransferTypes.cs): the events of a transfer.
using System;
using System.Collections.Generic;

namespace TransferManagerInterface
{
    /// <summary>An event about one panel and one kind of content ("app", "system").</summary>
    public class TargetEventArgs : EventArgs
    {
        public string TargetName { get; set; }

        public string Type { get; set; }
    }

    /// <summary>How much of a download has reached the panel, in percent.</summary>
    public class DownloadProgressEventArgs : TargetEventArgs
    {
        public double Progress { get; set; }
    }

    /// <summary>The panel began to install what it received, and how long that should take.</summary>
    public class DeploymentStartedEventArgs : TargetEventArgs
    {
        public int DeploymentEstimatedDurationInSeconds { get; set; }
    }

    /// <summary>The panel finished installing what it received.</summary>
    public class DeploymentEndedEventArgs : TargetEventArgs
    {
    }

    /// <summary>The link to the panel failed.</summary>
    public class SocketErrorEventArgs : EventArgs
    {
        public string TargetName { get; set; }

        public string Error { get; set; }
    }

    /// <summary>A transfer failed; the error key and the values its message names.</summary>
    public class TransferErrorEventArgs : TargetEventArgs
    {
        public string Error { get; set; }

        public string Description { get; set; }

        public Dictionary<string, string> ErrorArgs { get; set; }
    }
}
