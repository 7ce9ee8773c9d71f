/*
 * Builds the update program's window in code: a tab control whose tabs are bound to singleton view
 * models. It also serves the tray and background logic through ISesuMainWindow. Closing is
 * cancelled and turned into hiding, so the single instance stays alive and ShowWindow can bring it
 * back. Downloads and installs go through DownloadManager into the download folder chosen in the
 * settings, with UpdateManagerPersistent recording which updates are seen and fully downloaded.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using JaldeMex.SoftwareUpdate.ViewModels.TabHiddenUpdates;
using JaldeMex.SoftwareUpdate.ViewModels.TabSettings;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// The main window of the update program: the tabs Updates, Hidden updates, Settings and the
    /// Tests tab (hidden until asked for on the command line). Closing only hides it; the program
    /// goes on in the tray.
    /// </summary>
    public class MainWindow : Window, ISesuMainWindow
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly TabItem _tabUpdates;
        private readonly TabItem _tabHiddenUpdates;
        private readonly TabItem _tabSettings;
        private readonly TabItem _tabTests;
        private readonly ListBox _settingsCategories = new ListBox();

        public MainWindow()
        {
            // Instance is set before anything else; IsMainWindowClosed and other callers reach the
            // window through it, and any later window replaces it.
            Instance = this;
            Title = Properties.Resources.General_SesuProductName;
            Width = 800;
            Height = 600;

            var updatesList = new ListBox { DisplayMemberPath = "Title" };
            // The list is bound to the view model's Updates, so refreshing that view model
            // refreshes this tab.
            updatesList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Updates") { Source = TabUpdatesViewModel.Instance });
            _tabUpdates = new TabItem { Header = "Updates", Content = updatesList };

            // Stays collapsed until UnhideHiddenUpdateTab is called.
            _tabHiddenUpdates = new TabItem
            {
                Header = "Hidden updates",
                Content = new TabHiddenUpdates { DataContext = TabHiddenUpdatesViewModel.Instance },
                Visibility = Visibility.Collapsed
            };

            _settingsCategories.DisplayMemberPath = "Title";
            _settingsCategories.ItemsSource = TabSettingsViewModel.Instance.Settings;
            // The category list is disabled whenever the view model's CategoryListboxEnable is
            // false.
            _settingsCategories.SetBinding(IsEnabledProperty, new Binding("CategoryListboxEnable") { Source = TabSettingsViewModel.Instance });
            _tabSettings = new TabItem { Header = "Settings", Content = _settingsCategories };

            // Collapsed until UnhideTestTab is called.
            _tabTests = new TabItem { Header = "Tests", Content = new TabTests(), Visibility = Visibility.Collapsed };

            _tabs.Items.Add(_tabUpdates);
            _tabs.Items.Add(_tabHiddenUpdates);
            _tabs.Items.Add(_tabSettings);
            _tabs.Items.Add(_tabTests);
            Content = _tabs;
        }

        public static MainWindow Instance { get; private set; }

        /// <summary>
        /// True while no main window is shown.
        /// </summary>
        public static bool IsMainWindowClosed
        {
            // True both before any window exists and while the window is hidden or not yet shown.
            get { return Instance == null || !Instance.IsVisible; }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object, and with it Instance, alive after the user
            // closes it.
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Lets the user switch tabs, or keeps them on the current one (while an input is invalid).
        /// </summary>
        public void MainWindowTabEnable(bool enable)
        {
            foreach (TabItem tab in _tabs.Items)
            {
                // With enable false, only the selected tab stays enabled, so the user cannot leave
                // it; with true, every tab is enabled.
                tab.IsEnabled = enable || tab.IsSelected;
            }
        }

        public void HideHiddenUpdateTab()
        {
            _tabHiddenUpdates.Visibility = Visibility.Collapsed;
        }

        public void UnhideHiddenUpdateTab()
        {
            _tabHiddenUpdates.Visibility = Visibility.Visible;
        }

        public void ShowDownloadSettings()
        {
            // false leaves the updates' seen state unchanged.
            ShowWindow(false);
            _tabs.SelectedItem = _tabSettings;
            _settingsCategories.SelectedItem = TabSettingsViewModel.Instance.DownloadSettings;
        }

        #region ISesuMainWindow

        public IntPtr GetWindowHandle()
        {
            // The handle is zero until the native window has been created, which happens when the
            // window is first shown.
            return new WindowInteropHelper(this).Handle;
        }

        public void ShowWindow(bool setAllUpdatesToAlreadySeen)
        {
            if (setAllUpdatesToAlreadySeen)
            {
                // Every available update is marked seen before the refresh, so the refreshed list
                // shows them as seen.
                foreach (var update in UpdateManager.AvailableUpdates)
                {
                    UpdateManagerPersistent.SetToAlreadySeen(update);
                }
            }
            TabUpdatesViewModel.Instance.RefreshGui(UpdateManager.LastCheckForUpdatesResult);
            Show();
            // Show alone does not restore a minimized window, so its state is reset before it is
            // activated.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }

        public void UnhideTestTab()
        {
            _tabTests.Visibility = Visibility.Visible;
        }

        public void ShowAbout()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            MessageBox.Show(this, Properties.Resources.General_SesuProductName + "\n" + version, Properties.Resources.Systray_About);
        }

        public void ShowProxySettings()
        {
            ShowWindow(false);
            _tabs.SelectedItem = _tabSettings;
            _settingsCategories.SelectedItem = TabSettingsViewModel.Instance.ProxySettings;
        }

        public void StartDownload()
        {
            // The result is ignored: while a run is still going on, nothing starts.
            DownloadManager.StartDownloads(UpdateManager.AvailableUpdates, TabSettingsViewModel.Instance.DownloadSettings.DownloadLocation.FullName);
        }

        /// <summary>
        /// Starts the downloaded file of the update; an update not downloaded yet is downloaded
        /// first.
        /// </summary>
        public void StartInstall(string updateId)
        {
            // Only the currently available updates are searched; an unknown id is logged and
            // ignored.
            var update = UpdateManager.AvailableUpdates.FirstOrDefault(u => u.Id == updateId);
            if (update == null)
            {
                Global.Log.Error("StartInstall: no update with id " + updateId);
                return;
            }
            if (!UpdateManagerPersistent.IsFullyDownloaded(update))
            {
                // This call only starts the download; once it is recorded as fully downloaded, a
                // later call starts the file.
                DownloadManager.StartDownloads(new[] { update }, TabSettingsViewModel.Instance.DownloadSettings.DownloadLocation.FullName);
                return;
            }
            // The downloaded file is started through the shell.
            Process.Start(UpdateManagerPersistent.GetDownloadedFile(update));
        }

        public void CheckAgainForUpdates()
        {
            UpdateManager.ForceCyclicCheck();
        }

        /// <summary>
        /// No background check while downloads run.
        /// </summary>
        public bool IsBackgroundCheckForUpdatesAllowed()
        {
            // The background check may run only while DownloadManager is idle.
            return !DownloadManager.IsBusy;
        }

        public CultureInfo GetPreferredGuiCulture()
        {
            return TabSettingsViewModel.Instance.LanguageSettings.PreferredCulture;
        }

        public bool StartAllImplicitAllowedDownloads()
        {
            // With automatic download switched off in the settings, nothing starts and the result
            // is false.
            if (!TabSettingsViewModel.Instance.DownloadBehaviour.IsCheckedAutomaticDownload)
            {
                return false;
            }
            var allowed = UpdateManager.AvailableUpdates.Where(UpdateManagerPersistent.IsAllowedForImplicitDownload).ToList();
            // False also when no update is allowed for implicit download or when a download run is
            // still busy.
            return allowed.Count > 0 &&
                   DownloadManager.StartDownloads(allowed, TabSettingsViewModel.Instance.DownloadSettings.DownloadLocation.FullName);
        }

        #endregion
    }
}
