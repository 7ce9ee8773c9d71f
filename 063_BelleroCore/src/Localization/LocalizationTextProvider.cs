using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Domain.Core.Common;

namespace Bellero.Core.Localization
{
    /// <summary>
    /// Texts of the localization assemblies (each holds its strings in the resource "LocalizedStrings") in the current UI
    /// culture. A key that no resource holds comes back as the key itself, so a missing text shows its name.
    /// </summary>
    public class LocalizationTextProvider : ILocalizationTextProvider
    {
        private const string DictionaryName = "LocalizedStrings";
        private readonly ConcurrentDictionary<string, ResourceManager> _resourceManagers = new ConcurrentDictionary<string, ResourceManager>(StringComparer.OrdinalIgnoreCase);

        public static LocalizationTextProvider Default { get; } = new LocalizationTextProvider();

        /// <summary>The key in the form the localize extension looks it up: assembly, dictionary, key.</summary>
        public static string ComposeFullPath(string assemblyName, string key) => $"{assemblyName}:{DictionaryName}:{key}";

        public string GetLocalizedText(string assemblyName, string key)
        {
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(key))
            {
                return key;
            }

            var resourceManager = _resourceManagers.GetOrAdd(assemblyName, CreateResourceManager);
            try
            {
                return resourceManager?.GetString(key, CultureInfo.CurrentUICulture) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }

        /// <summary>The name of a kind of project object (an <see cref="ObjectType"/> name) as the views show it.</summary>
        public string GetLocalizedObjectType(string objectType) => GetLocalizedText("Bellero.Main.Localization", objectType);

        /// <summary>The font type of the project's language (its default language table's), which the screens' objects show their texts in.</summary>
        public static int GetAppLanguageFontType() => BRASANO.Core.Contracts.DependencyProvider.FontType;

        private static ResourceManager CreateResourceManager(string assemblyName)
        {
            try
            {
                return new ResourceManager($"{assemblyName}.{DictionaryName}", Assembly.Load(assemblyName));
            }
            catch (System.IO.IOException)
            {
                // The localization assembly is not shipped: its keys are shown as they are.
                return null;
            }
        }
    }

    /// <summary>Texts of the localization assemblies by assembly name and key.</summary>
    public interface ILocalizationTextProvider : ILocalizationProvider
    {
    }

    /// <summary>Texts that a module provides itself; it is told when the application language changed.</summary>
    public interface ICustomLocalizationTextProvider : ILocalizationTextProvider
    {
        void NotifyCultureChange();
    }
}
