namespace Bellero.LanreLix.Interfaces.V24
{
    /// <summary>
    /// Reads the legacy service XML that holds the variable types.
    /// </summary>
    internal interface IVariableTypeServiceReader : IServiceReader
    {
    }
}
