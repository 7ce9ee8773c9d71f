/*
 * Shared static values for the download module. Fixed limits and names are constants, while
 * mutable strings such as the active view and the selected template can be read and overwritten by
 * any code, so they act as global state.
 */
using System.Windows.Forms;

namespace Bellero.Modules.Download.Defines
{
    public static class ProjectConstants
    {
        public static string ActiveView = string.Empty;
        public static string ActualBTEngineError = "Error!";
        /// <summary>
        /// All entries are lowercase, so an exact comparison only matches input that has already
        /// been lowercased.
        /// </summary>
        public static readonly string[] ReservedWords =
            {
                @"guid",
                @"name",
                @"versionmodified",
                @"versioncreated",
                @"productname",
                @"themes",
                @"imageid",
                @"imagelocation",
                @"datemodified",
                @"datecreated",
                @"description",
                @"buildnumber",
                @"bellerostamp",
            };
        public static readonly string InvalidCharactersForDeviceName = "[\\]\\[\\\\\"\\\\\"\":*+?<>|!@#%^().]";
        public static string DeactivatedView = string.Empty;
        public static string ProjectDefaultTemplate = "Blank";
        public static string ProjectPathForFutureEdits = string.Empty;
        public static string ProjectSaveTriggerFromSAV = string.Empty;
        public static string ProjectTemplateSelected = string.Empty;
        public const string BrandManager = "BrandManager";
        /// <summary>
        /// Paired lower and upper limits: parameters span 1 to 65535, and SRAM record counts span
        /// 100 to 1000.
        /// </summary>
        public const int ParameterMaxValue = 65535;
        public const int ParameterMinValue = 1;
        public const int SRAM_RecordsMaxValue = 1000;
        public const int SRAM_RecordsMinValue = 100;
        public static string StartupPath = Application.StartupPath;
    }
}
