using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces;
using WPFLocalizeExtension.Engine;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// The localized texts the domain layer shows (a validator's property names), read from the designer's resource
    /// assemblies in the current culture.
    /// </summary>
    internal static class LocalizationFactory
    {
        /// <summary>The text of <paramref name="key"/> among the texts of <paramref name="localizationType"/>; null when there is none.</summary>
        public static string GetLocalizedValue(Interface.LocalizationType localizationType, string path, string key) =>
            localizationType == Interface.LocalizationType.PropertyManager
                ? LocalizeDictionary.Instance.GetLocalizedObject(StringConstants.PropertyInspectorLocalizationAssembly + key, LocalizeDictionary.Instance.Culture) as string
                : null;
    }
}
