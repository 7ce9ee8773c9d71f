namespace Domain.Core.Common
{
    /// <summary>
    /// Texts in the application language, by resource assembly and key.
    /// </summary>
    public interface ILocalizationProvider
    {
        string GetLocalizedText(string assemblyName, string key);
    }
}
