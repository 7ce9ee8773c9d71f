namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the resources.
    /// </summary>
    internal interface IResourceServiceReader : IServiceReader
    {
    }
}
