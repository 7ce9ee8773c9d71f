using System;
using Microsoft.Win32;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Registry reads and writes of the update programs.
    /// </summary>
    public static partial class RegistryUtilities
    {
        private const string WindowsCurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        private static string HKLM_TryGetString(string keyName, string valueName)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyName, false))
                {
                    return key == null ? null : Convert.ToString(key.GetValue(valueName));
                }
            }
            catch (Exception ex)
            {
                Global.Log.Error("HKLM_TryGetString: " + keyName + "\\" + valueName, ex);
                return null;
            }
        }

        /// <summary>
        /// The name Windows gives itself (e.g. "Windows 10 Pro"); elsewhere the runtime's OS
        /// description.
        /// </summary>
        public static string GetFriendlyOperatingSystemName()
        {
            var name = HKLM_TryGetString(WindowsCurrentVersionKey, "ProductName");
            return string.IsNullOrEmpty(name) ? Environment.OSVersion.VersionString : name;
        }
    }
}
