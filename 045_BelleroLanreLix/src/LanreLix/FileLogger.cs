/*
 * Append-only text log for migration messages, kept in static state. SetFilePath picks an unused
 * file name next to the given path, and each Log call appends one line to it. Until SetFilePath
 * runs the path is empty and every write fails silently.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace LanreLix
{
    public class FileLogger
    {
        /// <summary>
        /// Starts empty, and File.AppendAllText rejects an empty path, so nothing is logged before
        /// SetFilePath.
        /// </summary>
        private static string _filePath = string.Empty;

        public static string GetFilePath()
        {
            return _filePath;
        }

        public static void SetFilePath(string path)
        {
            // The name is unused only when SetFilePath runs. Later writes append to that file even
            // if something else creates it in the meantime.
            _filePath = FindUnusedFileName(path);
        }

        public static void Log(EventLogEntryType severity, string message)
        {
            try
            {
                // Each line is the upper-case severity, " : " and the message. For example,
                // Information gives "INFORMATION : text".
                File.AppendAllText(_filePath, severity.ToString().ToUpper() + " : " + message + Environment.NewLine);
            }
#pragma warning disable CC0004
            catch { }
#pragma warning restore CC0004
        }

        private static string FindUnusedFileName(string fileName)
        {
            // With an absolute path, Path.Combine keeps the rooted second part, so the result
            // stays in the given folder. Example: "C:\Out\Plant" gives
            // "C:\Out\Plant_MigrationLog.txt", then "_1", "_2" and so on while those files exist.
            string path = Path.GetDirectoryName(fileName);
            int count = 0;
            fileName = fileName + "_MigrationLog";
            string fullPath = Path.Combine(path, fileName + ".txt");
            while (File.Exists(fullPath))
            {
                count++;
                fullPath = Path.Combine(path, fileName + "_" + count + ".txt");
            }

            return fullPath;
        }
    }
}
