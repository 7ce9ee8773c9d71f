/*
 * WCF client for a progress and logging service, reached over a named pipe at the given address.
 * Each Invoke method forwards one call through the channel. Exceptions are sent as message and
 * stack trace strings, not as objects.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;

namespace BRASANOUtility.Classes
{
	internal class ProgressReportServiceProxy : ClientBase<IUtilityReportService>
	{
		public ProgressReportServiceProxy(string endpointAddress)
			: base(new ServiceEndpoint(ContractDescription.GetContract(typeof(IUtilityReportService)), new NetNamedPipeBinding(), new EndpointAddress(endpointAddress)))
		{
		}

		public void InvokeReport(ProgressInformation progressInformation)
		{
			Channel.ProgressReport(progressInformation);
		}

		public void InvokeLogMessage(EventLogEntryType severity, string message)
		{
			Channel.LogMessage(severity, message);
		}

		public void InvokeLogException(EventLogEntryType severity, Exception ex)
		{
			Channel.LogException(severity, ex.Message, ex.StackTrace);
		}
	}
}
