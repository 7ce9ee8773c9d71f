using System;
using JaldeMex.SoftwareUpdate.Properties;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings
{
    public class DownloadBehaviourViewModel : SettingsBaseViewModel, IDownloadSettings
    {
        /// <summary>
        /// These are static, so all instances and the static size methods below share the same
        /// three setting objects.
        /// </summary>
        private static readonly AutomaticDownloadSettingProperty AutomaticDownloadSettingProperty = new AutomaticDownloadSettingProperty();
        private static readonly DownloadBigFilesAllowedSettingProperty DownloadBigFilesAllowedSettingProperty = new DownloadBigFilesAllowedSettingProperty();
        private static readonly DownloadBigFilesLimitSettingProperty DownloadBigFilesLimitSettingProperty = new DownloadBigFilesLimitSettingProperty();

        /// <summary>
        /// A snapshot of the registry value, taken when the instance is created.
        /// </summary>
        private string _downloadBigFilesLimit = DownloadBigFilesLimitSettingProperty.SettingsValue;

        #region fields

        private bool _behaviorSwitchesEnabled = true;
        private System.Windows.Visibility _errorBorderVisibility = System.Windows.Visibility.Collapsed;
        private string _errorText = string.Empty;

        /// <summary>
        /// Constructor for creating DownloadBehaviourViewModel
        /// </summary>
        public DownloadBehaviourViewModel() : base(Resources.SettingsTab_DownloadBehaviour,
           new System.Collections.ObjectModel.Collection<ISettingsProperty>() {
                AutomaticDownloadSettingProperty,
                DownloadBigFilesAllowedSettingProperty,
                DownloadBigFilesLimitSettingProperty
             })
        {
            // The callback is a static method, so it stays valid however many instances exist. It
            // is only registered once an instance has been constructed.
            UpdateManagerPersistent.GetMaxImplicitDownloadSizeCallback = GetMaxImplicitDownloadSize;
        }
      #endregion

      #region methods


      /// <summary>
      /// Save setting downloading activated in registry.
      /// </summary>
      /// <returns>
      /// True if the current download setting is set to Init, otherwise false
      /// </returns>
      public bool InitializeAutomaticDownloadSetting() {
         // True only on the first run, when the registry value was missing and has just been
         // written as Init.
         bool settingsValueNeedsInit = AutomaticDownloadSettingProperty.Initialize();

         return settingsValueNeedsInit;
      }

      #endregion

      #region properties

      /// <summary>
      /// Defines if automatically downloading of new software updates is activated.
      /// </summary>
      public bool IsCheckedAutomaticDownload {
         get { return AutomaticDownloadSettingProperty.IsActivated; }
         set {
            AutomaticDownloadSettingProperty.IsActivated = value;
            OnPropertyChanged("IsCheckedAutomaticDownload");
         }
      }

      /// <summary>
      /// Controls if Downloading of large files is activated.
      /// </summary>
      public bool IsCheckedDownloadBigFilesAllowed {
         get { return DownloadBigFilesAllowedSettingProperty.IsActivated; }
         set {
            DownloadBigFilesAllowedSettingProperty.IsActivated = value;

            // Order matters here. The limit setter writes the default into the registry, and the
            // delete afterwards removes that entry, so later reads fall back to the default
            // "1500". In the reverse order the entry would be written back.
            if (value)
            {
               // Reset limit value to default.
               this.DownloadBigFilesLimit = DownloadBigFilesLimitSettingProperty.DefaultValue;
               // Reset entry in the registry to default value.
               DownloadBigFilesLimitSettingProperty.DeleteSettingInRegistry();

               this.OnPropertyChanged("DownloadBigFilesLimit");
            }
            this.OnPropertyChanged("IsCheckedDownloadBigFilesAllowed");
         }
      }

      /// <summary>
      /// Size limit in MB for downloading large files.
      /// </summary>
      public string DownloadBigFilesLimit {
         get { return this._downloadBigFilesLimit; }
         set {

            // The raw text is stored first so an invalid entry stays in the box for correction.
            this._downloadBigFilesLimit = value;

            int downloadBigFilesLimit;
            bool success = int.TryParse(value, out downloadBigFilesLimit);

            // Only positive whole numbers in int range are saved, normalised by ToString (for
            // example "0015" becomes "15"). Zero, negative, empty, null, non-numeric or
            // overflowing text is not saved, and it locks the category list and main window tabs
            // until corrected.
            if (success && (downloadBigFilesLimit > 0))
            {
               this._downloadBigFilesLimit         = downloadBigFilesLimit.ToString();
               DownloadBigFilesLimitSettingProperty.SettingsValue = this._downloadBigFilesLimit;

               this.ErrorText                 = string.Empty;
               this.ErrorBorderVisibility     = System.Windows.Visibility.Collapsed;

               this.EnableInputOutside();
            } else
            {
               this.ErrorText             = Resources.ValidationRule_NumericValue;
               this.ErrorBorderVisibility = System.Windows.Visibility.Visible;

               this.DisableInputOutside();
            }
            this.OnPropertyChanged("DownloadBigFilesLimit");
         }
      }


      /// <summary>
      /// Enable input of download behaviour switches.
      /// </summary>
      private void EnableInputOutside()
      {
          // Enable display of input at category data in tab setttings
          if (System.Windows.Application.Current != null)
          {
              // Skipped when no WPF Application is running, in which case only the local switch
              // state changes.
              TabSettingsViewModel.Instance.CategoryListboxEnable = true;
              MainWindow.Instance.MainWindowTabEnable(true);
          }

          this._behaviorSwitchesEnabled = true;
          this.OnPropertyChanged("BehaviorSwitchesEnabled");

      }

        /// <summary>
        /// Disable input of download behaviour switches.
        /// </summary>
        private void DisableInputOutside()
        {
            // Disable display of input at category data in tab setttings
            if (System.Windows.Application.Current != null)
            {
                TabSettingsViewModel.Instance.CategoryListboxEnable = false;
                MainWindow.Instance.MainWindowTabEnable(false);
            }

            this._behaviorSwitchesEnabled = false;
            this.OnPropertyChanged("BehaviorSwitchesEnabled");
        }

        /// <summary>
        /// Indicates if the download behaviour switches are enabled.
        /// </summary>
        public bool BehaviorSwitchesEnabled {
            get { return this._behaviorSwitchesEnabled; }
        }

        /// <summary>
        /// This property contains the control visibility for highlighting a error.
        /// </summary>
        public System.Windows.Visibility ErrorBorderVisibility {
            get { return this._errorBorderVisibility; }
            set {
                this._errorBorderVisibility = value;
                this.OnPropertyChanged("ErrorBorderVisibility");
            }
        }

        /// <summary>
        /// Properties with contents for error message text.
        /// </summary>
        public string ErrorText {
            get {
                return this._errorText;
            }
            set {
                this._errorText = value;
                this.OnPropertyChanged("ErrorText");
            }
        }
      #endregion

        #region methods

        /// <summary>
        /// Reset settings for current view model in registry.
        /// </summary>
        public override void ResetSettings()
        {
            // The base writes every default into the registry first. The limit setter then reads
            // it back and revalidates it, which clears any error lock left by an invalid entry.
            base.ResetSettings();

            // Reset big file download limit.
            this.DownloadBigFilesLimit = DownloadBigFilesLimitSettingProperty.SettingsValue;

            // The automatic and big-file switches read the registry directly, so only change
            // notifications are needed for them.
            OnPropertyChanged("IsCheckedAutomaticDownload");
            OnPropertyChanged("IsCheckedDownloadBigFilesAllowed");
        }

        #endregion

        /// <summary>
        /// Indicates if downloading of big files is restricted.
        /// </summary>
        /// <returns>True if the big file download is restricted, otherwise False</returns>
        public static bool IsImplicitDownloadSizeRestricted()
        {
            var downloadBigFilesAllowedSetting = DownloadBigFilesAllowedSettingProperty.SettingsValue;

            // Only the exact string "False" restricts; any other stored value means unrestricted.
            return (downloadBigFilesAllowedSetting == DownloadBigFilesAllowedSettingProperty.ValueFalse);
        }

        /// <summary>
        /// Gets the maximum implicit download size.
        /// </summary>
        /// <returns>The maximum size in bytes.</returns>
        public static Int64 GetMaxImplicitDownloadSize()
        {
            // Int64.MaxValue means no limit. It is kept when downloads are unrestricted or when
            // the stored limit is not a positive number.
            Int64 limitValue = Int64.MaxValue;

            if (IsImplicitDownloadSizeRestricted())
            {
                string downloadBigFilesLimitSetting = DownloadBigFilesLimitSettingProperty.SettingsValue;

                Int64 downloadBigFilesLimit;
                bool success = Int64.TryParse(downloadBigFilesLimitSetting, out downloadBigFilesLimit);

                if (success && (downloadBigFilesLimit > 0))
                {
                    const Int64 bytesPerMB = 1024 * 1024;
                    // The stored value is in MB: 1500 becomes 1500 * 1,048,576 = 1,572,864,000
                    // bytes. Values the UI can save stay within int range, so the product fits in
                    // Int64.
                    limitValue = downloadBigFilesLimit * bytesPerMB;
                }
            }

            return limitValue;
        }

   }
}
