/*
 * Holds fixed layout sizes, resource paths and string keys for the system architecture module;
 * each size getter returns 100.0, and PositionAndConnectionManager builds its drawing grid from
 * these sizes.
 */
using Microsoft.Practices.Prism.Modularity;

namespace Bellero.Modules.SystemArchitecture.Constants
{
    /// <summary>
    /// Defines Common Constants across module.
    /// </summary>
    public static class Defines
    {

        #region Constants

        public static double ObjectHeight
        {
            get { return 100.0; }
        }

        public static double ObjectWidth
        {
            get { return 100.0; }
        }

        public static double TargetHeight
        {
            get { return 100.0; }
        }

        public static double TargetWidth
        {
            get { return 100.0; }
        }

        /// <summary>
        /// Composite format string with three placeholders, so a format call must supply three
        /// arguments.
        /// </summary>
        public static string DriversDisplayName = "{0}-{1}({2})";

        public const double CanvasHeight = 3000.0;

        public const double CanvasWidth = 3000.0;
        /// <summary>
        /// Pack URIs address images inside this module's assembly, while the ../Images paths below
        /// are relative paths.
        /// </summary>
        public const string ClearSearchIconPath = @"pack://application:,,,/Bellero.Modules.SystemArchitecture;component/SystemArchitectureTools/Images/Cross.png";

        public const string ComportImageSource = @"../Images/COM_VXD.png";

        public const string DefaultIPAddress = "127.0.0.1";

        public const string DeviceView = "DEVICES_VIEW";

        public const string DriverModel = "DriverModel";

        public const string DriverSeries = "DriverSeries";

        public const string EthernetPortImageSource = @"../Images/Ethernet_VXD.png";

        public const string ImagePath = @"../Images/HMIDT.jpg";

        public const string IPAddress = "IpAddress";

        /// <summary>
        /// Upper bound for connection ids per port type: PositionAndConnectionManager picks ids
        /// from 1 to this value and returns 0 once that many connections of one type exist.
        /// </summary>
        public const int MaxDriverCount = 10;

        public const string ModelName = "HMIDT542+HMIG3U(800x600)";

        public const string SearchIconPath = @"pack://application:,,,/Bellero.Modules.SystemArchitecture;component/SystemArchitectureTools/Images/Search.png";

        public const string SystemArchitecture = "SAV";

        public const string UsbPortImageSource = @"../Images/USB_VXD.png";

        #endregion
    }
}
