using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Process-wide log and paths of the update programs (the update windows and the SUT service).
    /// </summary>
    public static class Global
    {
        private static ILog _log = LogManager.GetLogger(typeof(Global));

        public static ILog Log
        {
            get { return _log; }
        }

        public static string GetExecutingAssemblyDirectory()
        {
            // The folder the update program's libraries are installed in; under a service host the
            // entry assembly is the host's, so it is not asked.
            return Path.GetDirectoryName(typeof(Global).Assembly.Location);
        }

        /// <summary>
        /// Reads the log4net configuration from the given file and logs through the named logger
        /// from then on; without the file the default logger stays.
        /// </summary>
        public static void UseNonDefaultLoggingConfig(string configFilename, string loggerName)
        {
            if (File.Exists(configFilename))
            {
                XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetExecutingAssembly()), new FileInfo(configFilename));
                _log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), loggerName);
            }
            else
            {
                _log.Warn("UseNonDefaultLoggingConfig: logging config file not found: " + configFilename);
            }
        }

        /// <summary>
        /// Version of the running update program as the profile upload reports it: major, minor and
        /// build.
        /// </summary>
        public static string GetSesuVersionForProfileUpload()
        {
            var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            return version.ToString(3);
        }

        /// <summary>
        /// True when the file SpeedupCycles stands in the update program's local data folder: the
        /// cyclic jobs then run at short intervals (for tests).
        /// </summary>
        public static bool AreSesuCyclesInSpeedupMode()
        {
            try
            {
                return File.Exists(Path.Combine(JaldeMex.SesuBrick.Constants.SesuLocalAppDataDirectory, "SpeedupCycles"));
            }
            catch (Exception ex)
            {
                _log.Error("AreSesuCyclesInSpeedupMode: exception caught", ex);
                return false;
            }
        }
    }
}
