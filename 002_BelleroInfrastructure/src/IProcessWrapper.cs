namespace Bellero.Infrastructure
{
    /// <summary>
    /// Looks at the other running processes.
    /// </summary>
    public interface IProcessWrapper
    {
        /// <summary>True when another copy of this program, started from the same executable, runs.</summary>
        bool HasOneMoreInstance();
    }
}
