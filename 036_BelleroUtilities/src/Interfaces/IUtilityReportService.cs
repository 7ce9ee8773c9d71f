using System;
using System.Diagnostics;
using System.ServiceModel;

namespace Bellero.Utilities.Interfaces
{
    /// <summary>
    /// The pipe service by which the command-line utility reports its progress and messages to the designer.
    /// </summary>
    [ServiceContract]
    public interface IUtilityReportService
    {
        /// <summary>Raised in the designer for each progress report received.</summary>
        event EventHandler<ProgressInformation> ReportInvokeHandler;

        [OperationContract]
        void ProgressReport(ProgressInformation progressInformation);

        [OperationContract]
        void LogMessage(EventLogEntryType severity, string message);

        [OperationContract]
        void LogException(EventLogEntryType severity, string message, string stackTrace);
    }
}
