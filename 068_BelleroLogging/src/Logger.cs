using System;
using Bellero.Logging.Services;

namespace Bellero.Logging
{
    /// <summary>
    /// The log that code catching an exception writes it to; the entry goes to the application's
    /// log file (<see cref="LogService"/>).
    /// </summary>
    public static class Logger
    {
        public static void Error(Exception exception) => LogService.LogError(exception);
    }
}
