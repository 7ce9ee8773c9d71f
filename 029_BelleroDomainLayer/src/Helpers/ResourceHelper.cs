using Bellero.Infrastructure.Defines;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
	public static class ResourceHelper
	{
		private static string applicationLanguage = "en-US";
		private static Application sourceApplication;

		public static string ApplicationLanguage
		{
			set => applicationLanguage = value;
		}

		public static int ProjectExplorerItemCount { get; set; }

		public static Application SourceApplication
		{
			set => sourceApplication = value;
		}

		public static string GetApplicationLanguage()
		{
			return applicationLanguage;
		}

		public static void CopyFromResourceFileToLocalFile(Assembly assembly, string resourceFile, string fullPathOfLocalFile)
		{
			// Reads as text with default encoding; a missing resource yields an empty file.
			using (var sr = new StreamReader(GetResourceStream(assembly, resourceFile)))
			using (var sw = new StreamWriter(fullPathOfLocalFile))
			{
				sw.Write(sr.ReadToEnd());
			}
		}

		public static string GetLocalApplicationDataFolder()
		{
			string path = Path.Combine(
							 Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ConfigurationManager.AppSettings["BrandName"], ConfigurationManager.AppSettings["AppName"], ConfigurationManager.AppSettings["DisplayAppVersion"]);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}

		/// <summary>
		/// Falls back to Application.Current the first time, when no source application was set;
		/// returns null without one.
		/// </summary>
		public static object GetResource(object key)
		{
			if (sourceApplication == null)
			{
				sourceApplication = Application.Current;
			}

			return sourceApplication?.TryFindResource(key);
		}

		public static Stream GetResourceStream(Assembly assembly, string resourceName)
		{
			var matchedResourceStream = Stream.Null;
			// Substring match: zero matches return Stream.Null, more than one throws.
			var matchedResourceNames = assembly.GetManifestResourceNames().Where(x => x.Contains(resourceName)).ToArray();
			if (matchedResourceNames.Length == 1)
			{
				matchedResourceStream = assembly.GetManifestResourceStream(matchedResourceNames[0]);
			}
			else if (matchedResourceNames.Length > 1)
			{
				throw new ArgumentException("Ambiguous name, Cannot identify resource", resourceName);
			}
			return matchedResourceStream;
		}

		public static FileState IsFileAccessible(string filePath)
		{
			FileStream stream = null;
			var result = FileState.CanAccess;
			try
			{
				stream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException excep)
			{
				// A missing file or folder is FileNotFound; any other IOException, such as a lock,
				// is CannotAccess. UnauthorizedAccessException is not caught.
				if (excep.GetType() == typeof(FileNotFoundException))
				{
					result = FileState.FileNotFound;
				}
				else if (excep.GetType() == typeof(DirectoryNotFoundException))
				{
					result = FileState.FileNotFound;
				}
				else
				{
					result = FileState.CannotAccess;
				}
			}
			finally
			{
				stream?.Dispose();
			}

			return result;
		}
	}
}
