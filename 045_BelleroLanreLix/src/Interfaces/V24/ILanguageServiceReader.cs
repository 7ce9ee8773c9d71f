namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the languages and text tables.
    /// </summary>
    internal interface ILanguageServiceReader : IServiceReader
    {
    }
}
