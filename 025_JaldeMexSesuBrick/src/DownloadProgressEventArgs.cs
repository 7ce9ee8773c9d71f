/*
 * Holds one progress report for a download: the stage, the current and total byte counts, and any
 * exception. MultiPlatformUpdate raises it through its DownloadProgress event.
 */
using System;

namespace JaldeMex.SesuBrick
{


    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadStage Stage { get; internal set; }

        public long CurrentSize { get; internal set; }

        public long TotalSize { get; internal set; }

        public Exception Exc { get; private set; }

        /// <summary>
        /// Only code in this assembly can create instances. Reports raised by the worker and by
        /// AbortDownload pass -1 for both sizes.
        /// </summary>
        internal DownloadProgressEventArgs(DownloadStage stage, long currentSize, long totalSize, Exception exc)
        {
            Stage = stage;
            CurrentSize = currentSize;
            TotalSize = totalSize;
            Exc = exc;
        }
    }
}
