/*
 * Turns conversion-time log calls and progress reports into output for the user. Errors go to
 * message boxes through the injected IMessageBoxService, and progress updates go to
 * ReportInvokeHandler subscribers. The WCF ServiceBehavior makes one instance serve every call, so
 * the handlers registered on that instance receive all reports.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Bellero.Modules.Project.Properties;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using System.ServiceModel;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;
using System.Globalization;

namespace Bellero.Modules.Project.Services
{
    /// <summary>
    /// Utility Report Service
    /// </summary>    
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]  
    public class UtilityReportService : IUtilityReportService
    {
        #region Private Members

        private IMessageBoxService _messageBoxService;

        #endregion // Private Members

        #region Public Events

        /// <summary>
        ///  occurs when a report is sent
        /// </summary>
        public event EventHandler<ProgressInformation>? ReportInvokeHandler;

        /// <summary>
        ///  Initializes a new instance of the UtilityReportService
        /// </summary>
        public UtilityReportService(IMessageBoxService messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }

        #endregion // Public Events
        #region Public Methods
        /// <summary>
        /// This method is to LogException.
        /// </summary>
        public void LogException(EventLogEntryType severity, string message, string stackTrace)
        {
            // Severity is ignored here, so every call shows an error box titled with the localized
            // conversion-error text. The stack trace goes into the details argument, built with
            // invariant formatting.
            _messageBoxService.ShowMessage(message, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_CONVERSION_ERR"), MessageType.Error, FormattableString.Invariant($"Stacktrace:\n{stackTrace}"));
        }
        
        /// <summary>
        /// This method is to LogMessage if any an exception occurs.
        /// </summary>
        public void LogMessage(EventLogEntryType severity, string message)
        {
            // Only Error entries reach the user; Warning, Information and other severities are
            // dropped without output.
            if (severity == EventLogEntryType.Error)
            {
                _messageBoxService.ShowMessage(message, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_CONVERSION_ERR"), MessageType.Error);
            }
        }

        /// <summary>
        /// This method is to Report the progress information.
        /// </summary>
        public void ProgressReport(ProgressInformation progressInformation)
        {
            // An Id of -1 is shown as a notice rather than passed on as progress. Message is
            // inserted into the localized log-path text and displayed asynchronously as an
            // information box.
            if(progressInformation.Id == -1)
            {
                _messageBoxService.ShowMessageAsync(string.Format(CultureInfo.CurrentCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_COMPATIBILITY_INFORMATION_LOG_PATH"), progressInformation.Message), LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "MSG_INFORMATION"), MessageType.Information);
            }
            else
            {
                // All other ids go to subscribers; with none attached, the report is discarded.
                ReportInvokeHandler?.Invoke(this, progressInformation);
            }
        }
        #endregion
    }
}
