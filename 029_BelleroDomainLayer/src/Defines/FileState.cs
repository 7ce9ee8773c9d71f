namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// Whether a file can be opened.
    /// </summary>
    public enum FileState
    {
        CanAccess,
        CannotAccess,
        FileNotFound,
    }
}
