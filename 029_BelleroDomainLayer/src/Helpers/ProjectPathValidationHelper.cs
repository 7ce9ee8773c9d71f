using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.SharedInterfaces.Helper;
using Microsoft.Practices.Unity;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Infrastructure.Helpers
{
	/// <summary>
	/// Static checks run before a project is saved or opened; each returns false and, where it
	/// takes a flag, shows a localized message box.
	/// </summary>
	public static class ProjectPathValidationHelper
	{
		public const string DefaultProjectName = "_-~temp";
		public const int MaxProjectPathLength = 260;

		private static IMessageBoxService _messageBoxService;

		/// <summary>
		/// Resolved lazily from the "IocContainer" resource and cached; stays null, and messages
		/// are silently skipped, while that resource is absent.
		/// </summary>
		public static IMessageBoxService MessageBoxService
		{
			get
			{
				if (_messageBoxService == null)
				{
					var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
					_messageBoxService = container?.Resolve<IMessageBoxService>();
				}
				return _messageBoxService;
			}

		}
		public static bool IsDirectoryWritable(string directoryPath, string projectName)
		{
			// The length check runs first so an overlong path fails without touching the disk.
			if (IsPathTooLong(Path.Combine(directoryPath, projectName)))
			{
				return false;
			}

			try
			{
				// A missing directory is reported as writable; only an existing one is probed.
				if (Directory.Exists(directoryPath))
				{
					// DeleteOnClose with a 1-byte buffer creates and removes a random file,
					// proving write access without leaving anything behind.
					using (File.Create(Path.Combine(directoryPath, Path.GetRandomFileName())
						, 1, FileOptions.DeleteOnClose)) { }
				}
				return true;
			}
			catch (UnauthorizedAccessException)
			{
				ShowErrorMessageBox(string.Format(CultureInfo.InvariantCulture, GetLocalizedString("MSG_SAVE_ERROR"),
					string.Format(CultureInfo.InvariantCulture, GetLocalizedString("MSG_ACCESS_DENIED"), Path.Combine(directoryPath, projectName))),
					"TITLE_SAVE_PROJECT_ERROR");
				return false;
			}
			catch (IOException)
			{
				ShowErrorMessageBox(string.Format(CultureInfo.InvariantCulture, GetLocalizedString("MSG_SAVE_ERROR"),
					string.Format(CultureInfo.InvariantCulture, GetLocalizedString("MSG_ACCESS_DENIED"), Path.Combine(directoryPath, projectName))),
					"TITLE_SAVE_PROJECT_ERROR");
				return false;
			}
		}

		public static bool IsDiskSpaceAvailableToSave(string fromDirectory, string toPath, bool showErrorMessage = false)
		{
			// Compares the bytes under fromDirectory with free bytes at toPath; both helpers
			// return 0 on failure, so an unreadable target always fails the check.
			var validDiskSpaceAvailable = GetDirectorySize(fromDirectory) < GetDiskFreeSpace(toPath);
			if (!validDiskSpaceAvailable && showErrorMessage)
			{
				ShowErrorMessageBox(GetLocalizedString("MSG_DISK_FULL"), "TITLE_SAVE_PROJECT_ERROR");
			}

			return validDiskSpaceAvailable;
		}

		public static bool IsPathTooLong(string filePath, bool showErrorMessage = true)
		{
			// A length of 260 or more counts as too long; a null path is never too long because
			// the lifted comparison yields false.
			var isPathTooLong = (filePath?.Count() >= MaxProjectPathLength);
			if (isPathTooLong && showErrorMessage)
			{
				ShowErrorMessageBox(string.Format(CultureInfo.InvariantCulture, GetLocalizedString("ERROR_PATH_TOO_LONG"), MaxProjectPathLength), "MSG_ERROR");
			}

			return isPathTooLong;
		}

		public static bool IsProjectFileInUse(string projectFilePath, bool showErrorMessage = true)
		{
			try
			{
				// Opening for read-write succeeds only when no other process holds the file; any
				// IOException, including a missing file, counts as in use.
				using (File.Open(projectFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read)) { }
				return false;
			}
			catch (IOException)
			{
				if (showErrorMessage)
				{
					ShowErrorMessageBox(string.Format(CultureInfo.InvariantCulture, GetLocalizedString("MSG_ERROR_PROJECT_READONLY"),
						Path.GetFileNameWithoutExtension(projectFilePath)), "MSG_ERROR"); 
				}
				return true;
			}
			catch (Exception)
			{
				// Other failures, such as access denied, are treated as not in use.
				return false;
			}
		}

		public static bool IsProjectFileReadOnly(string filePath, bool showErrorMessage = true)
		{
			var isReadOnly = false;
			// A null, empty or missing path is reported as not read-only.
			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				var fileInfo = new FileInfo(filePath);
				isReadOnly = fileInfo.IsReadOnly;
			}

			if (isReadOnly && showErrorMessage)
			{
				ShowErrorMessageBox(GetLocalizedString("MSG_SAVE_ERROR_READONLY_FILE"), "TITLE_SAVE_PROJECT_ERROR");
			}

			return isReadOnly;
		}

		public static bool RemoveReadOnlyAttribute(string filePath)
		{
			if (File.Exists(filePath))
			{
				var fileInfo = new FileInfo(filePath);
				fileInfo.IsReadOnly = false;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Order matters: read-only is checked before the write probe, and the lock probe last, so
		/// the user sees the first matching message only.
		/// </summary>
		public static bool ValidateProjectFile(string filePath)
		{
			if (IsProjectFileReadOnly(filePath))
			{
				return false;
			}

			if (!IsDirectoryWritable(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath)))
			{
				return false;
			}

			if (IsProjectFileInUse(filePath))
			{
				return false;
			}

			return true;
		}

		public static bool ValidateSavePath(string newFolderPath, string newFileName, string sourceProjectPath, string sourceFileName)
		{
			var sourceFileFullPath = Path.Combine(sourceProjectPath, sourceFileName);
			var destinationFileFullPath = Path.Combine(newFolderPath, newFileName);
			var sourceFileFullName = Path.GetFullPath(sourceFileFullPath);
			var destinationFileFullName = Path.GetFullPath(destinationFileFullPath);
			// Both sides are full paths, so relative and absolute forms of the same file compare
			// as overwriting the source.
			var isOverWriting = string.Compare(sourceFileFullName.ToUpper(CultureInfo.InvariantCulture),
				destinationFileFullName.ToUpper(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) == 0;

			// Saving into the project cache root is refused along with a missing folder.
			if (!Directory.Exists(newFolderPath) || newFolderPath.StartsWith(ProjectCachePathHelper.GetProjectCacheRootPath().TrimEnd(Path.DirectorySeparatorChar)
				, StringComparison.OrdinalIgnoreCase))
			{
				ShowErrorMessageBox(GetLocalizedString("MSG_INVALID_PROJECTLOCATION"), "TITLE_SAVE_PROJECT_ERROR", null, MessageType.Warning);
				return false;
			}

			if (!IsDirectoryWritable(newFolderPath, newFileName))
			{
				return false;
			}

			if (!isOverWriting && !File.Exists(destinationFileFullPath))
			{
				return true;
			}

			if (!File.Exists(destinationFileFullPath))
			{
				return true;
			}

			// When overwriting the open source file, the lock check is skipped because this
			// application itself may hold it.
			if (!isOverWriting && IsProjectFileInUse(destinationFileFullPath))
			{
				return false;
			}

			if (IsProjectFileReadOnly(destinationFileFullPath))
			{
				return false;
			}

			return true;
		}

		private static ulong GetDirectorySize(string path)
		{
			try
			{
				if (!Directory.Exists(path))
				{
					return 0;
				}

				// The long sum is round-tripped through a string so a negative or unparsable
				// result becomes 0.
				return
					ulong.TryParse(new DirectoryInfo(path)
						.EnumerateFiles("*.*", SearchOption.AllDirectories)
						.Sum(f => f.Length).ToString(CultureInfo.CurrentCulture), out var size)
						? size
						: 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		private static ulong GetDiskFreeSpace(string folder)
		{
			ulong free = 0;
			try
			{
				if (NativeMethods.GetDiskFreeSpaceEx(folder, out var freeBytesAvailable
					, out var totalNumberOfBytes, out var totalNumberOfFreeBytes))
				{
					// Free bytes available to the caller, which can be less than total free bytes
					// under disk quotas.
					free = freeBytesAvailable;
				}

				return free;
			}
			catch
			{
				return free;
			}
		}

		private static string GetLocalizedString(string key)
		{
			return LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + key);
		}

		private static void ShowErrorMessageBox(string message, string titleKey, string detailMessage = null,
			MessageType messageType = MessageType.Error)
		{
			// The title is a localization key; the message is already localized by the caller.
			MessageBoxService?.ShowMessage(message, GetLocalizedString(titleKey), messageType, detailMessage);
		}
	}	
}
