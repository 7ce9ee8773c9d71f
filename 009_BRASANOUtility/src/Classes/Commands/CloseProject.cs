/*
 * Ends the current project session. If a migration object exists, it closes that object's source
 * and destination projects, logs the closing and clears Program.BrasanoMigrate. Otherwise it does
 * nothing. It always returns success.
 */
using Brand = Bellero.DomainLayer.Interface.Brand;
using System.Diagnostics;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.LanreLix;
using Bellero.LanreLix.Classes;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using BRASANOUtility.Interfaces;

namespace BRASANOUtility.Classes.Commands
{
	internal class CloseProject : ICommand
	{
		public CommandLineErrorCodes Execute(params string[] paramStrings)
		{
			if (Program.BrasanoMigrate != null)
			{
				Program.BrasanoMigrate.CloseProject();
				ConsoleLogger.Log(EventLogEntryType.Information, "Closed source and destination projects.");
				// Clearing the shared reference marks that no project is loaded. Save and simulate
				// check it, and load uses it to decide whether to close first.
				Program.BrasanoMigrate = null;
			}

			return CommandLineErrorCodes.ErrorSuccess;
		}

		public string GetHelpText()
		{
			return "Closes projects.\n\n Parameters:\n\tNone.";
		}
	}
}
