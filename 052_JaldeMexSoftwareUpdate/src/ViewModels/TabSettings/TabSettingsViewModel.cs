/*
 * Keeps one shared settings view model that creates the five category view models once and lists
 * them in Settings in a fixed order. The two UI-state properties tell bound views about each
 * change through OnPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.Windows;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings
{
    /// <summary>
    /// View model of the settings tab: its categories, and whether the user may switch between
    /// them (not while an input is invalid) or change them (not while downloads run).
    /// </summary>
    public class TabSettingsViewModel : BaseViewModel
    {
        private static TabSettingsViewModel _instance;
        /// <summary>
        /// Starts true, so the category list is usable until something sets it to false.
        /// </summary>
        private bool _categoryListboxEnable = true;
        /// <summary>
        /// Starts hidden; a setter must change it before the notice shows.
        /// </summary>
        private Visibility _visibilityOfSettingsDisabledTextbox = Visibility.Collapsed;

        private TabSettingsViewModel()
        {
            LanguageSettings = new LanguageSettingsViewModel();
            NotificationSettings = new NotificationSettingsViewModel();
            DownloadBehaviour = new DownloadBehaviourViewModel();
            DownloadSettings = new DownloadSettingsViewModel();
            ProxySettings = new ProxySettingViewModel();
            // The collection holds the same objects as the five named properties, so a change made
            // through either is seen through both; the list order is this initializer's order.
            Settings = new ObservableCollection<SettingsBaseViewModel>
            {
                LanguageSettings, NotificationSettings, DownloadBehaviour, DownloadSettings, ProxySettings
            };
        }

        public static TabSettingsViewModel Instance
        {
            // The first read creates the instance and stores it; every later read returns that
            // same object, so all views share one set of settings.
            get { return _instance ?? (_instance = new TabSettingsViewModel()); }
        }

        public ObservableCollection<SettingsBaseViewModel> Settings { get; private set; }

        public LanguageSettingsViewModel LanguageSettings { get; private set; }
        public NotificationSettingsViewModel NotificationSettings { get; private set; }
        public DownloadBehaviourViewModel DownloadBehaviour { get; private set; }
        public DownloadSettingsViewModel DownloadSettings { get; private set; }
        public ProxySettingViewModel ProxySettings { get; private set; }

        public bool CategoryListboxEnable
        {
            get { return _categoryListboxEnable; }
            set
            {
                _categoryListboxEnable = value;
                // The change is raised on every set, even when the new value equals the old one.
                OnPropertyChanged("CategoryListboxEnable");
            }
        }

        public Visibility VisibilityOfSettingsDisabledTextbox
        {
            get { return _visibilityOfSettingsDisabledTextbox; }
            set
            {
                _visibilityOfSettingsDisabledTextbox = value;
                OnPropertyChanged("VisibilityOfSettingsDisabledTextbox");
            }
        }
    }
}
