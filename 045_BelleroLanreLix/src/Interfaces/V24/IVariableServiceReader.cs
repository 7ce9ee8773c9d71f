namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the variables.
    /// </summary>
    internal interface IVariableServiceReader : IServiceReader
    {
    }
}
