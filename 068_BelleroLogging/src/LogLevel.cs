namespace Bellero.Logging
{
    /// <summary>Severity of a log entry, written in front of its text.</summary>
    public enum LogLevel
    {
        Info,
        Error,
        Fatal
    }
}
