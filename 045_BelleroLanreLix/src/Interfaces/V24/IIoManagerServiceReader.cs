namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the I/O manager settings.
    /// </summary>
    internal interface IIoManagerServiceReader : IServiceReader
    {
    }
}
