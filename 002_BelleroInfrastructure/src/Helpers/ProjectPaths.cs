/*
 * Creates and removes a temporary working folder for a project. Open makes a GUID-named folder
 * under the cache root, the brand and the current process id, publishes it through the static
 * TempDirectoryName, and keeps a .dat file open inside it. Close releases that stream and deletes
 * the folder, then deletes the per-process parent folder if it is now empty. Close acts only after
 * Open, because it checks for the open stream.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Helper;
using System.Diagnostics;
using System.IO;

namespace Bellero.Infrastructure.Helpers
{
	public class ProjectPaths
	{
		private DomainLayer.Interface.Brand mBrand;
		private string mCurrentProjectFileName;

		private FileStream mLockFileStream;
		private string mTempDirectoryName = string.Empty;

		public ProjectPaths(string currentProjectFileName, IApplicationEnvService envService)
		{
			// The static name is shared by all instances and is reset whenever a new instance is
			// built.
			TempDirectoryName = string.Empty;
			mCurrentProjectFileName = currentProjectFileName;
			mBrand = envService.Brand;
		}

		public static string TempDirectoryName { get; private set; }

		public void Close()
		{
			if (mLockFileStream != null)
			{
				mLockFileStream.Close();
				mLockFileStream = null;
				Delete();
			}
		}

		public void Open()
		{
			var folderPath = TempDir(mBrand);
			var dirName = System.Guid.NewGuid().ToString();

			var newFolderPath = folderPath + "\\" + dirName;
			if (Directory.Exists(newFolderPath))
			{
				Directory.Delete(newFolderPath, true);
			}

			mTempDirectoryName = Directory.CreateDirectory(newFolderPath).FullName;
			TempDirectoryName = mTempDirectoryName;

			var fileName = mTempDirectoryName + "\\" + dirName;
			// With no share mode given, the file stays exclusively open until Close.
			mLockFileStream = File.Open(fileName + ".dat", FileMode.Create, FileAccess.ReadWrite);
		}

		private static string TempDir(DomainLayer.Interface.Brand brand)
		{
			// No separator is added between the cache root and the brand, so the root path must
			// already end with one.
			return ProjectCachePathHelper.GetProjectCacheRootPath() + brand + "\\Bellero\\" + Process.GetCurrentProcess().Id;
		}

		private void Delete()
		{
			if (Directory.Exists(mTempDirectoryName))
			{
				Directory.Delete(mTempDirectoryName, true);
			}

			var parentPath = TempDir(mBrand);
			if (Directory.Exists(parentPath) && Directory.GetFileSystemEntries(parentPath).Length == 0)
			{
				// Removes the per-process folder only once no other ProjectPaths folders from
				// this process remain.
				Directory.Delete(parentPath, false);
			}
		}

	}
}
