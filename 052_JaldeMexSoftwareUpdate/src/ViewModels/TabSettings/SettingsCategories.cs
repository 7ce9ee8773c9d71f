/*
 * Defines the categories of the settings tab. Each is a SettingsBaseViewModel built from a title
 * and its RegistrySetting objects, plus typed views over the stored strings. The setting objects
 * are static, so every instance of a category shares them. The strings become a CultureInfo,
 * TimeSpans in hours, a DirectoryInfo or a bool. Each falls back to a default when the stored
 * value is empty, and the hour periods also fall back when the value is not a positive number.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using JaldeMex.SesuBrick;
using JaldeMex.SoftwareUpdate.Properties;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings
{
    /// <summary>
    /// The language the update windows show; empty means the language of Windows.
    /// </summary>
    public class LanguageSettingsViewModel : SettingsBaseViewModel
    {
        /// <summary>
        /// The empty default lets PreferredCulture follow Windows until a language is chosen.
        /// </summary>
        private static readonly RegistrySetting LanguageSetting = new RegistrySetting("Language", string.Empty);

        public LanguageSettingsViewModel()
            : base(Resources.SettingsTab_Language, new Collection<ISettingsProperty> { LanguageSetting })
        {
        }

        public CultureInfo PreferredCulture
        {
            get
            {
                var name = LanguageSetting.SettingsValue;
                // A non-empty name goes to CultureInfo as it is, and an unknown name makes the
                // constructor throw CultureNotFoundException.
                return string.IsNullOrEmpty(name) ? CultureInfo.CurrentUICulture : new CultureInfo(name);
            }
        }
    }

    /// <summary>
    /// How often the user is told about updates and how long at most until the next check, in
    /// hours.
    /// </summary>
    public class NotificationSettingsViewModel : SettingsBaseViewModel, INotificationSettings
    {
        /// <summary>
        /// The defaults are hour counts stored as strings, which Hours parses with the invariant
        /// culture.
        /// </summary>
        private static readonly RegistrySetting NewCriticalUpdateHours = new RegistrySetting("NewCriticalUpdatePeriodHours", "4");
        private static readonly RegistrySetting AvailableCriticalUpdateHours = new RegistrySetting("AvailableCriticalUpdatePeriodHours", "24");
        private static readonly RegistrySetting NewNormalUpdateHours = new RegistrySetting("NewNormalUpdatePeriodHours", "8");
        private static readonly RegistrySetting SleepHours = new RegistrySetting("SleepPeriodHours", "1");
        private static readonly RegistrySetting MaxHoursToNextCheck = new RegistrySetting("MaxHoursToNextCheckForUpdates", "168");

        public NotificationSettingsViewModel()
            : base(Resources.SettingsTab_Notification, new Collection<ISettingsProperty>
            {
                NewCriticalUpdateHours, AvailableCriticalUpdateHours, NewNormalUpdateHours, SleepHours, MaxHoursToNextCheck
            })
        {
        }

        public TimeSpan NewCriticalUpdatePeriod { get { return Hours(NewCriticalUpdateHours); } }
        public TimeSpan AvailableCriticalUpdatePeriod { get { return Hours(AvailableCriticalUpdateHours); } }
        public TimeSpan NewNormalUpdatePeriod { get { return Hours(NewNormalUpdateHours); } }
        public TimeSpan SleepPeriod { get { return Hours(SleepHours); } }
        public TimeSpan MaxTimeToNextCheckForUpdates { get { return Hours(MaxHoursToNextCheck); } }

        public event EventHandler SettingsChanged;

        /// <summary>
        /// SettingsChanged is raised after the base reset, so subscribers that read the periods see
        /// the values that reset left.
        /// </summary>
        public override void ResetSettings()
        {
            base.ResetSettings();
            var handler = SettingsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A stored value that is no positive number counts as the default.
        /// </summary>
        private static TimeSpan Hours(RegistrySetting setting)
        {
            double hours;
            // Example: "0.5" gives 30 minutes, while "abc", "0" or "-2" fall back, so
            // NewCriticalUpdateHours would give 4 hours. Because of the invariant culture, "1.5"
            // means one and a half under every Windows locale, and "1,5" fails and falls back.
            if (!double.TryParse(setting.SettingsValue, NumberStyles.Float, CultureInfo.InvariantCulture, out hours) || hours <= 0)
            {
                // All defaults given above are plain numbers, so this parse succeeds for them.
                hours = double.Parse(setting.DefaultValue, CultureInfo.InvariantCulture);
            }
            return TimeSpan.FromHours(hours);
        }
    }

    /// <summary>
    /// The folder updates are downloaded to.
    /// </summary>
    public class DownloadLocationSettingProperty : RegistrySetting
    {
        public DownloadLocationSettingProperty()
            : base("DownloadLocation", DefaultDownloadLocation)
        {
        }

        public static string DefaultDownloadLocation
        {
            get { return Constants.SesuLocalDownloadDirectory; }
        }
    }

    public class DownloadSettingsViewModel : SettingsBaseViewModel
    {
        private static readonly DownloadLocationSettingProperty DownloadLocationSetting = new DownloadLocationSettingProperty();

        public DownloadSettingsViewModel()
            : base(Resources.SettingsTab_Download, new Collection<ISettingsProperty> { DownloadLocationSetting })
        {
        }

        public DirectoryInfo DownloadLocation
        {
            get
            {
                var path = DownloadLocationSetting.SettingsValue;
                // An empty stored path falls back to the local download directory, and a set path
                // is not checked for existence here.
                return new DirectoryInfo(string.IsNullOrEmpty(path) ? DownloadLocationSettingProperty.DefaultDownloadLocation : path);
            }
        }
    }

    /// <summary>
    /// Whether connections go through the proxy the user set (RegistryUtilities.GetProxyDescription).
    /// </summary>
    public class ProxySettingViewModel : SettingsBaseViewModel
    {
        /// <summary>
        /// Public so other code can read the flag directly; it is stored as the text "False" or
        /// "True".
        /// </summary>
        public static readonly RegistrySetting ProxyEnabledSetting = new RegistrySetting("ProxyEnabled", "False");

        public ProxySettingViewModel()
            : base("Proxy", new Collection<ISettingsProperty> { ProxyEnabledSetting })
        {
        }
    }

    /// <summary>
    /// The user's consent to send usage data (improvement program); off until the user agrees.
    /// </summary>
    public class ImprovementProgramSetting : RegistrySetting
    {
        public ImprovementProgramSetting()
            : base("ImprovementProgram", "False")
        {
        }

        public bool IsActivated
        {
            // The comparison ignores case, so "true" or "TRUE" also count, and any other text,
            // including empty, means not activated.
            get { return string.Equals(SettingsValue, "True", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
