/*
 * Implements INotificationSettings with fixed periods: 4 hours for a new critical update, 24 hours
 * for an available critical one, 8 hours for a normal one, a 1-hour sleep and at most 7 days until
 * the next check. Every getter builds a new TimeSpan.
 */
using System;

namespace JaldeMex.SoftwareUpdate
{
    public class MockupNotificationSettings : INotificationSettings
    {
        public TimeSpan NewCriticalUpdatePeriod
        {
            get { return new TimeSpan(4, 0, 0); }
        }
        public TimeSpan AvailableCriticalUpdatePeriod
        {
            get { return new TimeSpan(24, 0, 0); }
        }
        public TimeSpan NewNormalUpdatePeriod
        {
            get { return new TimeSpan(8, 0, 0); }
        }
        public TimeSpan SleepPeriod
        {
            get { return new TimeSpan(1, 0, 0); }
        }
        public TimeSpan MaxTimeToNextCheckForUpdates
        {
            get { return new TimeSpan(7, 0, 0, 0); }
        }

        /// <summary>
        /// Stores the handlers that the custom add and remove accessors below pass in; nothing in
        /// this class ever raises it.
        /// </summary>
        private event EventHandler SettingsChangedByMe;
        public event EventHandler SettingsChanged
        {
            add { SettingsChangedByMe += value; }
            remove { SettingsChangedByMe -= value; }
        }
        /// <summary>
        /// Only reads the private event and has no caller in this class.
        /// </summary>
        private void AvoidCompilerWarning()
        {
            if (SettingsChangedByMe != null)
            {
                Console.WriteLine("Dummy");
            }
        }
    }
}
