using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.Project.Helper
{
    /// <summary>
    /// This helper allows to validate project paths and project files.
    /// </summary>
    internal static class ProjectPathValidationHelper
    {
        /// <summary>
        /// Paths of this length or more are rejected, matching the classic Windows MAX_PATH limit
        /// of 260.
        /// </summary>
        public const int MaxProjectPathLength = 260;

        /// <summary>
        /// Check whether the project path reaches the maximum allowed path length.
        /// </summary>
        /// <param name="filePath">The path of the file.</param>
        /// <returns>Return true if the path is too long.</returns>
        public static bool IsPathTooLong(string filePath)
        {
            // A null path gives null, which compares as false, so null is never too long.
            return filePath?.Length >= MaxProjectPathLength;
        }

        /// <summary>
        /// Check if the given project file is Read only or not.
        /// </summary>
        /// <param name="filePath">The given project file path.</param>
        /// <returns>True if the project file is read only, otherwise False.</returns>
        public static bool IsProjectFileReadOnly(string filePath)
        {
            var isReadOnly = false;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                isReadOnly = fileInfo.IsReadOnly;
            }

            return isReadOnly;
        }

        /// <summary>
        /// Remove Read only attribute for the given project file.
        /// </summary>
        /// <param name="filePath">The project file path.</param>
        /// <returns>True if the read only attribute is removed, otherwise false.</returns>
        public static bool RemoveReadOnlyAttribute(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            var fileInfo = new FileInfo(filePath);

            // Make the file writable
            fileInfo.IsReadOnly = false;
            return true;
        }

        /// <summary>
        /// Sums all file lengths under the folder recursively; a missing folder or any error gives
        /// 0.
        /// </summary>
        public static long GetDirectorySize(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    return 0;
                }

                var dir = new DirectoryInfo(path);
                var directorySize = dir.EnumerateFiles("*.*", SearchOption.AllDirectories)
                    .Sum(f => f.Length);

                // Round-trips through text with a default of 0, so an unparsable result becomes 0.
                return directorySize.ToString(CultureInfo.CurrentCulture).TryParseToInt64OrDefault(0);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Probes writability by creating and deleting a random temp file of the given size; a too
        /// long path returns OtherIssue before touching the disk. showErrorMessage is not read
        /// here.
        /// </summary>
        public static CreateFileStatus TryCreateFile(string fromDirectory, string fileName, bool showErrorMessage,
            long size)
        {
            if (IsPathTooLong(Path.Combine(fromDirectory, fileName)))
            {
                return CreateFileStatus.OtherIssue;
            }

            var canCreate = CreateFileStatus.CanCreate;
            // A random name avoids clashing with existing files; e.g. "temp_" plus 32 hex digits.
            var destPath = Path.Combine(fromDirectory, "temp_" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var fileStream = new FileStream(destPath, FileMode.Create,
                           FileAccess.Write)) // my goal is to just create the file,
                {
                    // Reserving the full size also checks that enough free space exists.
                    fileStream.SetLength(size);
                    // not to write something, so we don't need to write anything to the filestream
                }

                File.Delete(destPath); // delete file
            }
            catch (UnauthorizedAccessException)
            {
                canCreate = CreateFileStatus.UnauthorizedAccessException;
            }
            catch (IOException)
            {
                canCreate = CreateFileStatus.IoException;
            }
            catch (Exception)
            {
                canCreate = CreateFileStatus.OtherIssue;
            }
            finally
            {
                // Cleans up a file left behind after a failure; skipped on access denial, where
                // deleting would fail as well.
                if (canCreate != CreateFileStatus.UnauthorizedAccessException && File.Exists(destPath))
                {
                    File.Delete(destPath);
                }
            }

            return canCreate;
        }
    }

    public enum CreateFileStatus
    {
        CanCreate = 0,
        UnauthorizedAccessException = 1,
        IoException = 2,
        OtherIssue = 3
    }
}
