namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the users and security levels.
    /// </summary>
    internal interface ISecurityServiceReader : IServiceReader
    {
    }
}
