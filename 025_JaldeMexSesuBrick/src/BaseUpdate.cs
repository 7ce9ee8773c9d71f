/*
 * Starts file downloads on a static pool of BackgroundWorker contexts that every instance shares,
 * and tracks the download state of each update instance. StartDownloadBase first works out the
 * target file name. Then, under StartDownloadLock, it either refuses the request, reuses the first
 * context that has no busy worker and no assigned update, or adds a new context, and runs it with
 * the caller's DoWork handler. IsDownloadBusy and CancelDownloadAsap find the contexts assigned to
 * this instance. The cancel flag they raise is cleared each time a new download starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace JaldeMex.SesuBrick
{
    public class BaseUpdate
    {
        private string _errorsDuringLastDownload;

        public string LastTriedDownloadPath { get; protected set; }
        /// <summary>
        /// Static and writable, so one limit applies to all instances; StartDownloadBase compares
        /// the count of occupied contexts against it.
        /// </summary>
        public static int MaxDownloadsInParallel = 2;

        /// <summary>
        /// Assigning null or empty text clears the stored errors. Assigning non-empty text while
        /// some is stored appends it after a newline, so "a" then "b" reads "a\nb". Stored text
        /// can't be replaced without clearing it first.
        /// </summary>
        public string ErrorsDuringLastDownload
        {
            get { return _errorsDuringLastDownload; }
            set
            {
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(_errorsDuringLastDownload))
                {
                    _errorsDuringLastDownload = value;
                }
                else
                {
                    _errorsDuringLastDownload = _errorsDuringLastDownload + "\n" + value;
                }
            }
        }

        /// <summary>
        /// When true, IsDownloadBusy reports false without looking at the pool.
        /// </summary>
        protected bool _downloadAborted = false;
        /// <summary>
        /// IsDownloadBusy and StartDownloadBase both take this lock, so two starts can't claim the
        /// same context and busy checks see a consistent pool.
        /// </summary>
        protected static readonly Object StartDownloadLock = new object();
        /// <summary>
        /// Contexts are added here and never removed. A context counts as occupied while its worker
        /// is busy or its Update is set.
        /// </summary>
        protected static List<DownloadContext> DownloadContexts = new List<DownloadContext>();

        public bool IsDownloadBusy
        {
            get
            {
                bool isBusy = false;
                if (!_downloadAborted)
                {
                    lock (StartDownloadLock)
                    {
                        foreach (DownloadContext dlContext in DownloadContexts)
                        {
                            // Matches by reference, so a different instance describing the same
                            // update does not count.
                            if (ReferenceEquals(this, dlContext.Update) &&    dlContext.Worker.IsBusy)
                            {
                                isBusy = true;
                            }
                        }
                    }
                }
                return isBusy;
            }
        }

        public long NumDownloadProgressEvents { get; protected set; }

        /// <summary>
        /// Raised by CancelDownloadAsap and set back to false by StartDownloadBase just before a
        /// worker starts. Being internal, code anywhere in this assembly can read it.
        /// </summary>
        internal bool _cancelDownload;

        /// <summary>
        /// Raises the flag and returns true only while a worker assigned to this instance is busy.
        /// Otherwise it returns false and leaves the flag as it was. It does not stop the worker
        /// itself.
        /// </summary>
        public bool CancelDownloadAsap()
        {
            bool cancelled = false;
            if (IsDownloadBusy)
            {
                _cancelDownload = true;
                cancelled = true;
            }
            return cancelled;
        }

        /// <summary>
        /// A struct passed by value, so the file name StartDownloadBase fills in does not reach the
        /// caller's copy.
        /// </summary>
        public struct DownloadProperties
        {
            public string TargetFolderPath;
            public string TargetFileName;
            public string DownloadAddress;
        }

        /// <summary>
        /// Reports pool conditions through the returned status. It throws when no file name can be
        /// derived, and also on a null address or a null path.
        /// </summary>
        internal StartDownloadResult StartDownloadBase(
            DownloadProperties downloadProperties, 
            bool withExecute, 
            DoWorkEventHandler worker, 
            ProxyDescription proxyDescription = null)
        {
            StartDownloadResult result = StartDownloadResult.Succeeded;
            // Given the setter rule, assigning empty text clears the errors left by earlier
            // downloads.
            ErrorsDuringLastDownload = string.Empty;
            if (string.IsNullOrEmpty(downloadProperties.TargetFileName))
            {
                // download filename is not set
                // -> try to extract filename automatically from dlAddress
                // assume that the filename has been part of the URL
                string dlAddressWithoutFilename = downloadProperties.DownloadAddress;
                // Example: "files/tool/setup.exe" gives "setup.exe", and any query text after the
                // last slash stays in the name. An address that ends in a slash, or has no slash
                // at all, throws. A null address fails here on LastIndexOf.
                int lastSlashPos = dlAddressWithoutFilename.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase);
                if (lastSlashPos >= 0 && dlAddressWithoutFilename.Length > lastSlashPos + 1)
                {
                    downloadProperties.TargetFileName = dlAddressWithoutFilename.Substring(lastSlashPos + 1);
                }
                else
                {
                    throw new UnknownSesuException("Could not extract filename from DownloadAddress=" + downloadProperties.DownloadAddress);
                }
            }

            // Set before the pool check, so it records the attempted path even when the start is
            // refused.
            LastTriedDownloadPath = Path.Combine(downloadProperties.TargetFolderPath, downloadProperties.TargetFileName);
            lock (StartDownloadLock)
            {
                DownloadContext dlContext = null;
                int counterInfoBusy = 0;
                foreach (DownloadContext dl in DownloadContexts)
                {
                    // Counts every occupied context, and separately remembers the first context
                    // that is neither busy nor assigned to an update.
                    if (dl.Worker.IsBusy || ( dl.Update != null ))
                    {
                        // count workers that are busy or still used by something...
                        counterInfoBusy++;
                        // Stopping here can leave the count and the free context partly gathered.
                        // That is harmless, because the result is no longer Succeeded and every
                        // later block checks it.
                        if (ReferenceEquals(this, dl.Update))
                        {
                            // this update is already downloading via a different worker -> denied...
                            result = StartDownloadResult.UpdateIsCurrentlyDownloaded;
                            break;
                        }
                    }
                    else
                    {
                        // worker is not busy, therefore store it as next free one
                        if (dlContext == null)
                        {
                            dlContext = dl;
                        }
                    }
                }

                // A new context is added only when no free one was found and the occupied count is
                // still below the limit.
                if (result == StartDownloadResult.Succeeded && counterInfoBusy < MaxDownloadsInParallel && dlContext == null)
                {
                    // no free worker left -> add a new worker
                    Logger.Info("StartDownload: adding a new worker");
                    dlContext = new DownloadContext();
                    dlContext.Worker = new BackgroundWorker();
                    DownloadContexts.Add(dlContext);
                }

                // Example with a limit of 2: one busy context plus one free context gives a count
                // of 1, so the free context is reused and started.
                if (result == StartDownloadResult.Succeeded && counterInfoBusy < MaxDownloadsInParallel && dlContext != null)
                {
                    // start download
                    Logger.Info("StartDownload: starting a worker");

                    // Cleared before the worker runs, so a cancel raised for an earlier download
                    // does not stop this one.
                    _cancelDownload = false;
                    dlContext.TargetFolderPath = downloadProperties.TargetFolderPath;
                    dlContext.TargetFileName = downloadProperties.TargetFileName;
                    dlContext.WithExecute = withExecute;
                    dlContext.Update = this;
                    // With no proxy description, Server and credentials are set to null, so a
                    // reused context drops the proxy of its previous download.
                    dlContext.Comm.ProxyUseDefaultCredentials = true;
                    if (proxyDescription != null)
                    {
                        dlContext.Comm.Server = proxyDescription.ProxyAddress;
                        dlContext.Comm.ProxyCredentials = proxyDescription.ProxyCredential;
                    }
                    else
                    {
                        dlContext.Comm.Server = null;
                        dlContext.Comm.ProxyCredentials = null;
                    }

                    // Assign the event handler for the DoWork event.
                    dlContext.Worker.DoWork += worker;

                    // Run the asynchronous operation.
                    dlContext.Worker.RunWorkerAsync(dlContext);
                }

                // Example with a limit of 2: two occupied contexts give a count of 2. Nothing
                // starts, even if a third context is free, and the result becomes
                // MaxDownloadsInParallelReached.
                if (result == StartDownloadResult.Succeeded && counterInfoBusy >= MaxDownloadsInParallel)
                {
                    Logger.Warn("StartDownload: MaxDownloadsInParallel=" + MaxDownloadsInParallel + " reached, numBusy=" + counterInfoBusy);
                    result = StartDownloadResult.MaxDownloadsInParallelReached;
                }
                if (result == StartDownloadResult.Succeeded && dlContext == null)
                {
                    Logger.Error("StartDownload: could not start a worker, nextFree was null");
                    result = StartDownloadResult.NoWorkerFree;
                }

            }
            return result;
        }
    }
}
