/*
 * Keeps one background instance per user and session. Each launch either hands its command line to
 * an instance already listening on a WCF named pipe, or starts the pipe service itself and becomes
 * that instance. SendCommandLineToBackgroundSesu holds a named mutex while it tries to send; if
 * nothing answers, a BackgroundWorker opens a ServiceHost at Address and the caller pings until
 * the host is reachable. Incoming calls land in BackgroundSesuImpl, which passes them to
 * EvaluateCommandLine, and that method marshals window and update actions onto the UI dispatcher.
 * CloseLastStartedServiceHost shuts the host down again, sharing the static host field with the
 * worker.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Diagnostics;
using System.Windows;

namespace JaldeMex.SoftwareUpdate {

    /// <summary>
    /// An alternative for excuting the Inter Process Communication using Named Pipe would be
    /// .NET Remoting, or WCF Named Pipe.
    /// We go for the WCF Named Pipe solution as it offers better performance compared
    /// to the .NET Remoting.
    /// The server is created programmatically.
    /// </summary>
    public static class LaunchManager {
        // WCF service to listen request from launcher instances
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        class BackgroundSesuImpl : IBackgroundSesu {

            /// <summary>
            /// Lets a starting process confirm that the pipe service answers; it only logs the
            /// caller's process id and always returns true.
            /// </summary>
            bool IBackgroundSesu.Ping(int pid) {
                Global.Log.Info("BackgroundSesuImpl::Ping was called pid=" + pid);
                return true;
            }

            /// <summary>
            /// Returns false instead of letting an exception from the evaluation travel back to the
            /// sending process.
            /// </summary>
            bool IBackgroundSesu.EvaluateCommandLine(string[] args) {
                Global.Log.Info("BackgroundSesuImpl::EvaluateCommandLine was called");
                bool result = true;
                try {
                    LaunchManager.EvaluateCommandLine(args);
                } catch (Exception ex) {
                    Global.Log.Error("BackgroundSesuImpl::EvaluateCommandLine caught an exception", ex);
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Window that EvaluateCommandLine drives; while it is null, show and unhide requests are
        /// only logged as errors.
        /// </summary>
        public static ISesuMainWindow MainWindow { get; set; }

        public static string Address {
            get { return "net.pipe://localhost/Sesu_" + Environment.UserName + "_Session" + Process.GetCurrentProcess().SessionId; }
        }

        /// <summary>
        /// Named per user session, so it serializes callers across launcher processes.
        /// </summary>
        static readonly System.Threading.Mutex Mutex = new System.Threading.Mutex(false, "Sesu_" + Environment.UserName + "_Session" + Process.GetCurrentProcess().SessionId);

        /// <summary>
        /// Calls EvaluateCommandLine on whatever instance listens at Address, passing this
        /// process's full argument list; a missing listener, a failed call and a false reply all
        /// end as false.
        /// </summary>
        private static bool TrySendCommandLine() {
            bool recvResult;
            try {
                string address = Address;
                Global.Log.Info("TrySendCommandLine: Address = " + address);
                
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
                var endpointAddress = new EndpointAddress(address);
                // A proxy is created for each attempt with the same Transport-secured binding the
                // server uses, and it is closed and disposed after its single call.
                var channel = ChannelFactory<IBackgroundSesu>.CreateChannel(binding, endpointAddress);
                recvResult = channel.EvaluateCommandLine(Environment.GetCommandLineArgs());
                Global.Log.Info("TrySendCommandLine: result form channel.EvaluateCommandLine was " + recvResult);

                // close channel
                var ccc = channel as IClientChannel;
                if (ccc != null) {
                    ccc.Close();
                    ccc.Dispose();
                }
            } catch (Exception ex) {
                Global.Log.Info("TrySendCommandLine: exception caught, type=" + ex.GetType() + ", Message=" + ex.Message);
                recvResult = false;
            }
            return recvResult;
        }

        /// <summary>
        /// Follows the same pattern as TrySendCommandLine but only calls Ping with this process id,
        /// so it can probe the newly opened host without running the command line again.
        /// </summary>
        private static bool TryPing() {
            bool recvResult;
            try {
                string address = Address;
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
                var endpointAddress = new EndpointAddress(address);
                var channel = ChannelFactory<IBackgroundSesu>.CreateChannel(binding, endpointAddress);
                recvResult = channel.Ping(Process.GetCurrentProcess().Id);
                Global.Log.Info("TryPing: result form channel.Ping was " + recvResult);

                // close channel
                var ccc = channel as IClientChannel;
                if (ccc != null) {
                    ccc.Close();
                    ccc.Dispose();
                }
            } catch (Exception ex) {
                Global.Log.Info("TryPing: exception caught, type=" + ex.GetType() + ", Message=" + ex.Message);
                recvResult = false;
            }
            return recvResult;
        }

        /// <summary>
        /// Identify an existing Service Host communicating on the named pipe endpoint given by Address
        /// Connect and send the command line to the named pipe client
        /// If there is not yet a Service Host listening then
        /// Start Service Host on named pipe endpoint given by Address
        /// </summary>
        public static SendCommandLineResult SendCommandLineToBackgroundSesu() {
            SendCommandLineResult result = SendCommandLineResult.Failed;

            // 'noWCF' skips both the mutex and the pipe: the caller is told a new server was
            // created, though none is opened.
            if (ArgIsContained("noWCF", Environment.GetCommandLineArgs())) {
                Global.Log.Warn("commandline argument 'noWCF' detected, we create no WCF server");
                return SendCommandLineResult.NewServerCreated;
            }

            // Held across sending, starting and pinging, so two launches in the same session
            // cannot both find no listener and both open a host; the finally block releases it
            // even when a step throws.
            Mutex.WaitOne();
            try {
                bool suc = TrySendCommandLine();
                // Any false, whether from no listener or from a failed evaluation on the other
                // side, leads here.
                if (suc == false) {
                    // A host already opened by this process means the send failed for another
                    // reason, and the result stays Failed.
                    if (_lastStartedServiceHost != null) {
                        // it really should not happen that there is already a server running
                        Global.Log.Error("SendCommandLineToBackgroundSesu: there is already a server running");
                    }
                    else {
                        _worker = new BackgroundWorker();
                        _worker.DoWork += worker_DoWork;
                        // The host is opened on a worker thread while this thread polls for it.
                        _worker.RunWorkerAsync();
                        bool readyToConnect = false;
                        // Polls every 500 ms for up to 80 rounds, about 40 seconds; a round counts
                        // only when the pipe answers a ping and this process's own worker has
                        // stored its host.
                        for (int i = 0; i < 80 && readyToConnect == false; ++i) {
                            // wait 40 seconds
                            System.Threading.Thread.Sleep(500);
                            if (TryPing() && _lastStartedServiceHost != null) {
                                readyToConnect = true;
                            }
                        }
                        // If 40 seconds pass without both conditions being met, the result stays
                        // Failed.
                        if (readyToConnect) {
                            result = SendCommandLineResult.NewServerCreated;
                        }
                    }
                }
                else {
                    result = SendCommandLineResult.Succeeded;
                }
            }
            finally {
                Mutex.ReleaseMutex();
            }
            return result;
        }

        /// <summary>
        /// Set by the worker only after Open succeeds, so it stays null if opening throws;
        /// CloseLastStartedServiceHost clears it again.
        /// </summary>
        private static ServiceHost _lastStartedServiceHost;
        /// <summary>
        /// Set by the Closed event handler and polled by CloseLastStartedServiceHost.
        /// </summary>
        private static bool _lastStartedServiceHostIsClosed;

        private static BackgroundWorker _worker;

        /// <summary>
        /// Runs on the BackgroundWorker thread; the one BackgroundSesuImpl instance given to
        /// ServiceHost serves every incoming call, which WCF allows only with
        /// InstanceContextMode.Single, as declared on the class.
        /// </summary>
        private static void worker_DoWork(object sender, DoWorkEventArgs e) {
            try {
                BackgroundSesuImpl impl = new BackgroundSesuImpl();
                ServiceHost host = new ServiceHost(impl);
                // Add the service endpoint
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
                host.AddServiceEndpoint(typeof(IBackgroundSesu), binding, Address);
                // Open WCF Service
                Global.Log.Info("Opening WCF Server at " + Address + " ...");
                host.Open();
                _lastStartedServiceHost = host;
                Global.Log.Info("WCF Server is open.");
            } catch (Exception ex) {
                // A failure is only logged; the caller's polling loop then runs out and the caller
                // gets Failed.
                Global.Log.Error("Exception when opening WCF server", ex);
            }
        }

        /// <summary>
        /// Close _lastStartedServiceHost and wait until closed
        /// </summary>
        public static Boolean CloseLastStartedServiceHost() {
            Boolean suc = true;
            if (_lastStartedServiceHost != null) {
                // The flag is reset and the handler attached before Close, so the Closed event
                // cannot be missed; the loop then checks every 100 ms.
                _lastStartedServiceHostIsClosed = false;
                _lastStartedServiceHost.Closed += _lastStartedServiceHost_Closed;
                _lastStartedServiceHost.Close();
                while (_lastStartedServiceHostIsClosed == false) {
                    System.Threading.Thread.Sleep(100);
                }
                // After closing, the field is cleared and the method waits one more second before
                // returning true.
                _lastStartedServiceHost = null;
                System.Threading.Thread.Sleep(1000);
            }
            else {
                // With no host to close, the method returns false at once.
                Global.Log.Error("CloseLastStartedServiceHost called, but _lastStartedServiceHost was null");
                suc = false;
            }
            return suc;
        }

        static void _lastStartedServiceHost_Closed(object sender, EventArgs e) {
            _lastStartedServiceHostIsClosed = true;
        }

        
        /// <summary>
        /// Requires an exact whole-argument match, ignoring case: 'Hidden' matches 'hidden', but
        /// '/hidden' or '-hidden' does not; an empty array gives false.
        /// </summary>
        private static bool ArgIsContained(string arg, string[] args) {
            bool isContained = false;
            for (int i = 0; i < args.Length; ++i) {
                if (string.Compare(args[i], arg, StringComparison.OrdinalIgnoreCase) == 0) {
                    isContained = true;
                    break;
                }
            }
            return isContained;
        }

        /// <summary>
        /// When called through BackgroundSesuImpl it runs on a service thread, which is why the UI
        /// actions go through Dispatcher.Invoke; each recognised flag is checked on its own in this
        /// fixed order, so one command line can trigger several actions.
        /// </summary>
        public static void EvaluateCommandLine(string[] args) {
            Global.Log.Info("LaunchManager::EvaluateCommandLine was called");

            LogCommandLine(args);

            //parse command line for adgs argument
            if (ArgIsContained("adgs", args)){
                if (MainWindow != null)
                {
                    Action action = () => MainWindow.UnhideTestTab();
                    Application.Current.Dispatcher.Invoke(action);
                }
                else
                {
                    Global.Log.Error("EvaluateCommandLine: LaunchManager.MainWindow is null");
                }
            }

            // parse command line for arguments
            if (!ArgIsContained("hidden", args) && Application.Current != null)
            {
                // only restore window if command line argument 'hidden' is not present

                if (MainWindow != null)
                {
                    // ShowWindowMaintainNew passes false, so the window is shown without setting
                    // updates to already seen; otherwise true is passed.
                    bool setUpdatesToAlreadySeen = !ArgIsContained("ShowWindowMaintainNew", args);
                    Action action = () => MainWindow.ShowWindow(setUpdatesToAlreadySeen);
                    Application.Current.Dispatcher.Invoke(action);
                }
                else
                {
                    Global.Log.Error("EvaluateCommandLine: LaunchManager.MainWindow is null");
                }
            }
            
            if (ArgIsContained("FireCyclicCheck", args)) {
                Action action = () => UpdateManager.FireCyclicCheckTimerElapsed(new JaldeMex.SoftwareUpdate.ViewModels.TabSettings.NotificationSettingsViewModel(), null);
                // Invoke waits until the UI thread has run the action, so these actions complete
                // in the order of the checks.
                Application.Current.Dispatcher.Invoke(action);
            }   
            
            if (ArgIsContained("ResetLastCheckForUpdatesTime", args)) {
                Action action = () => UpdateManager.ResetLastSuccessfulCheckForUpdatesEndTime();
                Application.Current.Dispatcher.Invoke(action);
            }            
            
            if (ArgIsContained("ForceCyclicCheck", args)) {
                Action action = () => UpdateManager.ForceCyclicCheck();
                Application.Current.Dispatcher.Invoke(action);
            }

            if (ArgIsContained("ResetLastInfoTimes", args)) {
                // Unlike the other flags, this one runs directly on the calling thread, not
                // through the dispatcher.
                UpdateManagerPersistent.ResetLastInfoTimesAndSave();
            }

        }

        /// <summary>
        /// Throws ArgumentNullException for null; otherwise logs the count and then each argument
        /// with its index, as arg0, arg1 and so on.
        /// </summary>
        internal static void LogCommandLine(string[] args) {
            if (args == null) throw new ArgumentNullException("args");

            Global.Log.Info("LogCommandLine: number=" + args.Length);
            for (int i = 0; i < args.Length; ++i) {
                Global.Log.Info("LogCommandLine: arg" + i + "=" + args[i]);
            }
        }

    }
}
