namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the converters.
    /// </summary>
    internal interface IConverterServiceReader : IServiceReader
    {
    }
}
