using Bellero.DomainLayer.Interface;

namespace Bellero.Infrastructure.PropertyInspectorLocalization
{
    /// <summary>
    /// Provides the correct localization based on LocalizationType
    /// </summary>
    public static class PropertyInspectorLocalizationProvider 
    {
        /// <summary>
        /// Gets the localized value for the given key at given resourcepath, if localizationtype is file based
        /// </summary>
        /// <param name="instanceType">Enum LocalizationType that returns from which file the data need to be loaded (i.e. Xml or resx)</param>
        /// <param name="resourcePath">The path where the file exists with corresponding localized data</param>
        /// <param name="resourceKey">Localization key to point to the correct localized value.</param>
        /// <returns></returns>
        public static string GetLocalizedValue(LocalizationType instanceType, string resourcePath, string resourceKey)
        {
            // Each call builds a new factory, so nothing is cached per instance; the XML factory
            // relies on its shared static cache instead.
            switch (instanceType)
            {
                case LocalizationType.DeviceXml:
                    // The given path replaces the default assembly prefix and is used as the XML
                    // file path for the device lookup.
                    return new DeviceXmlLocalizationFactory
                    {
                        ResourcePath = resourcePath
                    }.GetLocalizedValue<string>(resourceKey);

                case LocalizationType.ResourceFile:
                    // The resource path argument is ignored here; the lookup always uses the
                    // default assembly prefix.
                    return new PropertyInspectorLocalizationFactory()
                        .GetLocalizedValue<string>(resourceKey);
                default:
                    // Any other localization type yields null, so callers must handle a missing
                    // value.
                    return null;
            }
        }
    }
}
