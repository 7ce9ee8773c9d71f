/*
 * Keeps one named setting in the registry with a string default. The public properties forward to
 * explicit ISettingsProperty members. Reads go to the registry each time and pass DefaultValue
 * along. Writes store the value's text, log a warning if the write fails and still raise a change
 * notice. ResetSetting writes the default back, and DeleteSettingInRegistry removes the stored
 * value.
 */
using System;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;

namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings {
   public class RegistrySetting : BaseViewModel, ISettingsProperty {
      #region fields

      private string _defaultValue;

      public RegistrySetting(string registryName, string defaultValue) {
         SettingsName = registryName;
         DefaultValue = defaultValue;
      }

      public string SettingsName {
          get { return ((ISettingsProperty)(this)).SettingsName; }
          set { ((ISettingsProperty)(this)).SettingsName = value; }
      }

      public string SettingsValue {
         get { return ((ISettingsProperty)(this)).SettingsValue; }
         set { ((ISettingsProperty)(this)).SettingsValue = value; }
      }

      public string DefaultValue {
          get { return ((ISettingsProperty)(this)).DefaultValue; }
          set { ((ISettingsProperty)(this)).DefaultValue = value; }
      }

      #endregion

      #region explicit interface implemenetations

      string ISettingsProperty.SettingsName { get; set; }

      object ISettingsProperty.SettingsValue {
         // Not cached: each read calls the registry, so changes made elsewhere are seen on the
         // next read.
         get { return RegistryUtilities.ReadSettingFromRegistry(SettingsName, this.DefaultValue); }
         set {
             // Set to empty string if value == null. Otherwaise conversion could fail on unknown value.
             if (value == null)
             {
                 // Null is stored as an empty string so ToString can be called below.
                 value = string.Empty;
             }

             // write setting to registry
             if (!RegistryUtilities.WriteSettingToRegistry(SettingsName, value.ToString()))
             {
                 Global.Log.Warn("Could not write Value: " + value + "into setting: " + SettingsName);
             }

             // Raised even when the write failed, so bound views re-read what the registry holds.
             this.OnPropertyChanged("SettingsValue");
         }
      }

      dynamic ISettingsProperty.DefaultValue {
          get { return this._defaultValue; }
          set { this._defaultValue = value;}
      }

      #endregion

      /// <summary>
      /// Set property SettingsValue to property DefaultValue
      /// </summary>
      public void ResetSetting()
      {
          // Goes through the SettingsValue setter, so the default is written to the registry.
          this.SettingsValue = this.DefaultValue;
      }

      /// <summary>
      /// Delete registry setting for this setting.
      /// </summary>
      public void DeleteSettingInRegistry() {
         // Failures are logged and swallowed; the caller carries on either way.
         try
         {
            RegistryUtilities.DeleteSettingsValueInRegistry(this.SettingsName);
         } catch(Exception ex)
         {
             Global.Log.Error("Could not delete registry value '" + this.SettingsName + "', exception was:" + ex.ToString());
         }
      }
   }
}
