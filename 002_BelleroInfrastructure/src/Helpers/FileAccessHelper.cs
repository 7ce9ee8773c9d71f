/*
 * Copies and deletes directory trees. CopyDirectory wraps both paths and hands them to the
 * recursive CopyAll, which copies the files at each level and then descends into subfolders,
 * returning false on the first IOException. DeleteDirectory first clears read-only flags through
 * DisableReadOnlyAttribute and only then deletes recursively.
 */
using Bellero.Utilities;
using System.IO;
using System.Linq;

namespace Bellero.Infrastructure.Helpers
{
	public static class FileAccessHelper
	{
		public static bool CopyDirectory(string sourceDirectory, string targetDirectory)
		{
			var sourceDirectoryInfo = new DirectoryInfo(sourceDirectory);
			var targetDirectoryInfo = new DirectoryInfo(targetDirectory);
			return CopyAll(sourceDirectoryInfo, targetDirectoryInfo);
		}

		public static void DeleteDirectory(string directory)
		{
			if (!Directory.Exists(directory))
			{
				return;
			}
			var directoryInfo = new DirectoryInfo(directory);
			DisableReadOnlyAttribute(directoryInfo);
			directoryInfo.Delete(true);
		}

		public static void DisableReadOnlyAttribute(DirectoryInfo directoryInfo)
		{
			if ((directoryInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// Replaces all attributes, not just ReadOnly: a hidden read-only folder becomes
				// Normal and loses Hidden too.
				directoryInfo.Attributes = FileAttributes.Normal;
			}
			directoryInfo.GetFiles("*", SearchOption.AllDirectories)
				 .Where(f => (f.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				 .ForEach(f => { f.Attributes = FileAttributes.Normal; });
		}

		private static bool CopyAll(DirectoryInfo source, DirectoryInfo target)
		{
			if (!Directory.Exists(target.FullName))
				Directory.CreateDirectory(target.FullName);

			try
			{
				// Existing target files are overwritten. Only IOException becomes false; other
				// exceptions propagate, and files copied so far stay in place.
				foreach (var fi in source.GetFiles())
					fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
			}
			catch (IOException)
			{
				return false;
			}

			foreach (var diSourceSubDir in source.GetDirectories())
			{
				var nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
				// A failure anywhere below propagates false up every level and skips the remaining
				// sibling folders.
				if (!CopyAll(diSourceSubDir, nextTargetSubDir))
				{
					return false;
				}
			}
			return true;
		}
	}
}
