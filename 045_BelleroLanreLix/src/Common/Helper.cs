/*
 * Static progress and logging channel for the whole migration. Initialize stores the reporter and
 * the logger, and the BrasanoMigrate constructor calls it. Each new call replaces the state for
 * all callers.
 */
using System.Diagnostics;
using System;

using Bellero.Utilities;
using Bellero.Utilities.Interfaces;

namespace Bellero.LanreLix.Common
{
    static class Helper
    {
        static ILogger EventLogger;
        static IProgress<ProgressInformation> Progress;
        /// <summary>
        /// A single object is reused and changed in place on every report. TotalItems is fixed at
        /// 100, so CompletedItems works as a percentage.
        /// </summary>
        static ProgressInformation ProgressInformation;

        public static void Initialize(IProgress<ProgressInformation> progress, ILogger eventLogger)
        {
            Progress = progress;
            EventLogger = eventLogger;
            ProgressInformation = new ProgressInformation
            {
                TotalItems = 100
            };
        }

        internal static void Log(EventLogEntryType severity, string message)
        {
            // With no logger set, messages are dropped without error.
            EventLogger?.Log(severity, message);
        }

        internal static void Log(EventLogEntryType severity, Exception exception)
        {
            EventLogger?.Log(severity, exception);
        }

        internal static void ReportProgress(int completed, string message)
        {
            ProgressInformation.CompletedItems = completed;
            ProgressInformation.Message = message;
            // Progress is not null-checked, so calling before Initialize or with a null reporter
            // throws. Every report passes the same object, so a reporter that handles reports
            // later may read values from a newer call.
            Progress.Report(ProgressInformation);
        }
    }
}
