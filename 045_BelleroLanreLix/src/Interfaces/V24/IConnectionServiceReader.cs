namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the connection settings.
    /// </summary>
    internal interface IConnectionServiceReader : IServiceReader
    {
    }
}
