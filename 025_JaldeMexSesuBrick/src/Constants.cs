/*
 * Holds shared identifiers and paths: product GUIDs, server address constants, registry key and
 * value names, and fixed message texts named after server error conditions. It also builds local
 * folder paths from the user's local application data folder and from the all-users desktop
 * folder. The path properties are recomputed on every read, so changing
 * UseSpecialCharactersInAppDataDirectory affects SesuLocalAppDataDirectory and FncStoragePath
 * straight away.
 */
using System;
using System.IO;

namespace JaldeMex.SesuBrick
{
    public static class Constants
    {
        public static readonly Guid ProductCodeFLM = new Guid("{302B03D6-9633-56C8-BAA3-CB17C80BFD25}");
        public static readonly Guid ProductCodeSesu = new Guid("{5F8E992A-9492-471C-A412-684A0CAFAE44}");
        public static readonly Guid ProductCodeUnitTestProduct1 = new Guid("{29059A85-0BBC-91F3-997C-BEDEA28C80CA}");
        public static readonly string ProductNameUnitTestProduct1 = "SESU_UT_Product1";
        public static readonly Guid ProductCodeGuiUnitTestProduct1 = new Guid("{6E4C3B94-2FF0-4984-BBE8-41E93BD0A582}");
        public static readonly string ProductVersion_1_0 = "1.0";

        public const string PreProductionFncUrl = "http://www.update-pp.dev.vendor.example";
        public const string ProductionFncUrl = "https://www.update.vendor.example";
        public const string FncUrlRegistryKeyName = @"Software\JaldeMex\Software Update\";
        public const string FncUrlRegistryValueName = "ServerURL";
        public const string FncUrlRegistryContentForMockup = "MOCKUP";
        public const string MockupDownloadSpeedRegistryValueName = "MockupDownloadSpeed";
        /// <summary>
        /// Internal, so only this assembly can see these message texts.
        /// </summary>
        internal const string FlexeraInvalidProductVersionIdentifier = "Invalid product version";
        internal const string FlexeraInvalidProductCodeIdentifier = "Invalid product code";
        internal const string FlexeraWrongServerUrlIdentifier = "The remote server returned an error: (404) Not Found";
        internal const string FlexeraNoConnectionIdentifier = "The remote name could not be resolved";
        internal const string FlexeraUnableToConnectIdentifier = "Unable to connect to the remote server";
        internal const string FlexeraInvalidLanguageCodeIdentifier = "Invalid language code";
        internal const string FlexeraTimeoutConnectIdentifier = "Timeout on connection to server";

        /// <summary>
        /// Process-wide switch that defaults to false.
        /// </summary>
        public static bool UseSpecialCharactersInAppDataDirectory
        {
            get { return useSpecialCharactersInAppDataDirectory; }
            set { useSpecialCharactersInAppDataDirectory = value; }
        }

        private static bool useSpecialCharactersInAppDataDirectory = false;

        public static string SesuLocalAppDataDirectory
        {
            get
            {
                // Path.Combine needs the backslash inside the literal to nest two levels, giving
                // LocalAppData\JaldeMex\Software Update.
                string localAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"JaldeMex\Software Update");
                if (UseSpecialCharactersInAppDataDirectory)
                {
                    // Adds one more folder level, named by this literal, which also moves
                    // FncStoragePath below it.
                    localAppDataDirectory = Path.Combine(localAppDataDirectory, "Vìctor_äÜê");
                }
                return localAppDataDirectory;
            }
        }

        public static string SesuLocalDownloadDirectory
        {
            get
            {
                // Replace is case-sensitive and changes every "Desktop" in the path. Example:
                // C:\Users\Public\Desktop becomes C:\Users\Public\Downloads\JaldeMex\Software
                // Update\Downloads.
                string localAppDataDirectory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory).Replace(@"Desktop", @"Downloads"),
                    @"JaldeMex\Software Update\Downloads");
                return localAppDataDirectory;
            }
        }

        public static string FncStoragePath
        {
            // Follows the special-character switch, because it is built on
            // SesuLocalAppDataDirectory.
            get { return Path.Combine(SesuLocalAppDataDirectory, "FncStorage"); }
        }
    }
}
