/*
 * Accumulates the outcomes of cyclic checks under a lock. On the first check, or once a day has
 * passed since the last handover, it snapshots the counts and the IDs of hidden updates and resets
 * the counters. It then raises StatisticReadyToUpload outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Snapshot passed to subscribers; the setters are internal, so only this assembly fills it.
    /// </summary>
    public class StatisticReadyToUploadEventArgs : EventArgs
    {
        public int NumCyclicChecksTotal { get; internal set; }
        public int NumCyclicChecksFailed { get; internal set; }
        public List<string> HiddenUpdateIds { get; internal set; }
    }

    /// <summary>
    /// Counts the cyclic update checks and, at most once a day, hands the counts and the hidden
    /// updates over for upload (StatisticReadyToUpload); the counts then start again.
    /// </summary>
    public static class UpdateManagerStatistic
    {
        private static readonly object Lock = new object();
        private static readonly TimeSpan UploadPeriod = TimeSpan.FromDays(1);
        private static int _numCyclicChecksTotal;
        private static int _numCyclicChecksFailed;
        /// <summary>
        /// Null until the first handover, so the first check counted after start already raises the
        /// event with a total of one.
        /// </summary>
        private static DateTime? _lastReadyToUpload;

        public static event EventHandler<StatisticReadyToUploadEventArgs> StatisticReadyToUpload;

        public static void CountCyclicCheck(CheckForUpdatesResult result)
        {
            StatisticReadyToUploadEventArgs args = null;
            lock (Lock)
            {
                _numCyclicChecksTotal++;
                if (result != CheckForUpdatesResult.Success)
                {
                    _numCyclicChecksFailed++;
                }
                // Example: if the last handover was at 09:00, a check at 08:59 the next day only
                // counts, while one at 09:00 hands over.
                if (!_lastReadyToUpload.HasValue || DateTime.Now - _lastReadyToUpload.Value >= UploadPeriod)
                {
                    args = new StatisticReadyToUploadEventArgs
                    {
                        NumCyclicChecksTotal = _numCyclicChecksTotal,
                        NumCyclicChecksFailed = _numCyclicChecksFailed,
                        HiddenUpdateIds = UpdateManager.HiddenUpdates.Select(u => u.Id).ToList()
                    };
                    _numCyclicChecksTotal = 0;
                    _numCyclicChecksFailed = 0;
                    _lastReadyToUpload = DateTime.Now;
                }
            }
            // Raised after leaving the lock, so handlers run without holding Lock. The sender is
            // null because the class is static.
            var handler = StatisticReadyToUpload;
            if (args != null && handler != null)
            {
                handler(null, args);
            }
        }
    }
}
