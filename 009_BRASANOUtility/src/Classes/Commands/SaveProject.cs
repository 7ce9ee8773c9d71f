/*
 * Saves the loaded project, either keeping a numbered backup or overwriting the source file. In
 * backup mode, BackupDestinationFilePath picks the target name. If that name is taken, the
 * existing file is first moved to a numbered _backup name. In overwrite mode, the source is
 * renamed aside first and restored if the save throws or writes nothing. Afterwards the log file
 * path is sent to the progress service.
 */
using System;

using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

using Bellero.LanreLix;

using BRASANOUtility.Interfaces;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using LanreLix;

namespace BRASANOUtility.Classes.Commands
{
	internal class SaveProject : ICommand
	{
		/// <summary>
		/// True for the save command (backup mode) and false for swb (overwrite mode), as set in
		/// Program's command table.
		/// </summary>
		private readonly bool _createBackup;
		private const string BackupString = "_backup";
		public SaveProject(bool createBackup)
		{
			_createBackup = createBackup;
		}

		public CommandLineErrorCodes Execute(params string[] paramStrings)
		{
			if (Program.BrasanoMigrate == null)
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "No project loaded. Please load a project first using \"load\" command.");
				return CommandLineErrorCodes.ErrorOpenFailed;
			}

			// The first argument is the destination unless it is missing or starts with '/', which
			// marks a switch. Overwrite mode ignores it.
			Program.DestinationPath = (paramStrings.Length == 0 || paramStrings[0].StartsWith("/")) ? string.Empty : paramStrings[0];
			string keptSourcePath = null;
			if (_createBackup)
			{
				Program.DestinationPath = BackupDestinationFilePath(Program.SourceProjectPath, Program.DestinationPath);
			}
			else
			{
				Program.DestinationPath = Program.SourceProjectPath;
				// Overwrite mode moves the source aside before saving; if the save then fails, the
				// source is put back.
				if (File.Exists(Program.DestinationPath))
				{
					// A random name in the same folder keeps the original while the save writes to
					// its path.
					keptSourcePath = Path.Combine(Path.GetDirectoryName(Program.DestinationPath) ?? string.Empty, Path.GetRandomFileName());
					File.Move(Program.DestinationPath, keptSourcePath);
				}
			}
			

			try
			{
				Program.BrasanoMigrate.SaveProject(Program.DestinationPath);
			}
			catch
			{
				// A failed save deletes any partial output and moves the original back before
				// rethrowing.
				if (keptSourcePath != null)
				{
					File.Delete(Program.DestinationPath);
					File.Move(keptSourcePath, Program.DestinationPath);
				}
				throw;
			}

			if (keptSourcePath != null)
			{
				// If the save finished without creating the file, the original is restored rather
				// than deleted.
				if (File.Exists(Program.DestinationPath))
				{
					File.Delete(keptSourcePath);
				}
				else
				{
					File.Move(keptSourcePath, Program.DestinationPath);
				}
			}

			//Notify the migration console and send the log path so that it can upload the log.
			Program.ProgressReportServiceProxy?.InvokeReport(new ProgressInformation { Message = FileLogger.GetFilePath(), Id = -1 });

			return CommandLineErrorCodes.ErrorSuccess;
		}

		public string GetHelpText()
		{
			return "Saves the project to the specified path.\n\n Parameters:\n\t(optional) The destination project file path.";
		}


		/// <summary>
		/// Computes the path a backup-mode save writes to. Missing parts fall back to the source
		/// path, the application folder, the name "project" or the loaded project's extension. A
		/// free name gets its folder created and is returned. A taken name has the existing file at
		/// destinationPath moved to an unused backup name, and destinationPath is returned. If that
		/// move throws, the unused name is returned instead.
		/// </summary>
		internal static string BackupDestinationFilePath(string sourcePath, string destinationPath)
		{
			string destinationExtension = string.Empty, destinationFileName = string.Empty, destinationFolder = string.Empty;

			// if destinationPath is empty, backup in the same folder as source file. If source file is null, use the application directory.
			if (string.IsNullOrWhiteSpace(destinationPath))
			{
				destinationPath = sourcePath;
			}

			// An ArgumentException from malformed path text leaves the parts empty, so the
			// fallbacks below apply.
			try
			{
				destinationExtension = Path.GetExtension(destinationPath)?.TrimStart('.');
				destinationFileName = Path.GetFileNameWithoutExtension(destinationPath);
				destinationFolder = Path.GetDirectoryName(destinationPath);
			}
			catch (ArgumentException)
			{
			}

			if (string.IsNullOrWhiteSpace(destinationFolder))
			{
				destinationFolder = string.IsNullOrWhiteSpace(sourcePath) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(sourcePath);
			}

			if (string.IsNullOrWhiteSpace(destinationFileName))
			{
				destinationFileName = string.IsNullOrWhiteSpace(sourcePath) ? "project" : Path.GetFileNameWithoutExtension(sourcePath);
			}

			if (string.IsNullOrWhiteSpace(destinationExtension))
			{
				destinationExtension = Path.GetExtension(Program.SourceProjectPath)?.TrimStart('.');
			}

			var defaultDestinationFileName = destinationFolder + "\\" + destinationFileName + "." + destinationExtension;
			if (File.Exists(defaultDestinationFileName))
			{
				defaultDestinationFileName = FindUnusedFileName(destinationFolder, destinationFileName, destinationExtension);
				try
				{
					File.Move(destinationPath, defaultDestinationFileName);

					// When the source itself was moved aside, the shared source path follows it to
					// the backup name.
					if (sourcePath == destinationPath)
					{
						Program.SourceProjectPath = defaultDestinationFileName;
					}
				}
				catch
				{
					destinationPath = FindUnusedFileName(destinationFolder, destinationFileName, destinationExtension);
				}
			}
			else
			{
				if (!Directory.Exists(destinationFolder))
				{
					Directory.CreateDirectory(destinationFolder);
				}

				destinationPath = defaultDestinationFileName;
			}

			return destinationPath;
		}

		/// <summary>
		/// Builds dir\name_backup_N.ext, with N one above the name's trailing number, and raises N
		/// until no such file exists. For example, plan gives plan_backup_1, and plan_backup_3
		/// gives plan_backup_4 if that is free.
		/// </summary>
		private static string FindUnusedFileName(string directoryPath, string fileName, string extension)
		{
			var version = FindVersionNumber(fileName);
			var cleanFileName = _fileVersionRex.Replace(fileName, string.Empty);
			if (!cleanFileName.Contains(BackupString))
			{
				cleanFileName += BackupString;
			}
			var newFileName = directoryPath + "\\" + cleanFileName + "_" + (++version) + "." + extension;
			while (File.Exists(newFileName))
			{
				newFileName = directoryPath + "\\" + cleanFileName + "_" + (++version) + "." + extension;
			}
			
			return newFileName;
		}

		/// <summary>
		/// Returns the number in the final underscore-digit group, or 0 when there is none. The
		/// underscore becomes a space, which int.TryParse accepts as leading white space. A value
		/// too large for int also gives 0.
		/// </summary>
		private static int FindVersionNumber(string fileName)
		{
			var matches = _fileVersionRex.Matches(fileName);
			if (matches.Count > 0)
			{
				int fileVersion;
				if (int.TryParse(matches[0].ToString().Replace('_', ' '), out fileVersion))
				{
					return fileVersion;
				}
			}

			return 0;
		}

		private static readonly Regex _fileVersionRex = new Regex(@"_(\d+)(?!.*\d)");


	}
}
