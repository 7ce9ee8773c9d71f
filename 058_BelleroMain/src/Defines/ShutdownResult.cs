namespace Bellero.Main.Defines
{
    /// <summary>The designer's exit codes.</summary>
    public enum ShutdownResult
    {
        Success = 0,
        Error = 1
    }
}
