using System;
using WPFLocalizeExtension.Engine;
using Bellero.Core.Localization;

namespace Bellero.Modules.Project
{
    /// <summary>
    /// Helper class containing utility methods for the localized resources.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Gets the name of the common translation asssembly.
        /// </summary>
        public static string CommonLocalizationAssembly
        {
            get { return "Bellero.Main.Localization"; }
        }

        /// <summary>
        /// Gets the name of the assembly for translated resources
        /// </summary>
        public static string LocalizationAssembly
        {
            get { return "Bellero.Project.Localization"; }
        }

        /// <summary>
        /// Gets the name of the current culture.
        /// </summary>
        /// <value>
        /// The name of the culture.
        /// </value>
        public static string CultureName
        {
            get
            {
                // Only a culture name containing "en-US" is cut to its first two letters, so
                // "en-US" becomes "en"; every other culture, "en-GB" included, is returned whole.
                var cultureName = LocalizeDictionary.Instance.Culture.Name;
                if (cultureName.Contains("en-US"))
                    cultureName = cultureName.Substring(0, 2);
                return cultureName;
            }
        }

        /// <summary>
        /// Returns the translated text corresponding to the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="assembly">The assembly name to query key from.</param>
        /// <returns>The translated text, if not found return the key.</returns>
        public static string Localize(string key, string assembly = null)
        {
            // A null key gives null rather than the key, so callers never get a lookup on a null
            // key.
            if (key == null)
            {
                return null;
            }
            // A null assembly falls back to this module's own translation assembly.
            assembly = assembly ?? LocalizationAssembly;
            // A missing translation falls back to the key itself, so the text shown is never null
            // for a non-null key.
            return LocalizationTextProvider.Default.GetLocalizedText(assembly, key) ?? key;
        }

        /// <summary>
        /// Returns the specified translated text corresponding to the key.
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The translated text, or the key if the translation cannot be located.</returns>
        public static string LocalizeCommon(string key)
        {
            // Uses the shared translation assembly instead of this module's own.
            return Localize(key, CommonLocalizationAssembly);
        }
    }
}
