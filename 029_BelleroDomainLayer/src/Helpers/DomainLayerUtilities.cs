using Codeplex.Data;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Defines a set of commonly used functions shared by the <see cref="DomainLayer"/>.
    /// </summary>
    public static class UnixTime
    {
        /// <summary>
        /// The maximum time of day in seconds.
        /// </summary>
        public static uint TimeOfDayMax = 86400;

        /// <summary>
        /// The Unix epoch time.
        /// </summary>
        public static DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns the UTC time based on the provided Unix time.
        /// </summary>
        /// <param name="unixTime">The Unix time.</param>
        /// <returns><see cref="DateTime"/> of UTC time based on Unix time.</returns>
        public static DateTime FromUnixTime(uint unixTime) => UnixEpoch.AddSeconds(unixTime);

        /// <summary>
        /// Returns the local time based on the provided Unix time.
        /// </summary>
        /// <param name="timeStamp">The Unix time.</param>
        /// <returns><see cref="DateTime"/> of local time based on Unix time.</returns>
        public static DateTime FromUnixUtcTime(this uint timeStamp)
        {
            // Seconds are added to the UTC epoch and the result then converted to the machine's
            // local zone.
            DateTime time = UnixEpoch.ToUniversalTime();
            time = time.AddSeconds(timeStamp);
            return time.ToLocalTime();
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> to Unix time.
        /// </summary>
        /// <param name="dateTime">The local DateTime.</param>
        /// <returns>The local Unix time.</returns>
        public static uint ToUnixTime(DateTime dateTime) => (uint)dateTime.Subtract(UnixEpoch).TotalSeconds;

        /// <summary>
        /// Converts a <see cref="DateTime"/> to a Coordinated Universal Time (UTC) Unix time.
        /// </summary>
        /// <param name="date">A <see cref="DateTime"/> instance.</param>
        /// <returns>A Unix time, expressed in Coordinated Universal Time (UTC).</returns>
        public static uint ToUtcUnixTime(this DateTime date) => (uint)new DateTimeOffset(date.ToUniversalTime()).ToUnixTimeSeconds();
    }

    /// <summary>
    /// The static Domain Layer Utilities class.
    /// </summary>
    internal static class DomainLayerUtilities
    {
        #region Private Fields

        /// <summary>
        /// The base path.
        /// </summary>
        private static string basePath;

        /// <summary>
        /// The data path.
        /// </summary>
        private static string dataPath;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the base path.
        /// </summary>
        internal static string GetBasePath()
        {
            // The first computed value is cached; SetBasePath can replace it, but the data path
            // keeps whatever it cached earlier.
            if (basePath != null)
            {
                return basePath;
            }

            // CodeBase is a file URI, so LocalPath is needed to get a normal file system path.
            Uri pathUri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            return basePath = Path.GetDirectoryName(pathUri.LocalPath);
        }

        /// <summary>
        /// Gets the bellero data path.
        /// </summary>
        internal static string GetBelleroDataPath()
        {
            if (dataPath != null)
            {
                return dataPath;
            }

            dataPath = Path.Combine(GetBasePath(), "BelleroData");
            return dataPath;
        }

        /// <summary>
        /// Sets the base path.
        /// </summary>
        /// <param name="path">The path.</param>
        internal static void SetBasePath(string path)
        {
            basePath = path;
        }

        #endregion Public Methods

        /// <summary>
        /// Copies the directory.
        /// </summary>
        /// <param name="sourceDirectory">The source directory.</param>
        /// <param name="targetDirectory">The target directory.</param>
        /// <returns></returns>
        public static bool CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo source = new DirectoryInfo(sourceDirectory);
            DirectoryInfo target = new DirectoryInfo(targetDirectory);
            return CopyAll(source, target);
        }

        /// <summary>
        /// Copies the file.
        /// </summary>
        /// <param name="srcFileName">The source file.</param>
        /// <param name="destFileName">The destination file.</param>
        public static void CopyFile(this string srcFileName, string destFileName)
        {
            if (File.Exists(srcFileName))
            {
                File.Copy(srcFileName, destFileName, true);
            }
        }

        /// <summary>
        /// Copies the files.
        /// </summary>
        /// <param name="srcPath">The source path.</param>
        /// <param name="destPath">The destination path.</param>
        /// <param name="searchPattern">The search pattern.</param>
        public static void CopyFiles(string srcPath, string destPath, string searchPattern)
        {
            if (!Directory.Exists(srcPath))
            {
                return;
            }

            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            DirectoryInfo directory = new DirectoryInfo(srcPath);
            var files = directory.EnumerateFiles(searchPattern, SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                // Only the extension is lower-cased; the file name keeps its case.
                string fileName = Path.GetFileNameWithoutExtension(file.FullName);
                string fileExtn = file.Extension.ToLowerInvariant();
                string newFile = Path.Combine(destPath, FormattableString.Invariant($"{fileName}{fileExtn}"));
                CopyFile(file.FullName, newFile);
            }
        }

        /// <summary>
        /// Deletes the directory.
        /// </summary>
        /// <param name="path">The file path.</param>
        public static void DeleteDirectory(this string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);

            // clean the files if the folder exists
            if (folder.Exists)
            {
                // The folder itself is left in place; only its contents are removed.
                foreach (FileInfo file in folder.EnumerateFiles())
                {
                    file.Delete();
                }

                foreach (DirectoryInfo subfolder in folder.EnumerateDirectories())
                {
                    // Each subfolder is emptied before it is deleted, because Delete without
                    // recursion fails on a non-empty folder.
                    DeleteDirectory(subfolder.FullName);
                    subfolder.Delete();
                }
            }
        }

        /// <summary>
        /// Gets the last write time.
        /// </summary>
        /// <param name="srcFileName">The file path.</param>
        public static DateTime GetLastWriteTime(this string srcFileName)
        {
            return File.GetLastWriteTime(srcFileName);
        }

        /// <summary>
        /// To remove unneccessary spaces from the database.
        /// </summary>
        /// <param name="dbConnection"></param>
        public static void RunVacuum(IDbConnection dbConnection)
        {
            string sqlQuery = "vacuum;";
            DbExecutor.ExecuteNonQuery(dbConnection, sqlQuery);
        }

        /// <summary>
        /// Gets the application data setting path.
        /// </summary>
        internal static string GetAppDataSettingPath()
        {
            string strCompanyName = "Zallanex Electric";
            string currentVersion = "3.0";
            string productName = "Imagine";

            string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(AppDataPath, strCompanyName, productName, currentVersion);
        }

        internal static StringBuilder TabAndAppendLine(this StringBuilder builder, string text, int indent = 1)
        {
            for (int i = 0; i < indent; i++)
            {
                builder.Append("\t");
            }

            return builder.AppendLine(text);
        }

        internal static string GetEscapedPath(this string path)
        {
            string escPath = path;
            if (Path.IsPathRooted(path))
            {
                string fullProjectPath = Path.GetFullPath(path);
                // The path from its first backslash onwards is kept, so the drive part is dropped,
                // e.g. "C:\\Proj\\a" becomes "\\Proj\\a".
                int localProjectPathIndex = fullProjectPath.IndexOf("\\", StringComparison.Ordinal);
                if (localProjectPathIndex >= 0)
                {
                    escPath = fullProjectPath.Substring(localProjectPathIndex, fullProjectPath.Length - localProjectPathIndex);
                }
            }

            // Each backslash is doubled so the path can be embedded in text that treats a
            // backslash as an escape.
            return escPath?.Replace("\\", "\\\\");
        }

        /// <summary>
        /// Copies all.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        private static bool CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            if (!source.Exists)
            {
                return false;
            }

            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // A copy failure on a file gives false instead of an exception; files copied before
            // the failure remain at the target.
            try
            {
                //Copy the source directory files
                foreach (FileInfo file in source.EnumerateFiles())
                {
                    file.CopyTo(Path.Combine(target.FullName, file.Name), true);
                }
            }
            catch (IOException)
            {
                //Exceptions should not be thrown, so just return false
                return false;
            }

            //Copy child directories recursively
            foreach (DirectoryInfo sourceSubDirectory in source.EnumerateDirectories())
            {
                DirectoryInfo targetSubDirectory = target.CreateSubdirectory(sourceSubDirectory.Name);
                // The first failing subfolder stops the copy and returns false.
                if (!CopyAll(sourceSubDirectory, targetSubDirectory))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
