namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Where a quick reference search was started.
    /// </summary>
    public enum SearchSourceType
    {
        Variable,
        ClassesAndFunctions,
    }
}
