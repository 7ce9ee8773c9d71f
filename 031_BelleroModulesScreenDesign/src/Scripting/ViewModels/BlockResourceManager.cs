/*
 * Singleton with a string indexer that returns the localized string for a key from
 * LocalizedStrings, or the key itself when no resource is found, so a missing entry shows its key.
 */
using System.Globalization;
using Bellero.ScreenDesign.Localization;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    internal class BlockResourceManager
    {
        public static readonly BlockResourceManager Instance = new BlockResourceManager();

        public string this[string key] => GetResourceString(key);

        private static string GetResourceString(string key)
        {
            // Lookups use the current UI culture.
            return LocalizedStrings.ResourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
    }
}
