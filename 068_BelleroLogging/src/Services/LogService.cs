using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Bellero.Logging.Services
{
    /// <summary>
    /// Appends the application's error entries to one log file in the user's local application data; a failing write
    /// is dropped so logging never breaks the caller.
    /// </summary>
    public static class LogService
    {
        private const string LogFileName = "Bellero.log";
        private static readonly object Sync = new object();

        /// <summary>The folder that holds the log file, named in messages that send the user to the log.</summary>
        public static string GetLogLocation() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Bellero", "Logs");

        public static void LogError(string message) => Write(LogLevel.Error, message);

        public static void LogError(Exception exception) => Write(LogLevel.Error, GetExceptionMessage(exception));

        public static void LogFatal(string message) => Write(LogLevel.Fatal, message);

        /// <summary>The message, type and stack of an exception and of each inner exception.</summary>
        public static string GetExceptionMessage(Exception exception)
        {
            var text = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (text.Length > 0)
                {
                    text.AppendLine("--- inner exception ---");
                }

                text.AppendLine($"{current.GetType().FullName}: {current.Message}");
                text.AppendLine(current.StackTrace);
            }

            return text.ToString();
        }

        private static void Write(LogLevel level, string message)
        {
            try
            {
                var folder = GetLogLocation();
                Directory.CreateDirectory(folder);
                var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}{3}", DateTime.Now, level, message, Environment.NewLine);
                lock (Sync)
                {
                    File.AppendAllText(Path.Combine(folder, LogFileName), line);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
