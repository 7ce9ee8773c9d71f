/*
 * Generates simulation files for the loaded project and can start the runtime on them. Execute
 * reads the /simulationFolder, /runtimeFolder and /launchsimulation switches and fills empty
 * folders from the domain layer's environment service. It then generates the files using the
 * runtime folder, and only after that, if asked, starts PCPlatform.exe. Without a loaded project
 * it returns ErrorOpenFailed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bellero.LanreLix;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using BRASANOUtility.Interfaces;

namespace BRASANOUtility.Classes.Commands
{
	internal class SimulateProject : ICommand
	{
		public string GetHelpText()
		{
			return
				"Generates the simulation files in the specified path.\n\n Parameters:\n\tNone. Switches:\n\t/simulationFolder\t(optional) The folder where simulation files should be placed. If not specified, the files will be placed in the temporary project folder.\n\t\tUsage: /simulationFolder=<Folder Path>\n\t/runtimeFolder\t(optional) The folder where the runtime executables are present. If not specified, it will try to use the default runtime folder (..\\..\\Runtime), but it might not work.\n\t\tUsage: /runtimeFolder=<Folder Path>\n\t/launchsimulation\t(optional) Specify whether runtime should be launched from the specified folder. Requires /runtimeFolder switch. Will not work if the runtime folder is not found.";
		}

		public CommandLineErrorCodes Execute(params string[] paramStrings)
		{
			if (Program.BrasanoMigrate == null)
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "No project loaded. Please load a project first using \"load\" command.");
				return CommandLineErrorCodes.ErrorOpenFailed;
			}

			var simulationFolderPath = string.Empty;
			var runtimeFolderPath = string.Empty;
			var launchSimulation = false;

			foreach (var currentParam in paramStrings)
			{
				// Arguments not starting with '/' and unknown switch names are ignored. A later
				// repeat of a switch overrides an earlier one.
				if (currentParam.StartsWith("/"))
				{
					var switchParams = currentParam.TrimStart('/').Split('=');
					switch (switchParams[0].ToLowerInvariant())
					{
						case "simulationfolder":
							simulationFolderPath = switchParams.Length > 1 ? switchParams[1] : string.Empty;
							break;

						case "runtimefolder":
							runtimeFolderPath = switchParams.Length > 1 ? switchParams[1] : string.Empty;
							break;

						case "launchsimulation":
							// Only an explicit value counts: /launchsimulation=true in any case
							// enables launching. A bare switch or an unparseable value leaves it
							// false.
							if (switchParams.Length > 1)
							{
								bool.TryParse(switchParams[1], out launchSimulation);
							}

							break;
					}
				}
			}

			if (string.IsNullOrEmpty(runtimeFolderPath))
			{
				runtimeFolderPath = Program.DomainLayer.ProjectService.ApplicationEnvService.RuntimeRootPath;
			}

			// Defaults come from the environment service, where LoadProject may already have
			// stored a /simulationFolder value.
			if (string.IsNullOrEmpty(simulationFolderPath))
			{
				simulationFolderPath = Program.DomainLayer.ProjectService.ApplicationEnvService.CurrentSimulationPath;
			}

			Program.BrasanoMigrate.GenerateSimulationFiles(runtimeFolderPath);

			var result = CommandLineErrorCodes.ErrorSuccess;
			// Launching needs the flag plus non-blank simulation and runtime folders. Otherwise
			// the result stays success after generation alone.
			if (launchSimulation && !string.IsNullOrWhiteSpace(simulationFolderPath) && !string.IsNullOrWhiteSpace(runtimeFolderPath))
			{
				var arguments = "-applocation \"" + simulationFolderPath + "\" -isSimulating -usedefaultsettings -fontpath .\\";
				// The runtime starts in the full path of the runtime folder and gets the
				// simulation folder through -applocation.
				ProcessStartInfo processInfo = new ProcessStartInfo(@"PCPlatform.exe", arguments)
				{
					WorkingDirectory = Path.GetFullPath(runtimeFolderPath),
					UseShellExecute = true
				};
				try
				{
					Process.Start(processInfo);
					// Only a failure to start the process counts. The runtime is not waited on.
					result = CommandLineErrorCodes.ErrorSuccess;
				}
				catch
				{
					result = CommandLineErrorCodes.ErrorGenFailure;
				}
			}

			return result;
		}
	}
}
