/*
 * Builds help file paths from app settings, the executing assembly's folder and the current
 * localization culture. It then opens a transfer help topic of the feature guide in an external
 * process.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Bellero.Logging.Services;
using Bellero.Utilities;
using WPFLocalizeExtension.Engine;

namespace Bellero.Infrastructure.Helpers
{
    public class HelperFile
    {
        [CoverageExcludeAttribute("Temporary, will test with sample file once available")]
        public static string GetHelpFilePath(string subfolder = "HelpFileSubFolderName")
        {
            var assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var helpFileFolderName = ConfigurationManager.AppSettings.Get("HelpFileFolderName");
            // subfolder is an appSettings key, not a folder name. A key missing from the settings
            // gives null, which makes Path.Combine throw.
            var helpFileSubFolderName = ConfigurationManager.AppSettings.Get(subfolder);
            var helpFileName = ConfigurationManager.AppSettings.Get("HelpFileName");

            // Culture names containing en-US are cut to their first two letters, "en", while other
            // cultures such as "ja-JP" keep their full name as the language folder.
            var languageCode = LocalizeDictionary.Instance.Culture.Name;
            if (languageCode.Contains("en-US"))
            {
                languageCode = languageCode.Substring(0, 2);
            }

            var pathName = Path.Combine(assemblyFolder, helpFileFolderName, languageCode, helpFileSubFolderName, helpFileName);
            return pathName;
        }

        public static void LaunchTransferHelpPath()
        {
            try
            {
                // Returns silently when the guide file is missing. Any exception from the lookup
                // or the process start is logged instead of thrown.
                if (!File.Exists(GetHelpFilePath("FeatureGuideFolderName")))
                {
                    return;
                }

                string helpPath = GetTransferHelpPath();

                Process.Start("IEXPLORE", helpPath);
            }
            catch (Exception ex)
            {
                LogService.LogError(ex);
            }
        }

        private static string GetTransferHelpPath()
        {
            // The path becomes a file URI, and the appended fragment selects a topic inside the
            // guide.
            return "file:///" + GetHelpFilePath("FeatureGuideFolderName") + "#t=simulation_download%2Fsimulation_download_downloading_a_project_over_ethernet_ipsec.htm#process";
        }
    }
}
