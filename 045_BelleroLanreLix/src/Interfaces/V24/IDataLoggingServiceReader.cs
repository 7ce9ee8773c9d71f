namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the data logging settings.
    /// </summary>
    internal interface IDataLoggingServiceReader : IServiceReader
    {
    }
}
