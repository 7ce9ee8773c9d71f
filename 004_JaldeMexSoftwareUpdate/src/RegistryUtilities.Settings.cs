using System;
using System.Globalization;
using JaldeMex.SesuBrick;
using Microsoft.Win32;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// The user's settings of the update windows, kept under HKCU\Software\JaldeMex\Software
    /// Update\Settings, and what the update programs read from the machine's registry.
    /// </summary>
    public static partial class RegistryUtilities
    {
        public const string SettingsKeyName = Constants.FncUrlRegistryKeyName + "Settings";

        /// <summary>
        /// The stored value converted to the default's type; the default when it is missing or
        /// does not convert.
        /// </summary>
        public static T ReadSettingFromRegistry<T>(string settingName, T defaultValue)
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(SettingsKeyName, false))
                {
                    var value = key == null ? null : key.GetValue(settingName);
                    if (value == null)
                    {
                        return defaultValue;
                    }
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Global.Log.Warn("ReadSettingFromRegistry: " + settingName + " could not be read, taking the default", ex);
                return defaultValue;
            }
        }

        public static bool WriteSettingToRegistry(string settingName, object value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(SettingsKeyName))
                {
                    key.SetValue(settingName, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                return true;
            }
            catch (Exception ex)
            {
                Global.Log.Error("WriteSettingToRegistry: " + settingName + " could not be written", ex);
                return false;
            }
        }

        public static bool ValueExistInRegistry(string settingName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(SettingsKeyName, false))
            {
                return key != null && key.GetValue(settingName) != null;
            }
        }

        public static void DeleteSettingsValueInRegistry(string settingName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(SettingsKeyName, true))
            {
                if (key != null)
                {
                    key.DeleteValue(settingName, false);
                }
            }
        }

        /// <summary>
        /// A DWORD value under HKLM; null when it is missing or of another type.
        /// </summary>
        public static int? HKLM_TryGetInt(string keyName, string valueName)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyName, false))
                {
                    var value = key == null ? null : key.GetValue(valueName);
                    return value is int ? (int?)value : null;
                }
            }
            catch (Exception ex)
            {
                Global.Log.Error("HKLM_TryGetInt: " + keyName + "\\" + valueName, ex);
                return null;
            }
        }

        public static string GetWindowsReleaseId()
        {
            return HKLM_TryGetString(WindowsCurrentVersionKey, "ReleaseId") ?? string.Empty;
        }

        /// <summary>
        /// The release number of the installed .NET Framework 4 (e.g. "528040"); empty when none is
        /// registered.
        /// </summary>
        public static string GetClrVersionFromRegistry()
        {
            var release = HKLM_TryGetInt(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release");
            return release.HasValue ? release.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// The proxy the user set in the proxy settings (ProxyAddress); the connection then signs in
        /// with the user's default credentials. An empty description when none is set.
        /// </summary>
        public static ProxyDescription GetProxyDescription()
        {
            var description = new ProxyDescription();
            var address = ReadSettingFromRegistry("ProxyAddress", string.Empty);
            if (!string.IsNullOrEmpty(address))
            {
                description.ProxyAddress = address;
            }
            return description;
        }
    }
}
