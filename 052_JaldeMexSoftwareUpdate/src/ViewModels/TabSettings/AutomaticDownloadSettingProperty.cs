namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings {
   /// <summary>
   /// Stored values are "True", "False", "Init" (written on first run) and the default "Reset"
   /// (written on reset).
   /// </summary>
   public class AutomaticDownloadSettingProperty : RegistrySetting {
      //Used when activated
      private const string ValueTrue = "True";
      //Used when NOT activated
      private const string ValueFalse = "False";

      /// <summary>
      /// Used if this value is not set in registry before.
      /// </summary>
      private const string ValueInit = "Init";

      /// <summary>
      /// Used if this value is set in the registry, but has an empty value. 
      /// Redirect to default value.
      /// </summary>
      private const string ValueReset = "Reset";

      /// <summary>
      /// Constructor of class AutomaticDownloadSettingProperty
      /// </summary>
      public AutomaticDownloadSettingProperty()
         : base(RegistryKeys.RegistryKeyAutomaticDownloadSetting, ValueReset) {
      }

      /// <summary>
      /// Set value of AutomaticDownloadSetting in the registry to "init" if it is not already set.
      /// </summary>
      /// <returns>True if the value has been set, false if the value already existed.</returns>
      public bool Initialize()
      {
          bool settingNeedsInit = false;

          // Check for existence.
          if (!RegistryUtilities.ValueExistInRegistry(SettingsName))
          {
              // If not exist, init the value.
              RegistryUtilities.WriteSettingToRegistry(SettingsName, ValueInit);
              settingNeedsInit = true;
          }

          return settingNeedsInit;
      }

      /// <summary>
      /// Read value of this settings property and interprets this to return a bool value.
      /// </summary>
      public bool IsActivated {
          get
          {
              string currentSettingsValue = SettingsValue;
              // Anything except the exact string "False" counts as activated, including "Init",
              // "Reset", empty and a missing value.
              return currentSettingsValue == null || currentSettingsValue != ValueFalse;
          }
          set {
              this.SettingsValue = value ? ValueTrue : ValueFalse;
          }
      }
   }
}
