namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// Defines an interface to retrieve localization values
    /// </summary>
    public interface ILocalizationFactory
    {
        /// <summary>
        /// Gets the localized value for the given key.
        /// </summary>
        /// <typeparam name="TValue">The return type (currently will return a string always, internally. Since we are using an internal mechanism to look into an assembly containing
        /// an embedded resource file, it does not matter which value you pass as a generic parameter, it will always be converted to string internally)</typeparam>
        /// <param name="key">Localization key.</param>
        /// <returns>The localized value.</returns>
        TValue GetLocalizedValue<TValue>(string key);
    }
}
