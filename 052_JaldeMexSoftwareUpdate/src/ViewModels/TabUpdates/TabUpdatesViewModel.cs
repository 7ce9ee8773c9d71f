using System.Collections.ObjectModel;
using JaldeMex.SesuBrick;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabUpdates
{
    /// <summary>
    /// View model of the updates tab: the updates of the last check that are not hidden.
    /// </summary>
    public class TabUpdatesViewModel : BaseViewModel
    {
        private static TabUpdatesViewModel _instance;

        private TabUpdatesViewModel()
        {
            Updates = new ObservableCollection<ISesuUpdate>();
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public static TabUpdatesViewModel Instance
        {
            get { return _instance ?? (_instance = new TabUpdatesViewModel()); }
        }

        public ObservableCollection<ISesuUpdate> Updates { get; private set; }

        public CheckForUpdatesResult LastResult { get; private set; }

        /// <summary>
        /// Set when the user chose to download although the download location breaks the disk
        /// space rule.
        /// </summary>
        public bool StartDownloadAnyway { get; set; }

        /// <summary>
        /// Downloads the updates the tab shows into the download location.
        /// </summary>
        public bool AddUpdatesToQueueAndStartDownload()
        {
            return DownloadManager.StartDownloads(Updates,
                TabSettings.TabSettingsViewModel.Instance.DownloadSettings.DownloadLocation.FullName);
        }

        /// <summary>
        /// Shows the updates the UpdateManager holds now and the result that caused the refresh.
        /// </summary>
        public void RefreshGui(CheckForUpdatesResult result)
        {
            LastResult = result;
            Updates.Clear();
            foreach (var update in UpdateManager.AvailableUpdates)
            {
                Updates.Add(update);
            }
            OnPropertyChanged("Updates");
            OnPropertyChanged("LastResult");
        }
    }
}
