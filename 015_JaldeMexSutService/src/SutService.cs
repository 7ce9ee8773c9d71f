/*
 * Windows service that, on start, verifies its DLLs, switches to its own logging configuration,
 * loads persisted data and starts the DataManager workers, then hosts the WCF ISutService endpoint
 * on a background worker. Stop and shutdown both save data through DataManager and raise a flag
 * that the WCF worker polls before closing its host. Order matters in OnStart: data is loaded
 * before the optional speed-up settings and the worker start, and the endpoint opens last.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using JaldeMex.SoftwareUpdate;
using JaldeMex.SutContracts;

namespace JaldeMex.SutService
{
    public class SutService : ServiceBase
    {
        /// <summary>
        /// Static, so one worker serves the whole process.
        /// </summary>
        private static readonly BackgroundWorker WcfServiceWorker = new BackgroundWorker();
        /// <summary>
        /// Set by OnStop and OnShutdown; the WCF worker checks it every 10 seconds.
        /// </summary>
        private bool _stopWcfServiceWorkerAsap = false;
        private ServiceHost serviceHost;

        public SutService()
        {
            InitializeComponent();
            // Lets the service receive OnShutdown and OnPowerEvent calls from the service control
            // manager.
            CanShutdown = true;
            CanHandlePowerEvent = true;
        }

        /// <summary>
        /// Runs the same start sequence outside the service control manager; OnStart does not use
        /// its args, so passing null is harmless.
        /// </summary>
        public void RunForDebugging()
        {
            OnStart(null);
        }

        protected override void OnStart(string[] args)
        {
            // Any reported file aborts the start before anything else runs; the thrown exception
            // makes the start fail, so no data is loaded and no endpoint opens.
            var problemfiles = IntegrityCheckForUsedDlls.DllIntegrityCheck();

            if (problemfiles.Count > 0)
            {
                Global.Log.Fatal(
                    "SUT-Service was stopped, because integrity check for used Dll´s failed.");

                foreach (var filePath in problemfiles)
                {
                    Global.Log.Info("Malicious Dll: " + filePath);
                }
                throw (new Exception("Stop the Service"));
            }

            var logConfigFilename = Path.Combine(Global.GetExecutingAssemblyDirectory(),
                "LoggingSutService.config");
            // This is applied after the integrity check, so the messages above are written with
            // whatever logging setup was in effect before this call.
            Global.UseNonDefaultLoggingConfig(logConfigFilename, "SutServiceLogger");
            LogEnvironment();
            InternetUtilities.EnableTls12();

            Global.Log.Info("OnStart: loading data ...");
            DataManager.Instance.LoadPersistentData();

            // Must come before StartBackgroundWorkers, so the shortened cycle times are already
            // set when the workers start.
            CheckForFasterBackgroundThreads();

            Global.Log.Info("OnStart: starting DataManager's worker threads  ...");
            DataManager.Instance.StartBackgroundWorkers();

            Global.Log.Info("OnStart: starting WcfServiceWorker ...");
            // The host runs on this worker thread, so OnStart can return to the service control
            // manager promptly.
            WcfServiceWorker.DoWork += HandlerWcfServiceWorker;
            WcfServiceWorker.RunWorkerAsync();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus status)
        {
            Global.Log.Info("OnPowerEvent: status is " + status);
            return base.OnPowerEvent(status);
        }

        protected override void OnStop()
        {
            Global.Log.Info("OnStop: calling SaveBeforeShutdown");
            DataManager.Instance.SaveBeforeShutdown();
            // Data is saved first; the worker closes the WCF host later, up to 10 seconds after
            // this flag is set.
            _stopWcfServiceWorkerAsap = true;

            base.OnStop();
        }

        protected override void OnShutdown()
        {
            Global.Log.Info("OnShutdown: calling SaveBeforeShutdown");
            DataManager.Instance.SaveBeforeShutdown();
            _stopWcfServiceWorkerAsap = true;

            base.OnShutdown();
        }


        /// <summary>
        /// The mere presence of the marker file in the service data folder sets cycle times of
        /// 10000 and 15000. If the check fails, the error is logged and the existing values are
        /// kept.
        /// </summary>
        private void CheckForFasterBackgroundThreads()
        {
            try
            {
                var fn = Path.Combine(SutGlobals.ServiceDataFolder, "SpeedupBackgroundThreads");
                if (File.Exists(fn))
                {
                    DataManager.Instance.CycleTimeSaveWorker = 10000;
                    DataManager.Instance.CycleTimeUploadWorker = 15000;
                }
            }
            catch (Exception ex)
            {
                Global.Log.Error("CheckForFasterBackgroundThreads: exception caught", ex);
            }
        }

        /// <summary>
        /// Opens the named-pipe endpoint, then idles until the stop flag is set. Any exception is
        /// logged and ends the worker without rethrowing, so the service keeps running without an
        /// endpoint.
        /// </summary>
        private void HandlerWcfServiceWorker(object sender, DoWorkEventArgs e)
        {
            try
            {
                Global.Log.Info("HandlerWcfServiceWorker: started, preparing to start WCF service");

                var workingDir = Directory.GetCurrentDirectory();
                Global.Log.Info("HandlerWcfServiceWorker: current working dir is " + workingDir);

                var assemblyLocation = Assembly.GetExecutingAssembly().Location;
                var assemblyDir = Path.GetDirectoryName(assemblyLocation);
                Global.Log.Info("HandlerWcfServiceWorker: executing exe dir is " + assemblyDir);

                var baseAddressStr = "net.pipe://localhost/SutService";

                // Passing an instance to ServiceHost makes WCF route every call to that one
                // object, which WCF only allows when the implementation uses single instance
                // context mode.
                var impl = new SutServiceImpl();
                serviceHost = new ServiceHost(impl);

                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
                serviceHost.AddServiceEndpoint(
                    typeof(ISutService), binding, baseAddressStr);

                Global.Log.Info("HandlerWcfServiceWorker: opening WCF service at " + baseAddressStr + " ...");
                serviceHost.Open();
                Global.Log.Info("HandlerWcfServiceWorker: WCF service is open now");

                // Polls rather than blocking on a signal, so closing can lag the stop request by
                // up to one sleep.
                while (!_stopWcfServiceWorkerAsap)
                {
                    Thread.Sleep(10000);
                }

                Global.Log.Info("HandlerWcfServiceWorker: leaving while loop, now closing serviceHost ...");
                serviceHost.Close();
            }
            catch (Exception ex)
            {
                Global.Log.Error("HandlerWcfServiceWorker: exception caught", ex);
            }
        }

        private void LogEnvironment()
        {
            var margin = 50;
            var assemblyName = Assembly.GetExecutingAssembly().GetName();

            Global.Log.Info("--------------------------------------------------------------------------");
            Global.Log.Info("SutService.exe version: " + assemblyName.Version.ToString().PadRight(margin));
            Global.Log.Info("OS version:             " + Environment.OSVersion.ToString().PadRight(margin));
            Global.Log.Info("OS friendly name:       " + RegistryUtilities.GetFriendlyOperatingSystemName().PadRight(margin));
            Global.Log.Info("64 Bit OS:              " + Environment.Is64BitOperatingSystem.ToString().PadRight(margin));
            Global.Log.Info("CLR version:            " + Environment.Version.ToString().PadRight(margin));
            Global.Log.Info("User name:              " + Environment.UserName.PadRight(margin));
            Global.Log.Info("User domain:            " + Environment.UserDomainName.PadRight(margin));
            Global.Log.Info("Current culture:        " + System.Threading.Thread.CurrentThread.CurrentCulture.ToString().PadRight(margin));
            Global.Log.Info("Current directory:      " + Environment.CurrentDirectory.PadRight(margin));
            Global.Log.Info("Assembly directory:     " + Global.GetExecutingAssemblyDirectory().PadRight(margin));
            Global.Log.Info("--------------------------------------------------------------------------");
        }

        #region Vom Designer generierte Methoden
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung - 
        /// Der Inhalt der Methode mit dem Code-Editor nicht ändern.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "JaldeMex SUT Service";
        }

        #endregion
    }
}
