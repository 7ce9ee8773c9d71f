using Bellero.Infrastructure.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Infrastructure
{
    /// <summary>
    /// Provides a factory for localized strings, using the WPFLocalizeExtension library.
    /// </summary>
    /// <seealso cref="Bellero.Infrastructure.Interfaces.ILocalizationFactory" />
    public class LocalizationFactory : ILocalizationFactory
    {
        /// <summary>
        /// Gets the localized value for the given key.
        /// </summary>
        /// <typeparam name="TValue">The return type (currently will return a string always, internally. Since we are using an internal mechanism to look into an assembly containing
        /// an embedded resource file, it does not matter which value you pass as a generic parameter, it will always be converted to string internally)</typeparam>
        /// <param name="key">Localization key.</param>
        /// <returns>The localized value.</returns>
        public TValue GetLocalizedValue<TValue>(string key)
        {
            // The two null arguments leave the target object and property unset, so only the key
            // itself selects the resource, looked up in the current LocalizeDictionary culture.
            return LocExtension.GetLocalizedValue<TValue>(key, null, null);
        }
    }
}
