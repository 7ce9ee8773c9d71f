using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Infrastructure.PropertyInspectorLocalization
{
    /// <summary>
    /// Provides localized strings for Property Inspector based on a .resx resource file.
    /// </summary>
    public class PropertyInspectorLocalizationFactory 
    {
        /// <summary>
        /// Used as a prefix joined directly to the key, so it must already carry any separator the
        /// key format expects.
        /// </summary>
        public string ResourcePath = Localization.PropertyInspectorLocalizationAssembly;

        /// <summary>
        /// Gets the localized value for the given key.
        /// </summary>
        /// <typeparam name="TValue">The return type (currently will return a string always, internally. Since we are using an internal mechanism to look into an assembly containing
        /// an embedded resource file, it does not matter which value you pass as a generic parameter, it will always be converted to string internally)</typeparam>
        /// <param name="key">Localization key.</param>
        /// <returns>The localized value.</returns>
        public virtual string GetLocalizedValue<TValue>(string key)
        {
            // The generic argument is ignored and the lookup always asks for a string.
            return LocExtension.GetLocalizedValue<string>(ResourcePath + key, null, null);
        }
    }
}
