using System;
using System.Diagnostics;

namespace Bellero.Utilities.Interfaces
{
    /// <summary>
    /// Where a long job (such as the migration of an old project) writes its log entries.
    /// </summary>
    public interface ILogger
    {
        void Log(EventLogEntryType severity, string message);

        void Log(EventLogEntryType severity, Exception exception);
    }
}
