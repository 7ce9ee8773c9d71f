/*
 * Exposes five update-timing periods, plus an event that listeners subscribe to so they learn when
 * these settings change.
 */
using System;

namespace JaldeMex.SoftwareUpdate
{
    public interface INotificationSettings
    {
        TimeSpan NewCriticalUpdatePeriod { get; }
        TimeSpan AvailableCriticalUpdatePeriod { get; }
        TimeSpan NewNormalUpdatePeriod { get; }
        TimeSpan SleepPeriod { get; }
        TimeSpan MaxTimeToNextCheckForUpdates { get; }

        event EventHandler SettingsChanged;
    }
}
