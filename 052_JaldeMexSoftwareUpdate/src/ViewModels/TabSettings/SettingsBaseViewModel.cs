/*
 * Base for settings view models, holding a title, an optional list of settings and a ViewEnabled
 * flag. Both constructors subscribe to the static DownloadManager worker events. While a download
 * worker runs, the view is disabled and the shared TabSettingsViewModel shows its
 * settings-disabled text box, and both are restored when the worker completes. ResetSettings
 * copies each setting's default into its value.
 */
using System.Collections.ObjectModel;
using System.Windows;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings {
   public class SettingsBaseViewModel : BaseViewModel, ISettingsViewModel {
      #region fields

      private bool _viewEnabled;

      #endregion

      #region constructors

      public SettingsBaseViewModel(string title, Collection<ISettingsProperty> settings) {
         this.Settings = new ObservableCollection<ISettingsProperty>(settings);
         this.Title    = title;
         _viewEnabled  = true;

         DownloadManager.DownloadWorkerCompleted += this.DownloadManager_DownloadWorkerCompleted;
         DownloadManager.DownloadWorkerStarted   += this.DownloadManager_DownloadWorkerStarted;
      }

      /// <summary>
      /// Leaves Settings null, which ResetSettings checks for.
      /// </summary>
      public SettingsBaseViewModel(string title) {
         this.Title   = title;
         _viewEnabled = true;

         DownloadManager.DownloadWorkerCompleted += this.DownloadManager_DownloadWorkerCompleted;
         DownloadManager.DownloadWorkerStarted   += this.DownloadManager_DownloadWorkerStarted;
      }

      #endregion

      #region properties

      public string Title { get; set; }

      public bool ViewEnabled {
         get {
            return _viewEnabled;
         }
         set {
            _viewEnabled = value;
            OnPropertyChanged("ViewEnabled");
         }
      }

      #endregion

      #region methods
      /// <summary>
      /// Reset settings for current tab in registry.
      /// </summary>
      public virtual void ResetSettings() {

         // Null when the title-only constructor was used; then there is nothing to reset.
         if(this.Settings != null)
         {
            foreach(ISettingsProperty setting in this.Settings)
            {
              // For a RegistrySetting this write goes to the registry.
              setting.SettingsValue = setting.DefaultValue;
            }

         }
      }

      #endregion

      #region properties

      public ObservableCollection<ISettingsProperty> Settings { get; set; }

      #endregion

      #region event handler

      /// <summary>
      /// Started and completed each set the state outright, without counting, so one completion
      /// re-enables the view.
      /// </summary>
      private void DownloadManager_DownloadWorkerStarted(object sender, System.EventArgs e) {
         ViewEnabled = false;
         TabSettingsViewModel.Instance.VisibilityOfSettingsDisabledTextbox = Visibility.Visible;
      }

      private void DownloadManager_DownloadWorkerCompleted(object sender, System.EventArgs e) {
         ViewEnabled = true;
         TabSettingsViewModel.Instance.VisibilityOfSettingsDisabledTextbox = Visibility.Collapsed;
      }

      #endregion
   }
}
