/*
 * Shared string keys and fixed layout sizes for the system architecture view models. The target
 * type names are compared case-insensitively with a device's TargetType in the target change
 * dialog, and the size properties return fixed values on every read.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public static class Defines
    {
        public static readonly string Ipc = "IPC";
        public static readonly string Kanpai = "Kanpai";
        public static readonly string Zenzai = "Zenzai";
        public static readonly string Aurora22 = "Aurora22";
        public static readonly string Aurora = "Aurora";
        public static readonly string Kabuto = "Kabuto";

        public static double ObjectHeight
        {
            get { return 150; }
        }

        public static double ObjectWidth
        {
            get { return 150; }
        }

        public static double TargetHeight
        {
            get { return 200; }
        }

        public static double TargetWidth
        {
            get { return 300; }
        }

        public static double DescriptionWidth
        {
            get { return 200; }
        }

        public static double DescriptionHeight
        {
            get { return 100; }
        }

        public const double CanvasHeight = 3000;
        public const double CanvasWidth = 3000;
        public const string Driver = "Driver";
        public const int MaxDriverCount = 10;
        /// <summary>
        /// Matched ordinally against a series Name in the target change dialog, where it hides the
        /// model for that series.
        /// </summary>
        public const string Pc = "IPC/PC/AT";
        public const string Resolution = "TargetInfo.Resolution";
        /// <summary>
        /// Compared with a series display name, not its Name, by the property editor to decide
        /// whether the model is shown.
        /// </summary>
        public const string PcDisplayName = "IPC or PC/AT";
        /// <summary>
        /// Series with this name are left out of the series list offered in the target change
        /// dialog.
        /// </summary>
        public const string KanpaiSeriesName = "HMIGTO-Series";
    }
}
