/*
 * Loads a project file into a fresh domain layer and a new migration session stored on Program,
 * where later save and simulate commands find it. Execute checks the path argument and closes any
 * open session. It then rebuilds the domain layer, rejects files whose extension does not match
 * the brand, applies an optional simulation folder switch, and creates BrasanoMigrate before
 * checking permissions and path. The detected file version chooses between reading a legacy
 * project and migrating it, or loading directly. A failure after the session is created closes it
 * again, so a failed load leaves no project open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.LanreLix;
using Bellero.LanreLix.Classes;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using LanreLix;

using BRASANOUtility.Interfaces;
using Brand = Bellero.DomainLayer.Interface.Brand;

namespace BRASANOUtility.Classes.Commands
{
	/// <summary>
	/// Validates the path, builds a new domain layer, then loads the project, migrating older
	/// formats to BRASANO in memory.
	/// </summary>
	internal class LoadProject : ICommand
	{
		public CommandLineErrorCodes Execute(params string[] paramStrings)
		{
			if (paramStrings.Length < 1 || string.IsNullOrWhiteSpace(paramStrings[0]))
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "Invalid parameters. Please enter source project file path.");
				return CommandLineErrorCodes.ErrorInvalidParameter;
			}

			if (!File.Exists(paramStrings[0]))
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "Source project file does not exist.");
				return CommandLineErrorCodes.ErrorFileNotFound;
			}

			// Closing first releases the previous session before Program.DomainLayer is replaced
			// below.
			if (Program.BrasanoMigrate != null)
			{
				new CloseProject().Execute();
			}

			ConsoleLogger.Log(EventLogEntryType.Information, "Initializing Domain Layer...");
			Program.DomainLayer = new DomainLayer();
			Program.DomainLayer.SetLicenseState(new VersionState
			{
				ApplicationLicenseState = LicenseState.FullOff
			});

			Program.DomainLayer.ProjectService.ApplicationEnvService.UpdateProjectGuid(Guid.NewGuid());

			ConsoleLogger.Log(EventLogEntryType.Information, "Finished creating domain layer.");
			// The brand comes from the extension alone. A path ending in vxdz in any case is
			// Zallanex and anything else is Peltetro, so C:\p\a.VXDZ gives Zallanex.
			Brand projectBrand = (paramStrings[0].ToLowerInvariant().EndsWith("vxdz")) ? Brand.Zallanex : Brand.Peltetro;
			if (Program.DomainLayer.Brand != projectBrand)
			{
				ConsoleLogger.Log(EventLogEntryType.Error, string.Format("Project is of wrong brand. Cannot load {0} file with {1} BRASANOUtility.",Path.GetExtension(paramStrings[0].ToLowerInvariant()), Program.DomainLayer.Brand));
				return CommandLineErrorCodes.ErrorFileInvalid;
			}

			// The /simulationFolder switch can come from a chained simulate command, whose
			// switches are appended to load's arguments. It is applied before the project is
			// loaded.
			var simulationFolder = GetSimulationFolderPath(paramStrings);
			if (!string.IsNullOrEmpty(simulationFolder))
			{
				Program.DomainLayer.ProjectService.ApplicationEnvService.CurrentSimulationPath = simulationFolder;
			}
			Program.SourceProjectPath = paramStrings[0];

			FileLogger.SetFilePath(Program.SourceProjectPath);
			// Progress reports from the session are forwarded to the pipe service when a proxy is
			// connected and are dropped otherwise.
			Program.BrasanoMigrate = new BrasanoMigrate(new ConsoleLogger(), new Progress<ProgressInformation>(m =>
			{
				Program.ProgressReportServiceProxy?.InvokeReport(m);
			}));

			// Both checks below close the new session before returning ErrorAccessDenied, so a
			// rejected path leaves no project loaded.
			if (!Program.BrasanoMigrate.IsFileAndFolderHasValidPermissions(Program.SourceProjectPath))
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "Folder/Project is readonly");
				new CloseProject().Execute();
				return CommandLineErrorCodes.ErrorAccessDenied;
			}

			if (!Program.BrasanoMigrate.IsValidPath(Program.SourceProjectPath))
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "Invalid project path or Project path is too long");
				new CloseProject().Execute();
				return CommandLineErrorCodes.ErrorAccessDenied;
			}

			// Binding implementations are registered on the new domain layer's binding service
			// before either load path runs.
			BindingFactoryHelper.RegisterBindingImp(Program.DomainLayer.ProjectService.TargetService.BindingService, Program.DomainLayer.ProjectService.EventHandler);

			ProjectType projectVersion = Program.BrasanoMigrate.GetProjectVersion(paramStrings[0]);

			var loadSuccessful = false;
			try
			{
				switch (projectVersion)
				{
					// A legacy project is read first, then loaded with a null path into the BRASANO
					// model and migrated. A failed BRASANO load still runs the migration step.
					case ProjectType.Legacy:
						loadSuccessful = Program.BrasanoMigrate.LoadLegacyProject(Program.SourceProjectPath);
						if (loadSuccessful)
						{
							// Creating the BRASANO project template using "IProjectService.Create" is not necessary
							// here because we are going to overwrite everything in the "LoadBRASANOProject" method.
							loadSuccessful = Program.BrasanoMigrate.LoadBRASANOProject(null, Program.DomainLayer);
							Program.BrasanoMigrate.MigrateProjectToBRASANO();
						}
						break;

					case ProjectType.Current:
						loadSuccessful = Program.BrasanoMigrate.LoadBRASANOProject(Program.SourceProjectPath, Program.DomainLayer);
						break;

					case ProjectType.Unsupported:
						ConsoleLogger.Log(EventLogEntryType.Error, "This project version is too old. Please convert to 2.4.3 version at least to be supported.");
						break;

					default:
						loadSuccessful = false;
						break;
				}
			}
			catch (Exception ex)
			{
				// An exception closes the session here, so the check below finds BrasanoMigrate
				// null and does not close it twice.
				ConsoleLogger.Log(EventLogEntryType.Error, ex);
				loadSuccessful = false;
				new CloseProject().Execute();
			}

			if (loadSuccessful)
			{
				return CommandLineErrorCodes.ErrorSuccess;
			}

			// This point is reached after a failed load, an unsupported or unknown version, or an
			// exception; all of them give ErrorGenFailure.
			if (Program.BrasanoMigrate != null)
			{
				new CloseProject().Execute();
			}

			return CommandLineErrorCodes.ErrorGenFailure;

		}

		public string GetHelpText()
		{
			return "Loads the project from the specified path.\n\n Parameters:\n\tThe project file path.";
		}

		/// <summary>
		/// Returns the value of the first /simulationFolder switch, matching the name in any case.
		/// It returns empty when the switch is absent or has no value. Splitting on '=' keeps only
		/// the text up to a second '=', so /SimulationFolder=C:\sim gives C:\sim.
		/// </summary>
		private static string GetSimulationFolderPath(IEnumerable<string> paramStrings)
		{
			var result = string.Empty;
			foreach (string currentParam in paramStrings)
			{
				if (currentParam.StartsWith("/"))
				{
					var switchParams = currentParam.TrimStart('/').Split('=');
					if (switchParams[0].ToLowerInvariant() == "simulationfolder")
					{
						result = switchParams.Length > 1 ? switchParams[1] : string.Empty;
						break;
					}
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Minimal license state handed to SetLicenseState.
	/// </summary>
	internal class VersionState : IVersionLicenseState
	{
		public LicenseState ApplicationLicenseState { get; set; }
	}
}
