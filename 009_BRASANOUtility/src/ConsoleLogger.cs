/*
 * Writes log entries to the console as upper-case severity plus text, adding the stack trace for
 * exceptions. Each entry is mirrored to the progress service when Program holds a proxy. The
 * explicit ILogger members send instance calls, such as those from BrasanoMigrate, to the same
 * static methods.
 */
using System;
using System.Diagnostics;
using Bellero.Utilities.Interfaces;

namespace BRASANOUtility
{
	internal class ConsoleLogger : ILogger
	{
		public static void Log(EventLogEntryType severity, string message)
		{
			Console.WriteLine("{0} : {1}", severity.ToString().ToUpper(), message);
			Program.ProgressReportServiceProxy?.InvokeLogMessage(severity, message);
		}
		public static void Log(EventLogEntryType severity, Exception exception)
		{
			Console.WriteLine("{0} : {1}", severity.ToString().ToUpper(), exception.Message);
			Console.WriteLine(exception.StackTrace);
			Program.ProgressReportServiceProxy?.InvokeLogException(severity, exception);
		}

		void ILogger.Log(EventLogEntryType severity, Exception exception)
		{
			Log(severity, exception);
		}
		void ILogger.Log(EventLogEntryType severity, string message)
		{
			Log(severity, message);
		}
	}


}
