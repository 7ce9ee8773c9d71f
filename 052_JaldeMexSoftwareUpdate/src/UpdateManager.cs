/*
 * Keeps the result of the last update check in static state that one lock guards. CheckForUpdates
 * asks the server, replaces the fetched list and then calls PrepareFetchedUpdatesForUse to split
 * it into available and hidden lists. It then records the outcome and, on success, the end time,
 * and refreshes the updates tab if that view model exists. The timer handler and ForceCyclicCheck
 * both run CheckForUpdates and pass its result to the statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using JaldeMex.SesuBrick;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Checks the update server for updates of the software update program itself and keeps the
    /// result: the updates found, split into available and hidden ones.
    /// </summary>
    public static class UpdateManager
    {
        /// <summary>
        /// Guards all three lists; the public getters return copies taken under it, so callers can
        /// iterate without holding the lock.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// Raw result of the last successful server call, replaced as a whole on each success
        /// rather than appended to.
        /// </summary>
        private static List<ISesuUpdate> _fetchedUpdates = new List<ISesuUpdate>();
        private static List<ISesuUpdate> _availableUpdates = new List<ISesuUpdate>();
        private static List<ISesuUpdate> _hiddenUpdates = new List<ISesuUpdate>();

        static UpdateManager()
        {
            // Until a check has run, the result reads as Failed and the success time stays null,
            // so the first timer tick always checks.
            LastCheckForUpdatesResult = CheckForUpdatesResult.Failed;
        }

        public static List<ISesuUpdate> AvailableUpdates
        {
            // Each read allocates a new copy, so a caller's changes never reach the stored list.
            get { lock (Lock) { return new List<ISesuUpdate>(_availableUpdates); } }
        }

        public static List<ISesuUpdate> HiddenUpdates
        {
            get { lock (Lock) { return new List<ISesuUpdate>(_hiddenUpdates); } }
        }

        public static bool HasCriticalUpdates
        {
            // Only available updates count, so a hidden update of High severity does not make this
            // true.
            get { return AvailableUpdates.Any(u => u.Severity == SeverityType.High); }
        }

        public static CheckForUpdatesResult LastCheckForUpdatesResult { get; private set; }

        public static DateTime? LastSuccessfulCheckForUpdatesEndTime { get; private set; }

        /// <summary>
        /// Splits the updates of the last check into available and hidden ones, as the user set
        /// them.
        /// </summary>
        public static void PrepareFetchedUpdatesForUse()
        {
            lock (Lock)
            {
                // IsHidden runs twice per update; each update lands in exactly one list as long as
                // it answers the same both times.
                _availableUpdates = _fetchedUpdates.Where(u => !UpdateManagerPersistent.IsHidden(u)).ToList();
                _hiddenUpdates = _fetchedUpdates.Where(UpdateManagerPersistent.IsHidden).ToList();
            }
        }

        /// <summary>
        /// Asks the update server (the one the registry names) for updates of this program.
        /// </summary>
        public static CheckForUpdatesResult CheckForUpdates()
        {
            CheckForUpdatesResult result;
            try
            {
                using (var connect = new SesuConnect())
                {
                    // Without a main window, the server is asked in the current UI culture.
                    var culture = LaunchManager.MainWindow != null
                        ? LaunchManager.MainWindow.GetPreferredGuiCulture()
                        : System.Globalization.CultureInfo.CurrentUICulture;
                    var updates = connect.GetUpdates(Constants.ProductCodeSesu, Global.GetSesuVersionForProfileUpload(),
                        NotificationServer.FromRegistry, culture);
                    lock (Lock)
                    {
                        _fetchedUpdates = updates.ToList();
                    }
                }
                PrepareFetchedUpdatesForUse();
                // Set only on success, so after a failure the next timer tick checks again.
                LastSuccessfulCheckForUpdatesEndTime = DateTime.Now;
                result = CheckForUpdatesResult.Success;
                Global.Log.Info("CheckForUpdates: " + AvailableUpdates.Count + " available, " + HiddenUpdates.Count + " hidden updates");
            }
            catch (NoConnectionException ex)
            {
                Global.Log.Warn("CheckForUpdates: no connection to the update server", ex);
                result = CheckForUpdatesResult.NoConnection;
            }
            catch (Exception ex)
            {
                Global.Log.Error("CheckForUpdates: exception caught", ex);
                result = CheckForUpdatesResult.Failed;
            }
            LastCheckForUpdatesResult = result;
            // The tab is refreshed only when its view model already exists.
            if (TabUpdatesViewModel.HasInstance)
            {
                TabUpdatesViewModel.Instance.RefreshGui(result);
            }
            return result;
        }

        /// <summary>
        /// The cyclic check: checks again when the last successful check is older than the
        /// settings' longest time between checks (or there was none).
        /// </summary>
        public static void FireCyclicCheckTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var settings = sender as INotificationSettings;
            // A sender that is not INotificationSettings gives a seven-day limit. Example: last
            // success three days ago, limit seven days, no check; no success yet, check.
            var maxTime = settings != null ? settings.MaxTimeToNextCheckForUpdates : TimeSpan.FromDays(7);
            var last = LastSuccessfulCheckForUpdatesEndTime;
            if (!last.HasValue || DateTime.Now - last.Value >= maxTime)
            {
                UpdateManagerStatistic.CountCyclicCheck(CheckForUpdates());
            }
        }

        public static void ForceCyclicCheck()
        {
            // Checks regardless of how long ago the last success was.
            UpdateManagerStatistic.CountCyclicCheck(CheckForUpdates());
        }

        public static void ResetLastSuccessfulCheckForUpdatesEndTime()
        {
            // With no success time, the next timer tick checks whatever the limit.
            LastSuccessfulCheckForUpdatesEndTime = null;
        }
    }
}
