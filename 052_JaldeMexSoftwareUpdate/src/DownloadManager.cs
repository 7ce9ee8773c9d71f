/*
 * Runs downloads for a list of updates on one shared BackgroundWorker, one update at a time. It
 * skips updates already recorded as fully downloaded and records each one that ends without
 * errors. StartDownloads keeps only MultiPlatformUpdate items and drops the rest without notice.
 * DownloadWorkerStarted is raised on the caller's thread right after the worker starts, and
 * DownloadWorkerCompleted when the run ends. A call made while a run is going on is refused, not
 * queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using JaldeMex.SesuBrick;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Downloads updates one after the other on a background worker and tells when that worker
    /// starts and ends.
    /// </summary>
    public static class DownloadManager
    {
        private static readonly BackgroundWorker Worker = new BackgroundWorker();

        public static event EventHandler DownloadWorkerStarted;
        public static event EventHandler DownloadWorkerCompleted;

        /// <summary>
        /// The handlers are attached once, so every run of the shared worker raises
        /// DownloadWorkerCompleted.
        /// </summary>
        static DownloadManager()
        {
            Worker.DoWork += HandlerDoWork;
            Worker.RunWorkerCompleted += (sender, e) => Raise(DownloadWorkerCompleted);
        }

        public static bool IsBusy
        {
            get { return Worker.IsBusy; }
        }

        /// <summary>
        /// Starts downloading the given updates into the folder; false when a download run is
        /// still going on.
        /// </summary>
        public static bool StartDownloads(IEnumerable<ISesuUpdate> updates, string targetFolder)
        {
            if (Worker.IsBusy)
            {
                return false;
            }
            // The filtered list is copied before the worker starts, so later changes to the
            // caller's sequence do not reach the running job.
            Worker.RunWorkerAsync(Tuple.Create(updates.OfType<MultiPlatformUpdate>().ToList(), targetFolder));
            Raise(DownloadWorkerStarted);
            return true;
        }

        private static void HandlerDoWork(object sender, DoWorkEventArgs e)
        {
            var job = (Tuple<List<MultiPlatformUpdate>, string>)e.Argument;
            // The folder is created if it is missing; an existing folder is left as it is.
            Directory.CreateDirectory(job.Item2);
            foreach (var update in job.Item1)
            {
                if (UpdateManagerPersistent.IsFullyDownloaded(update))
                {
                    continue;
                }
                var start = update.StartDownload(job.Item2, null, RegistryUtilities.GetProxyDescription());
                if (start != StartDownloadResult.Succeeded)
                {
                    Global.Log.Warn("DownloadManager: download of " + update.Title + " not started: " + start);
                    continue;
                }
                // Polls every 200 ms until the update's own download ends; this blocks only the
                // worker thread.
                while (update.IsDownloadBusy)
                {
                    Thread.Sleep(200);
                }
                // A download counts as complete only if it reported no errors and the file exists
                // at the path it was last tried at.
                if (string.IsNullOrEmpty(update.ErrorsDuringLastDownload) && File.Exists(update.LastTriedDownloadPath))
                {
                    UpdateManagerPersistent.SetFullyDownloaded(update, update.LastTriedDownloadPath);
                }
                else
                {
                    Global.Log.Error("DownloadManager: download of " + update.Title + " failed: " + update.ErrorsDuringLastDownload);
                }
            }
        }

        /// <summary>
        /// Handlers get a null sender because the class is static.
        /// </summary>
        private static void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
