/*
 * Declares the kinds of localized text source and a factory that resolves localized text by source
 * kind, resource path and key, or by key alone into any type.
 */
namespace Bellero.SharedInterfaces
{
    public enum LocalizationType
    {
        DeviceXml,
        ResourceFile,

        /// <summary>The text is not localized.</summary>
        None
    }

    public static class StringConstants
    {
        /// <summary>
        /// Being const, this value is compiled into every assembly that references it.
        /// </summary>
        public const string PropertyInspectorLocalizationAssembly = "Bellero.PropertyInspector.Localization:LocalizedStrings:";
    }
}

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface ILocalizationFactory
    {
        string GetInstanceTypeLocalizedValue(LocalizationType instanceType, string resourcePath, string resourceKey);

        TValue GetLocalizedValue<TValue>(string key);
    }
}
