/*
 * Gathers machine, user, settings and licensing facts into named groups of a SesuDataCollector
 * profile and uploads that profile, then runs a blocking loop that drains a queue of runtime
 * values into the same profile. SendProfileDataAndMonitorRuntimeQueue runs the general, hardware,
 * settings and, when a WPF application exists, fulfilment collectors in that order. Each collector
 * writes values with CreateProfileData and uploads only when the improvement-program setting is
 * active. The method then stays in MonitorRuntimeQueue until StopRuntimeQueueMonitor sets the stop
 * flag. Callers and the UpdateManagerStatistic event handler feed the queue through
 * EnqueueRuntimeProfileValue, and a failed upload is remembered in static state and retried on the
 * next cycle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using log4net;
using Microsoft.Win32;
using JaldeMex.IdManager;
using JaldeMex.SesuBrick;
using JaldeMex.SesuDataCollectorBrick;
using JaldeMex.SoftwareUpdate.ViewModels.TabSettings;
using Application = System.Windows.Application;

namespace JaldeMex.SoftwareUpdate
{
    public class DataCollector
    {
        #region Constants

        /// <summary>
        /// These five strings are group names, passed as the first argument of CreateProfileData so
        /// that each value lands in one group of the profile; the constants below them are value
        /// names inside those groups.
        /// </summary>
        private const string GeneralDataGroup = "GeneralData";
        private const string HardwareDataGroup = "HardwareData";
        private const string SesuSettings = "SesuSettings";
        private const string RuntimeData = "RuntimeData";
        private const string OneLicensingFulfillmentDataGroup = "1LFulfillmentData";

        private const string DisplayDpiSetting = "DisplayDpiSetting";
        private const string WindowsVersion = "WindowsVersion";
        private const string WindowsName = "WindowsName";
        private const string WindowsIs64Bit = "WindowsIs64Bit";
        private const string WindowsReleaseId = "WindowsReleaseId";
        private const string ClrVersion = "CLRVersion";
        private const string ClrVersionFromRegistry = "ClrVersionFromRegistry";

        private const string Locale = "Locale";
        private const string TimeZone = "TimeZone";
        private const string UtcOffset = "UtcOffset";
        private const string Location = "Location";
        private const string InputLanguage = "InputLanguage";
        private const string VirtualMachine = "VirtualMachine";
        private const string DnsSuffixes = "DnsSuffixes";
        private const string BrowserName = "BrowserName";
        private const string BrowserVersion = "BrowserVersion";

        private const string IsUserInAdminGroup = "IsUserInAdminGroup";
        private const string InstalledOnProgFiles = "InstalledOnProgFiles";

        private const string MonitorHeightPrimary = "MonitorHeightPrimary";
        private const string MonitorWidthPrimary = "MonitorWidthPrimary";
        private const string MonitorHeightTotal = "MonitorHeightTotal";
        private const string MonitorWidthTotal = "MonitorWidthTotal";

        private const string RamCapacity = "RAM_Capacity";
        private const string CpuName = "CPU_Name";
        private const string CpuNumberOfCores = "CPU_NumberOfCores";
        private const string CpuArchitecture = "CPU_Architecture";

        private const string DownloadLocationDriveType = "DL_DriveType";
        private const string DownloadLocationIsDefault = "DL_IsDefault";
        private const string DownloadLocationOnSysDrive = "DL_OnSysDrive";
        private const string DownloadLocationTotalSizeGb = "DL_TotalSizeGb";
        private const string DownloadLocationFreeSpaceGb = "DL_FreeSpaceGb";
        private const string MaxImplicitDownloadSize = "MaxImplDownloadSize";

        /// <summary>
        /// Public so other code can pass them to EnqueueRuntimeProfileValue. ReadRuntimeQueue
        /// counts ImplicitDownloadError separately, and the statistics handler enqueues the
        /// cyclic-check and hidden-update names itself.
        /// </summary>
        public const string ImplicitDownloadError = "ImplicitDownloadError";
        public const string CyclicChecksTotal = "CyclicChecksTotal";
        public const string CyclicChecksFailed = "CyclicChecksFailed";
        public const string HiddenUpdates = "HiddenUpdates";
        public const string InvalidSignature = "InvalidSignature";

        #endregion

        /// <summary>
        /// One pending runtime value, held in RuntimeQueue between EnqueueRuntimeProfileValue and
        /// the next ReadRuntimeQueue pass.
        /// </summary>
        private class RuntimeQueueItem
        {
            public string Name { get; internal set; }
            public string Value { get; internal set; }
        }
        #region Fields

        /// <summary>
        /// Prepended to admin-check results that could not be decided, so those results differ from
        /// the plain "YES" and "NO" answers.
        /// </summary>
        private readonly string PrefixUnknown = "UNKNOWN ";

        private readonly SesuDataCollector _collector;

        /// <summary>
        /// Set by every constructor call, so it points at the newest instance even when more than
        /// one has been created.
        /// </summary>
        public static DataCollector LastInstanciated;

        /// <summary>
        /// Read by the MonitorRuntimeQueue loop only after each sleep, so a stop request takes
        /// effect within at most one cycle.
        /// </summary>
        private bool _runtimeQueueMonitorShouldStop;

        /// <summary>
        /// A concurrent queue, so enqueuing from the statistics event and dequeuing in the monitor
        /// loop may happen on different threads.
        /// </summary>
        private readonly ConcurrentQueue<RuntimeQueueItem> RuntimeQueue = new ConcurrentQueue<RuntimeQueueItem>();
        /// <summary>
        /// Despite the name this is a TimeSpan of ten minutes; it is static, so
        /// SpeedupRuntimeQueueCycleTime shortens the cycle for every instance.
        /// </summary>
        private static TimeSpan _runtimeCycleTimeInSec = new TimeSpan(0, 10, 0);
        /// <summary>
        /// Static retry flag: set when ReadRuntimeQueue throws, cleared only after a successful
        /// upload, and it makes the monitor loop read and upload even with an empty queue.
        /// </summary>
        private static bool _lastRuntimeUploadFailed = false;

        /// <summary>
        /// Static, unlike the read counters below, so it counts enqueues across all instances.
        /// </summary>
        public static int NumItemsAddedToRuntimeQueue { get; private set; }
        public int NumItemsReadFromRuntimeQueue { get; private set; }
        public int NumImplicitDownloadErrorsReadFromRuntimeQueue { get; private set; }
        public string LastValueReadFromRuntimeQueue { get; private set; }



        #endregion

        #region Constructor

        /// <summary>
        /// Builds the underlying SesuDataCollector with its own storage folder, the version string
        /// for profile uploads and the current proxy, then registers for update statistics.
        /// </summary>
        public DataCollector()
        {
            var sesuVersion = Global.GetSesuVersionForProfileUpload();

            var proxyDescription = RegistryUtilities.GetProxyDescription();


            // create SesuDataCollector instance
            this._collector = new SesuDataCollector(new DirectoryInfo(Path.Combine(Constants.FncStoragePath, "DataCollector")),
                Constants.ProductCodeSesu, // product
                sesuVersion,
                proxyDescription.ProxyAddress,
                proxyDescription.ProxyCredential);

            // A second instance only logs an error; it still replaces LastInstanciated and
            // subscribes its own handler to the static event.
            if (LastInstanciated != null)
            {
                Global.Log.Error("ctor DataCollector: should be instanciated only once, at least outside UnitTests");
            }

            LastInstanciated = this;

            // The handler turns each statistics event into runtime queue entries, which are
            // uploaded later by the monitor loop rather than at once.
            UpdateManagerStatistic.StatisticReadyToUpload += new EventHandler<StatisticReadyToUploadEventArgs>(this.HandlerUpdateManagerStatisticReadyToUpload);
        }

        /// <summary>
        /// Returns true if upload of SendSesuData is authorized. Some other data are always sent and must not be authorized
        /// </summary>
        /// <returns></returns>
        private bool IsUploadAllowed()
        {
            // A new ImprovementProgramSetting is created on each call, so each upload decision
            // reads the setting at that moment. Values are still written into the profile when
            // this returns false; only the upload is skipped.
            var pimSetting = new ImprovementProgramSetting();
            return pimSetting.IsActivated;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Blocks the calling thread: after the one-time profile collection it enters the monitor
        /// loop and only returns once StopRuntimeQueueMonitor has been called.
        /// </summary>
        public void SendProfileDataAndMonitorRuntimeQueue()
        {
            Global.Log.Debug("start SendProfileDataAndMonitorRuntimeQueue");
            
            // All four collectors share one try block, so an exception in one skips the ones after
            // it, but the runtime monitor still starts.
            try
            {
                CollectAndUploadGeneralData();

                CollectAndUploadHardwareData();

                CollectAndUploadSettings();

                // Fulfilment data is collected only when a WPF Application exists.
                if (Application.Current != null)
                {
                    CollectAndUploadFulfilmentData();
                }            
            }
            catch (Exception e)
            {
                Global.Log.Error("SendProfileDataAndMonitorRuntimeQueue: exception caught", e);
            }

            // Reached whether or not collection threw.
            MonitorRuntimeQueue();
        }

        // and capacity
        public void CollectAndUploadHardwareData()
        {
            // CPU and RAM come from WMI queries and monitor size from WPF SystemParameters;
            // failures inside the WMI helpers are logged and leave those values unset.
            CollectCpuData();
            CollectRamData();
            CollectMonitorData();

            if (IsUploadAllowed())
            {
                _collector.Profile.UploadProfileData(false);
            }
        }

        private void CollectMonitorData()
        {
            // SystemParameters sizes are in device-independent units and are formatted with the
            // current culture, so a fractional size may use a comma in some locales.
            AddHardwareDataValue(MonitorHeightPrimary, SystemParameters.PrimaryScreenHeight.ToString());
            AddHardwareDataValue(MonitorWidthPrimary, SystemParameters.PrimaryScreenWidth.ToString());
            AddHardwareDataValue(MonitorHeightTotal, SystemParameters.VirtualScreenHeight.ToString());
            AddHardwareDataValue(MonitorWidthTotal, SystemParameters.VirtualScreenWidth.ToString());
        }

        private void CollectRamData()
        {
            try
            {
                // Only the first module returned is used, so the recorded capacity is that
                // module's Capacity property, not a sum over all modules.
                var objMos = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory");

                foreach (var objMgmt in objMos.Get())
                {
                    if (objMgmt is ManagementObject mo)
                    {
                        AddHardwareDataValue(RamCapacity, mo["Capacity"].ToString());
                        break;
                    }
                }

                // Skipped when an exception is thrown earlier, since the catch does not dispose
                // the searcher.
                objMos.Dispose();

            }
            catch (Exception e)
            {
                Global.Log.Error("WMI Error", e);
            }
        }

        private void CollectCpuData()
        {
            try
            {
                // Only the first ManagementObject returned is used; the loop breaks after it.
                var objMos = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

                foreach (var objMgmt in objMos.Get())
                {
                    if (objMgmt is ManagementObject mo)
                    {
                        AddHardwareDataValue(CpuName, mo["Name"].ToString());
                        AddHardwareDataValue(CpuNumberOfCores, mo["NumberOfCores"].ToString());

                        // Convert.ToInt32 accepts the boxed WMI number; the switch maps known
                        // codes to names and any other code, including 4, 7 and 8, to "Unknown".
                        var architecture = Convert.ToInt32(mo["Architecture"]);

                        switch (architecture)
                        {
                            case 0:
                                AddHardwareDataValue(CpuArchitecture, "x86");
                                break;
                            case 1:
                                AddHardwareDataValue(CpuArchitecture, "MIPS");
                                break;
                            case 2:
                                AddHardwareDataValue(CpuArchitecture, "Alpha");
                                break;
                            case 3:
                                AddHardwareDataValue(CpuArchitecture, "PowerPC");
                                break;
                            case 5:
                                AddHardwareDataValue(CpuArchitecture, "ARM");
                                break;
                            case 6:
                                AddHardwareDataValue(CpuArchitecture, "ia64");
                                break;
                            case 9:
                                AddHardwareDataValue(CpuArchitecture, "x64");
                                break;
                            default:
                                AddHardwareDataValue(CpuArchitecture, "Unknown");
                                break;
                        }

                        break;
                    }

                }

                objMos.Dispose();
            }
            catch (Exception e)
            {
                Global.Log.Error("WMI Error", e);
            }
        }

        /// <summary>
        /// Every hardware value goes into HardwareDataGroup; CreateProfileData is the only write
        /// path used here.
        /// </summary>
        private void AddHardwareDataValue(string profileName, string profileValue)
        {
            _collector.Profile.CreateProfileData(HardwareDataGroup, profileName, profileValue);
        }

        // Windows version, Display DPI, installation date, etc.
        public void CollectAndUploadGeneralData()
        {
            // An empty DPI string means it could not be read, and then no DPI entry is written at
            // all.
            var dpiValue = GetDpi();
            if (!string.IsNullOrEmpty(dpiValue))
            {
                AddGeneralDataValue(DisplayDpiSetting, dpiValue);
            }

            // The remaining entries are written even when one of them holds an error text instead
            // of a value.
            AddGeneralDataValue(WindowsVersion, Environment.OSVersion.VersionString);
            AddGeneralDataValue(WindowsName, RegistryUtilities.GetFriendlyOperatingSystemName());

            AddGeneralDataValue(WindowsReleaseId, RegistryUtilities.GetWindowsReleaseId());
            AddGeneralDataValue(WindowsIs64Bit, Environment.Is64BitOperatingSystem.ToString(CultureInfo.InvariantCulture));

            AddGeneralDataValue(ClrVersion, Environment.Version.ToString());
            AddGeneralDataValue(ClrVersionFromRegistry, RegistryUtilities.GetClrVersionFromRegistry());

            AddGeneralDataValue(Locale, System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            AddGeneralDataValue(TimeZone, TimeZoneInfo.Local.DisplayName);
            AddGeneralDataValue(UtcOffset, GetUtcOffset());

            AddGeneralDataValue(Location, GetLocation());
            AddGeneralDataValue(InputLanguage, GetInputLanguage());

            // Stored as "True" or "False" using the invariant culture.
            var isVm = _collector.IsVirtualMachine;
            AddGeneralDataValue(VirtualMachine, isVm.ToString(CultureInfo.InvariantCulture));

            // get old value, empty string if not exists
            var oldDnsSuffixes = _collector.Profile.GetProfileDataValue(GeneralDataGroup, DnsSuffixes);
            AddGeneralDataValue(DnsSuffixes, GetDnsSuffixes(oldDnsSuffixes));

            AddBrowserInfo();

            // Both checks return display strings ("YES", "NO" or prefixed error text) rather than
            // booleans.
            AddGeneralDataValue(IsUserInAdminGroup, CheckIfUserIsInAdminGroup());
            AddGeneralDataValue(InstalledOnProgFiles, GetInstalledOnProgFiles());

            // only actually send profile data if upload is allowed
            if (IsUploadAllowed())
            {
                _collector.Profile.UploadProfileData(false);
            }
        }

        private string GetUtcOffset()
        {
            string result;
            try
            {
                // A fixed date is used so the result does not depend on whether daylight saving is
                // in effect on the day of collection.
                var tz = TimeZoneInfo.Local;

                var fixedDateTime = new DateTime(2017, 1, 1);
                var offsetFromUtc = tz.GetUtcOffset(fixedDateTime);

                var hours = offsetFromUtc.TotalHours;
                // en-US formatting with one decimal digit yields strings such as "5.5" for +05:30
                // and "-8.0" for -08:00 on any machine culture.
                var numberFormat = new CultureInfo("en-US", false).NumberFormat; // force usage of "."
                numberFormat.NumberDecimalDigits = 1;
                result = hours.ToString("N", numberFormat);
            }
            catch (Exception e)
            {
                Global.Log.Error("exception in GetUtcOffset", e);
                // Errors are stored as the value itself, prefixed with "exception: ", instead of
                // leaving the entry out.
                result = "exception: " + e.Message;
            }

            return result;
        }

        private string GetDpi()
        {
            var result = string.Empty;

            try
            {
                // The 100 initial value only matters if the branch below runs; otherwise the
                // method returns an empty string.
                var dpiValue = 100;
                var originalDpiValue = -1.0;

                // The visual lookup in GetOriginalDpiValue must run on the UI thread, so it is
                // marshalled through the dispatcher. With no Application.Current this line throws,
                // the exception is caught, and the result stays empty.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    originalDpiValue = GetOriginalDpiValue();
                });

                // GetOriginalDpiValue returns -1 on any failure, so only a positive scale factor
                // counts.
                if (originalDpiValue > 0) // 1 is a valid value!
                {
                    // Rounding values: fix typical 125% windows scale setting to 0
                    // 0.96 * 4 = 3.8399999999999999333866185048152622580528259277344
                    // 0.96 * 5 = 4.8000000000000002220446049250313080847263336181641
                    dpiValue = Convert.ToInt32(Math.Round(originalDpiValue * 4) / 0.04);
                    result = Convert.ToString(dpiValue, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                Global.Log.Error("exception in GetDpi", e);
            }

            return result;
        }

        /// <summary>
        /// Returns the horizontal scale factor from the main window's device transform (1.0 at 100
        /// %), or -1 if there is no application, no main window or no presentation source.
        /// </summary>
        private double GetOriginalDpiValue()
        {
            double result;
            result = -1.0;

            try
            {
                // strange: we are starting from Current.MainWindow, but result is NOT Current.Windows[0]?
                var currentApp = Application.Current;
                if (currentApp != null)
                {
                    var mainWindow = currentApp.MainWindow;
                    if (mainWindow != null)
                    {
                        var presentationSource = PresentationSource.FromVisual(Application.Current.MainWindow);
                        if (presentationSource != null)
                        {
                            // M11 is the x-axis scale of the transform from device-independent
                            // units to device pixels.
                            result = presentationSource.CompositionTarget.TransformToDevice.M11;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Global.Log.Error("exception in GetOriginalDpiValue", e);
            }

            return result;
        }

        private string GetLocation()
        {
            string result;
            try
            {
                // The user's nation geo id and default LCID are passed to GetGeoInfo so the
                // returned text is in the user's language.
                var geoId = NativeMethods.GetUserGeoID(NativeMethods.GeoClass.Nation);
                var lcid = NativeMethods.GetUserDefaultLCID();

                const int capacity = 100;
                // The buffer's capacity is passed as the size, so the native call can write at
                // most 100 characters.
                var buff = new StringBuilder(capacity);

                NativeMethods.GetGeoInfo(geoId, 0x05, buff, buff.Capacity, lcid);

                // Trim removes padding around the returned text; a failed native call that writes
                // nothing gives an empty string, not an exception.
                result = buff.ToString().Trim();
            }
            catch (Exception e)
            {
                Global.Log.Error("exception in GetLocation", e);
                result = "exception: " + e.Message;
            }

            return result;
        }

        private string GetInputLanguage()
        {
            string result;

            try
            {
                // The layout is taken for the thread of the current foreground window, which may
                // belong to another process.
                var windowHandle = NativeMethods.GetForegroundWindow();
                var myThread = NativeMethods.GetWindowThreadProcessId(windowHandle, IntPtr.Zero);
                var keyboardLayout = NativeMethods.GetKeyboardLayout(myThread);

                // The low 16 bits of the layout handle hold the language id, for example 0x0409
                // for en-US.
                var languageId = ((IntPtr)keyboardLayout).ToInt32() & 0xffff;

                // A zero id is recorded as a message instead of passing it to CultureInfo.
                if (languageId == 0)
                {
                    result = "keyboardLayout was 0";
                }
                else
                {
                    var ci = new CultureInfo(languageId);
                    result = ci.ToString(); // like languageId = 1036 -> fr-FR
                }
            }
            catch (Exception e)
            {
                Global.Log.Error("exception in GetInputLanguage", e);
                result = "exception: " + e.Message;
            }

            return result;
        }

        /// <summary>
        /// Retrieves type of browser and its version, stores it somewhere in the profile data
        /// </summary>
        private void AddBrowserInfo()
        {
            var browserName = "#unknown";
            var browserVersion = "#unknown";

            RegistryKey searchKey = null;

            string regContent = string.Empty;

            try
            {
                searchKey = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command");
                // If the key or its default value is missing, this line throws; the catch then
                // writes error text into the version while the name stays "#unknown".
                regContent = searchKey.GetValue(null).ToString().ToLower();
                if (!string.IsNullOrEmpty(regContent))
                {
                    // The last ".exe" is used, and a match at position 0 is skipped, so the
                    // command must have some path text before it.
                    var exePos = regContent.LastIndexOf(".exe", StringComparison.Ordinal);

                    if (exePos > 0)
                    {
                        var exePath = string.Empty;

                        // A leading quote is skipped so the path starts at its first character:
                        // for "\"c:\\apps\\b.exe\" \"%1\"" start is 1 and the substring is
                        // c:\apps\b.exe, giving name "b".
                        var start = regContent.StartsWith(@"""") ? 1 : 0;
                        // The length runs to the end of ".exe" (exePos + 4) minus the skipped
                        // quote.
                        exePath = regContent.Substring(start, exePos + 4 - start);

                        var exeFileName = Path.GetFileName(exePath);

                        if (!string.IsNullOrEmpty(exeFileName))
                        {
                            exePos = exeFileName.LastIndexOf(".exe", StringComparison.Ordinal);
                            browserName = exeFileName.Substring(0, exePos);

                            // The path is lowercased, which is fine for the Windows file system; a
                            // path that does not exist throws here and ends in the catch.
                            var pathVers = FileVersionInfo.GetVersionInfo(exePath);
                            browserVersion = pathVers.ProductVersion;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The exception type, message and raw command are kept, cut to fit the profile
                // size limit.
                browserVersion = ShortenErrorMessage("#error: exception type=" + e.GetType() + ", msg=" + e.Message + ", regContent=" + regContent);
            }
            finally
            {
                // The key is closed in all cases, including when the read threw.
                if (searchKey != null)
                {
                    searchKey.Close();
                }
            }

            AddGeneralDataValue(BrowserName, browserName);
            AddGeneralDataValue(BrowserVersion, browserVersion);
        }

        /// <summary>
        /// Creates new profile 'General data' with value profileName and value profileValue
        /// </summary>
        /// <param name="profileName"></param>
        /// <param name="profileValue"></param>
        private void AddGeneralDataValue(string profileName, string profileValue)
        {
            _collector.Profile.CreateProfileData(GeneralDataGroup, profileName, profileValue);
        }

        /// <summary>
        /// Prepends each DNS suffix found on the network interfaces to the previously stored list,
        /// separated by ";". From "" with suffixes x.lan and y.lan the result is "y.lan;x.lan;",
        /// and a later run that sees x.lan again leaves it unchanged.
        /// </summary>
        private string GetDnsSuffixes(string oldSuffixes)
        {
            // Null is turned into an empty string so the Contains check below cannot throw.
            if (string.IsNullOrEmpty(oldSuffixes))
            {
                oldSuffixes = string.Empty;
            }

            var ret = oldSuffixes;
            var addresses = new List<string>();

            try
            {
                var networks = NetworkInterface.GetAllNetworkInterfaces();

                foreach (var network in networks)
                {
                    var properties = network.GetIPProperties();

                    if (properties != null && !string.IsNullOrEmpty(properties.DnsSuffix))
                    {
                        addresses.Add(properties.DnsSuffix);
                    }
                }

                foreach (var dnsAddress in addresses)
                {
                    // The check is a substring test against the whole list, so a suffix already
                    // contained inside a longer stored suffix is not added again.
                    if (dnsAddress.Length > 0 && !ret.Contains(dnsAddress))
                    {
                        ret = dnsAddress + ";" + ret;
                    }
                }
            }
            catch (Exception e)
            {
                // On error the stored list is replaced by the error text, so earlier suffixes are
                // not carried forward in this value.
                ret = ShortenErrorMessage("#error: exception type=" + e.GetType() + "msg=" + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Returns "YES" or "NO" when the group lookup succeeds, or text starting with "UNKNOWN "
        /// when it cannot be decided.
        /// </summary>
        public string CheckIfUserIsInAdminGroup()
        {
            string result = PrefixUnknown + "Init CheckIfUserIsInAdminGroup";
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    Global.Log.Info("CheckIfUserIsInAdminGroup: username=" + identity.Name);
                    result = IsAdministratorNoCache(identity.Name);
                }
            }
            catch (Exception e)
            {
                Global.Log.Info("CheckIfUserIsInAdminGroup: exception caught", e);
                result = ShortenErrorMessage(PrefixUnknown + "Exception in CheckIfUserIsInAdminGroup " + e.Message);
            }

            Global.Log.Info("CheckIfUserIsInAdminGroup: result=" + result);
            return result;
        }

        /// <summary>
        /// Tries a domain context first and falls back to the local machine context; if neither can
        /// be built or the user is not found, the "UNKNOWN" string set at the start or an error
        /// string is returned.
        /// </summary>
        private string IsAdministratorNoCache(string username)
        {
            var adminGroupResult = PrefixUnknown + "Init IsAdministratorNoCache";
            PrincipalContext ctx = null;

            try
            {
                // throws exception "domain does not exist or could not be contacted" if not a domain user
                Domain.GetComputerDomain();

                try
                {
                    ctx = new PrincipalContext(ContextType.Domain);
                }
                catch (PrincipalServerDownException e)
                {
                    Global.Log.Info("IsAdministratorNoCache: PrincipalServerDownException caught", e);
                }
            }
            catch (ActiveDirectoryObjectNotFoundException e)
            {
                Global.Log.Info("IsAdministratorNoCache: ActiveDirectoryObjectNotFoundException caught", e);
            }
            catch (Exception e)
            {
                Global.Log.Info("IsAdministratorNoCache: exception caught when checking domain", e);
            }

            // Reached with ctx null when the domain check or domain context failed.
            if (ctx == null)
            {
                try
                {
                    Global.Log.Info("IsAdministratorNoCache: domain check failed, now checking machine context ...");
                    ctx = new PrincipalContext(ContextType.Machine);
                }
                catch (Exception e)
                {
                    Global.Log.Info("IsAdministratorNoCache: exception caught when checking Machine", e);
                    adminGroupResult = ShortenErrorMessage(PrefixUnknown + "Exception in MachineCheck " + e.Message);
                }
            }

            if (ctx != null)
            {
                UserPrincipal principal = null;

                try
                {
                    // A null principal with no exception leaves the result at "UNKNOWN Init
                    // IsAdministratorNoCache".
                    principal = UserPrincipal.FindByIdentity(ctx, username);
                }
                catch (Exception e)
                {
                    Global.Log.Info("IsAdministratorNoCache: exception caught when finding identity", e);
                    adminGroupResult = ShortenErrorMessage(PrefixUnknown + "Exception in FindByIdentity " + e.Message);
                }

                if (principal != null)
                {
                    // Starts at "NO" and becomes "YES" at the first group whose SID matches one of
                    // the four well-known administrator SIDs; GetAuthorizationGroups includes
                    // nested group memberships.
                    adminGroupResult = "NO";
                    var groups = principal.GetAuthorizationGroups();
                    foreach (var group in groups)
                    {                       
                        // SIDs idetify Administrators, see also http://msdn.microsoft.com/en-us/library/windows/desktop/aa379649.aspx
                        var sid = group.Sid;

                        if (group.Sid.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid) ||
                            group.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid) ||
                            group.Sid.IsWellKnown(WellKnownSidType.AccountAdministratorSid) ||
                            group.Sid.IsWellKnown(WellKnownSidType.AccountEnterpriseAdminsSid))
                        {
                            adminGroupResult = "YES";
                            break;
                        }
                    }
                }
            }

            return adminGroupResult;
        }

        private string GetInstalledOnProgFiles()
        {
            // Any non-matching path is reported as "NO " plus the path, so the value explains the
            // answer.
            string result = "NO Init GetInstalledOnProgFiles";
            try
            {
                var filepath = Global.GetExecutingAssemblyDirectory();
                var progFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                // A plain prefix compare against the Program Files folder of the current process,
                // ignoring case.
                if (filepath.StartsWith(progFilesPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    result = "YES";
                }
                else
                {
                    result = ShortenErrorMessage("NO " + filepath);
                }

            }
            catch (Exception e)
            {
                Global.Log.Info("GetInstalledOnProgFiles: exception caught", e);
                result = ShortenErrorMessage("NO " + e.Message);
            }

            Global.Log.Info("GetInstalledOnProgFiles: result=" + result);
            return result;
        }

        /// <summary>
        /// Strings longer than 410 characters are cut to 400; a 405-character string is left as is
        /// and a 500-character one becomes 400.
        /// </summary>
        private static string ShortenErrorMessage(string message)
        {
            var result = message;

            // maximum is 415?!
            if (result.Length > (415 - 5))
            {
                result = result.Substring(0, 400);
            }
            return result;
        }

        // Fulfillment Ids
        public void CollectAndUploadFulfilmentData()
        {
            try
            {
                // first check if FIPS is NOT enabled because reading fulfilment Ids does not work in this case!
                // read FIPS mode from registry
                var fipsAlgorithmPolicyEnabled = JaldeMex.SoftwareUpdate.RegistryUtilities.HKLM_TryGetInt(@"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy", "Enabled");
                // A missing registry value (null) counts as FIPS disabled; only the value 1 skips
                // reading the ids.
                if (fipsAlgorithmPolicyEnabled != null && fipsAlgorithmPolicyEnabled.Value==1)
                {
                    Global.Log.Warn("CollectAndUploadFulfilmentData: FIPS is enabled");
                    // The error is stored as a profile value so the upload shows why no ids were
                    // sent.
                    _collector.Profile.CreateProfileData(OneLicensingFulfillmentDataGroup, "OneLicensingReadError", "FIPS is enabled");
                }
                else
                {

                    // ReadOneLicensingIds can throw exception, for example in FIPS mode
                    JaldeMex.IdManager.IdManager.ReadOneLicensingIds();

                    UploadIds("FullCodeIds", JaldeMex.IdManager.IdManager.FullCodeIds);
                    UploadIds("ShortCodeIds", JaldeMex.IdManager.IdManager.ShortCodeIds);
                    UploadIds("TrialIds", JaldeMex.IdManager.IdManager.TrialIds);
                    UploadIds("DisabledIds", JaldeMex.IdManager.IdManager.DisabledIds);
                    UploadIds("UntrustedIds", JaldeMex.IdManager.IdManager.UntrustedIds);
                }
            }
            catch (Exception e)
            {
                Global.Log.Warn("CollectAndUploadFulfilmentData: exception when reading fulfillmentIds", e);
                // An exception here stops the remaining UploadIds calls, but the upload check
                // below still runs.
                _collector.Profile.CreateProfileData(OneLicensingFulfillmentDataGroup, "OneLicensingReadError", e.Message);
            }



            // only actually send profile data if upload is allowed
            if (IsUploadAllowed())
            {
                _collector.Profile.UploadProfileData(false);
            }
        }

        /// <summary>
        /// Joins the ids with ";", so ["a", "b"] gives "a;b". An empty list removes any stored
        /// value instead of writing an empty one.
        /// </summary>
        private void UploadIds(string dataName, List<string> ids)
        {
            // do not upload an empty string! Instead REMOVE the data value
            if (ids.Count == 0)
            {
                if (_collector.Profile.GetProfileDataValue(OneLicensingFulfillmentDataGroup, dataName) != null)
                {
                    _collector.Profile.RemoveProfileDataValue(OneLicensingFulfillmentDataGroup, dataName);
                }
            }
            else
            {            
                var sb = new StringBuilder();

                foreach (var id in ids)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }

                    sb.Append(id);
                }

                var value = sb.ToString();
                // Only reachable when every id is an empty string, since no separator is written
                // while the builder is empty; ["", ""] gives "", which is replaced by ";".
                if (string.IsNullOrEmpty(value))
                {
                    Global.Log.Error("UploadIds: unexpected empty value for data " + dataName);
                    value = ";";
                }

                _collector.Profile.CreateProfileData(OneLicensingFulfillmentDataGroup, dataName, value);
            }
        }

        /// <summary>
        /// Copies the user's settings into SesuSettings, then adds the proxy flag and the grouped
        /// download values, then uploads if allowed.
        /// </summary>
        public void CollectAndUploadSettings()
        {
            // Settings are managed in TabSettingsViewModel class and we are using a property name "Settings" so that
            // all configured settings are included automatically.
            foreach (var settingsBaseViewModel in TabSettingsViewModel.Instance.Settings)
            {
                // Only four view model types are reported; settings of any other tab are skipped.
                if (MustSettingsBeUploaded(settingsBaseViewModel))
                {
                    foreach (var setting in settingsBaseViewModel.Settings)
                    {
                        // Three download properties are left out here because
                        // CollectDownloadSettings reports them in its own form.
                        if (MustPropertyBeUploaded(setting))
                        {
                            // Because 'settingsBaseViewModel.Settings' return an ISettingsProperty we do not
                            // know the real name and value in compile time
                            AddSesuSettingsValue(setting.SettingsName, setting.SettingsValue);
                            Global.Log.InfoFormat("CollectAndUploadSettings: name={0}, value={1}", setting.SettingsName, setting.SettingsValue);
                        }
                    }
                }
            }

            //Some Settings are handled separately
            var proxyEnabledSetting = ProxySettingViewModel.ProxyEnabledSetting;
            // Added outside the loop because its view model is not one of the four types accepted
            // by MustSettingsBeUploaded.
            AddSesuSettingsValue(proxyEnabledSetting.SettingsName, proxyEnabledSetting.SettingsValue);
            Global.Log.InfoFormat("CollectAndUploadSettings: name={0}, value={1}", proxyEnabledSetting.SettingsName, proxyEnabledSetting.SettingsValue);

            // Download settings are in different sections of the configurations, but we want to group it into one.
            CollectDownloadSettings();

            // only actually send profile data if upload is allowed
            if (IsUploadAllowed())
            {
                _collector.Profile.UploadProfileData(false);
            }
        }

        /// <summary>
        /// Type checks decide which settings groups are sent, so a new settings view model is not
        /// sent until it is added here.
        /// </summary>
        private bool MustSettingsBeUploaded(SettingsBaseViewModel settingsBaseViewModel)
        {
            var result = settingsBaseViewModel is LanguageSettingsViewModel ||
                         settingsBaseViewModel is NotificationSettingsViewModel ||
                         settingsBaseViewModel is DownloadBehaviourViewModel ||
                         settingsBaseViewModel is DownloadSettingsViewModel;
            return result;
        }

        /// <summary>
        /// Every property is sent except the three types listed, which CollectDownloadSettings
        /// replaces with derived values.
        /// </summary>
        private bool MustPropertyBeUploaded(ISettingsProperty property)
        {
            var result = true;
            if (property is DownloadLocationSettingProperty ||
                property is DownloadBigFilesAllowedSettingProperty ||
                property is DownloadBigFilesLimitSettingProperty)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reports facts about the download folder rather than the folder path: drive type, whether
        /// it is the default, whether it is on the system drive, drive size and free space, plus
        /// the implicit download limit.
        /// </summary>
        private void CollectDownloadSettings()
        {
            // Download location - DriveType   
            var downloadLocation = TabSettingsViewModel.Instance.DownloadSettings.DownloadLocation;
            // DriveInfo is built from a full path and uses its root; a path that cannot be
            // resolved to a drive throws, and nothing here catches it.
            var driveInfo = new DriveInfo(downloadLocation.FullName);
            var driveType = driveInfo.DriveType.ToString();
            AddSesuSettingsValue(DownloadLocationDriveType, driveType);

            // Download location - IsDefult
            var defaultDownloadLocation = DownloadLocationSettingProperty.DefaultDownloadLocation;
            // A plain string compare, so the same folder written with or without a trailing
            // separator counts as different.
            var isPathDefult = downloadLocation.FullName.Equals(defaultDownloadLocation, StringComparison.OrdinalIgnoreCase);
            AddSesuSettingsValue(DownloadLocationIsDefault, isPathDefult);

            // Download location - OnSysDrive
            var systemDriveRootPath = Path.GetPathRoot(Environment.SystemDirectory);
            // Root.FullName and GetPathRoot both give forms such as "C:\", so the roots are
            // compared directly, ignoring case.
            var isPathOnSysDrive = downloadLocation.Root.FullName.Equals(systemDriveRootPath, StringComparison.OrdinalIgnoreCase);
            AddSesuSettingsValue(DownloadLocationOnSysDrive, isPathOnSysDrive);

            // Total download drive size Gb
            var driveSizeGb = driveInfo.TotalSize / (1024 * 1024 * 1024);
            AddSesuSettingsValue(DownloadLocationTotalSizeGb, driveSizeGb);

            // Total free space on drive in GB
            var freeSpaceGb = driveInfo.TotalFreeSpace / (1024 * 1024 * 1024);
            AddSesuSettingsValue(DownloadLocationFreeSpaceGb, freeSpaceGb);

            // Max. implicit download setting
            var maxSite = DownloadBehaviourViewModel.GetMaxImplicitDownloadSize();          
            // long.MaxValue is reported as 0 instead of a very large MB figure.
            if (maxSite == long.MaxValue)
            {
                maxSite = 0;
            }
            else
            {
                // Bytes to whole MB with truncation: 104,857,600 gives 100.
                maxSite = maxSite / (1024 * 1024);   // value send to profile is in MB
            }            
            AddSesuSettingsValue(MaxImplicitDownloadSize, maxSite);
        }

        /// <summary>
        /// Converts any value with Convert.ToString, so booleans become "True"/"False" and numbers
        /// use the current culture.
        /// </summary>
        private void AddSesuSettingsValue(string profileName, object profileValue)
        {
            // convert to string, new profile data with name profileName and value profileValue
            var convertedProfileValue = Convert.ToString(profileValue);

            _collector.Profile.CreateProfileData(SesuSettings, profileName, convertedProfileValue);
        }

        #endregion


        /// <summary>
        /// Only sets the flag; the loop notices it after its current sleep ends.
        /// </summary>
        public void StopRuntimeQueueMonitor()
        {
            _runtimeQueueMonitorShouldStop = true;
        }



        /// <summary>
        /// Sets a 15-second cycle for all instances, including a loop already running, which picks
        /// up the new value on its next sleep.
        /// </summary>
        public static void SpeedupRuntimeQueueCycleTime()
        {
            _runtimeCycleTimeInSec = new TimeSpan(0, 0, 15);
        }

        /// <summary>
        /// Runs on the calling thread until stopped: sleeps one cycle, then reads the queue if it
        /// has items or the last upload failed.
        /// </summary>
        public void MonitorRuntimeQueue()
        {
            if (Global.AreSesuCyclesInSpeedupMode())
            {
                SpeedupRuntimeQueueCycleTime();
            }

            Global.Log.Info("MonitorRuntimeQueue: starting while loop, cycle in sec = " + _runtimeCycleTimeInSec.TotalSeconds);

            while (!_runtimeQueueMonitorShouldStop)
            {
                // The sleep comes first, so queued items wait at least one full cycle and a stop
                // request is seen only after waking.
                Thread.Sleep((int)_runtimeCycleTimeInSec.TotalMilliseconds);

                if (RuntimeQueue.Count > 0 || _lastRuntimeUploadFailed)
                {
                    ReadRuntimeQueue();
                }
            }

            Global.Log.Info("MonitorRuntimeQueue: while loop stopped");
        }


        /// <summary>
        /// Moves queued items into RuntimeData and uploads; an exception sets the static retry flag
        /// so the next cycle uploads again even with an empty queue.
        /// </summary>
        private void ReadRuntimeQueue()
        {
            try
            {
                var hasRuntimeDataWithoutDiagError = false;

                // The count is taken once, so items enqueued during this pass are left for the
                // next cycle.
                var cnt = RuntimeQueue.Count;

                for (int i = 0; i < cnt; i++)
                {
                    if (RuntimeQueue.TryDequeue(out var item))
                    {
                        Global.Log.InfoFormat("ReadRuntimeQueue: read name={0}, value={1}", item.Name, item.Value);

                        // Writing the same name again replaces or adds a value in the same
                        // RuntimeData group, depending on CreateProfileData; only the latest
                        // upload state counts.
                        _collector.Profile.CreateProfileData(RuntimeData, item.Name, item.Value);

                        LastValueReadFromRuntimeQueue = item.Value;
                        NumItemsReadFromRuntimeQueue++;

                        if (!string.IsNullOrEmpty(item.Name) && item.Name.Equals(ImplicitDownloadError))
                        {
                            NumImplicitDownloadErrorsReadFromRuntimeQueue++;
                        }

                        // Set for every dequeued item, so any item read in this pass leads to an
                        // upload attempt.
                        hasRuntimeDataWithoutDiagError = true;
                    }
                }

                // now send profile data if not DIAG-Error-Only  OR  if last upload failed - to re-try to upload
                if (hasRuntimeDataWithoutDiagError || _lastRuntimeUploadFailed)
                {                    
                    // only actually send profile data if upload is allowed
                    if (IsUploadAllowed())
                    {
                        Global.Log.Info("ReadRuntimeQueue: calling UploadProfileData, count=" + cnt + ", _lastRuntimeUploadFailed=" + _lastRuntimeUploadFailed);
                        _collector.Profile.UploadProfileData(false);
                        // Cleared only after UploadProfileData returns without throwing.
                        _lastRuntimeUploadFailed = false;
                    }
                }
            }
            catch (Exception e)
            {
                Global.Log.Error("ReadRuntimeQueue: exception caught", e);
                _lastRuntimeUploadFailed = true;
            }
        }


        /// <summary>
        /// Rejects a null or empty name with ArgumentException; a null value is allowed and stored
        /// as is.
        /// </summary>
        public void EnqueueRuntimeProfileValue(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("EnqueRuntimeProfileValue: name is null");
            }

            RuntimeQueue.Enqueue(new RuntimeQueueItem(){Name = name, Value = value});
            NumItemsAddedToRuntimeQueue++;
        }



        /// <summary>
        /// Turns one statistics event into two or three queue entries; a null argument adds
        /// nothing, and null HiddenUpdateIds adds no HiddenUpdates entry.
        /// </summary>
        private void HandlerUpdateManagerStatisticReadyToUpload(object sender, StatisticReadyToUploadEventArgs e)
        {
            if (e != null)
            {
                EnqueueRuntimeProfileValue(CyclicChecksTotal, e.NumCyclicChecksTotal.ToString());
                EnqueueRuntimeProfileValue(CyclicChecksFailed, e.NumCyclicChecksFailed.ToString());

                if (e.HiddenUpdateIds != null)
                {
                    // Formats the hidden ids as a count plus list: three ids give "3: a, b, c",
                    // and an empty list gives just "0".
                    var sb = new StringBuilder();
                    sb.Append(e.HiddenUpdateIds.Count.ToString());
                    if (e.HiddenUpdateIds.Count > 0)
                    {
                        sb.Append(": ");

                        for (var i = 0; i < e.HiddenUpdateIds.Count; i++)
                        {
                            sb.Append(e.HiddenUpdateIds[i]);
                            if (i < e.HiddenUpdateIds.Count - 1)
                            {
                                sb.Append(", ");
                            }
                        }
                    }
                    
                    EnqueueRuntimeProfileValue(HiddenUpdates, sb.ToString());
                }
            }
        }
    }
}
