namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Result of opening a language file with the program the system associates with it.
    /// </summary>
    public enum FileOpenStatus
    {
        Success,
        Failure,
        OpenFailed,
        FileNotFound
    }
}
