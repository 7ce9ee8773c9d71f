using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure.Constants;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using WPFLocalizeExtension.Engine;

namespace Bellero.Infrastructure.PropertyInspectorLocalization
{
    /// <summary>
    /// Provides localized strings for Property Inspector based on a XML resource file.
    /// </summary>
    /// <seealso cref="PropertyInspectorLocalizationFactory" />
    public class DeviceXmlLocalizationFactory : PropertyInspectorLocalizationFactory
    {
        private readonly IDeviceInfo deviceService;

        /// <summary>
        /// These fields are static, so every instance shares one cache; a reload triggered by one
        /// instance replaces the strings seen by all others.
        /// </summary>
        private static Dictionary<string, string> localizedStrings;
        private static string xmlPath;
        private static string locale;

        public DeviceXmlLocalizationFactory()
        {
            var _container = Helpers.ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            // If the container resource is missing, deviceService stays null and the first reload
            // would throw.
            deviceService = _container?.Resolve<IDeviceInfo>();
        }

        /// <summary>
        /// Gets the localized value for the given key.
        /// </summary>
        /// <typeparam name="TValue">The return type (currently will return a string always, internally. Since we are using an internal mechanism to look into an assembly containing
        /// an embedded resource file, it does not matter which value you pass as a generic parameter, it will always be converted to string internally)</typeparam>
        /// <param name="key">Localization key.</param>
        /// <returns>The localized value.</returns>
        public override string GetLocalizedValue<TValue>(string key)
        {
            // A null ResourcePath skips the XML lookup entirely and hands back the key unchanged,
            // so the caller still shows some text.
            if(ResourcePath != null)
            {
                bool xmlResourcePathChanged = !ResourcePath.Equals(xmlPath);
                string localeString = LocalizeDictionary.Instance.Culture.Name;

                // The cache is rebuilt only when the file path or the culture name differs from
                // the last load; otherwise repeated calls reuse the same dictionary.
                if (xmlResourcePathChanged || !localeString.Equals(locale))
                {
                    // Path and locale are recorded before loading, so if the load throws, later
                    // calls with the same inputs will not retry.
                    xmlPath = ResourcePath;
                    locale = localeString;

                    localizedStrings?.Clear();
                    localizedStrings = deviceService.GetLocalizedValue(ResourcePath);                    
                }

                string localizedValue = null;
                // A key absent from the file, or a load that produced no dictionary, yields null
                // rather than the key.
                localizedStrings?.TryGetValue(key, out localizedValue);
                return localizedValue;
            }
            else
            {
                return key;
            }
        }
    }
}
