/*
 * Registry-backed big-file download limit, defaulting to "1500", which the download behaviour code
 * multiplies by 1024 * 1024 as megabytes.
 */
namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings {
   public class DownloadBigFilesLimitSettingProperty : RegistrySetting {
      /// <summary>
      /// Constructor of class DownloadBigFilesLimitSettingProperty
      /// </summary>
      public DownloadBigFilesLimitSettingProperty()
         : base(RegistryKeys.RegistryKeyDownloadBigFilesLimitSetting, "1500") {
         }
   }
}
