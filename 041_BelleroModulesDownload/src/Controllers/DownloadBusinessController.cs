/*
 * Runs one download of a built project to an HMI target and shows its progress in a progress bar.
 * Start checks the target IP and then runs ProgressBackGroundWorker_DoWork on a BackgroundWorker.
 * DoWork steps through connect, an optional legacy switch or system update, authentication,
 * runtime-data decisions, export and the final update, and it sends most transfer-service calls
 * and dialogs to the UI dispatcher. Events from the lazily created transfer service feed the
 * Update* handlers, which map raw percentages onto the shared ProgressData and the progress bar.
 * The shared _downloadProgressStatus field makes handlers ignore late events once a run is in
 * Error, Canceled or Complete. Failures reach the UI through ReportProgress(100), which runs
 * UpdateDownloadErrorStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Download;
using Bellero.DomainLayer.Interface.Services.Project;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Modules.Download.Defines;
using Bellero.Modules.Download.Events;
using Bellero.Modules.Download.Extensions;
using Bellero.Modules.Download.Helpers;
using Bellero.Modules.Download.Interfaces;
using Bellero.Modules.Download.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.Download.Controllers
{
    /// <summary>
    /// The controller is disposable because it creates and owns the transfer service and the
    /// background worker. Dispose detaches each of the nine transfer-service handlers that the
    /// constructor attaches, then disposes both objects.
    /// </summary>
    public class DownloadBusinessController : IProgressBarData, IProgressBarActions, IDisposable
    {
        private const string BuildInProgress = "BuildInProgress";

        #region Variables

        /// <summary>
        /// UnprotectTarget sets this flag. An AuthenticationRequired handler is expected to call
        /// UnprotectTarget synchronously. DoWork and LegacyTargetSwitch read the flag right after
        /// raising that event, and it decides whether the run continues past authentication.
        /// </summary>
        private bool _authenticationSuccess = false;
        /// <summary>
        /// True before any run and again after RunWorkerCompleted, false while DoWork is running.
        /// Cancel and Start use it to tell whether a worker is live, and IsDownloaded exposes it.
        /// </summary>
        private bool _backgroundWorkerProgressCompleted;
        /// <summary>
        /// The three phase shares total 98 (20 switch + 39 system + 39 app). The switch fills
        /// 0..20, the system download 20..59 and the app download 59..98. Only the completion and
        /// cancel paths move the bar to 100.
        /// </summary>
        private int _percentageOfWholeTransferReservedToDownloadApp = 39;
        private int _percentageOfWholeTransferReservedToDownloadSystem = 39;
        /// <summary>
        /// The switch share is also the base that every later phase adds onto, so changing it moves
        /// the system and app ranges too.
        /// </summary>
        private int _percentageOfWholeTransferReservedToSwitch = 20;
        /// <summary>
        /// Set when a connection is made and cleared when a disconnect succeeds.
        /// UpdateFinalizeTransfer disconnects and shows the final message only while this is still
        /// true.
        /// </summary>
        private bool _connectionSuccessful = false;
        private IDialogService _dialogService;
        private IDomainLayer _domainLayer;
        /// <summary>
        /// Run state shared by the worker and the event handlers. Success means in progress; Error,
        /// Canceled and Complete are end states that most handlers check before they act.
        /// </summary>
        private DownloadProgressStatus _downloadProgressStatus;
        private IDownloadService _downloadService = null;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// When set, the next UpdateTransferStarted call clears it and skips its UI update.
        /// </summary>
        private bool _isSynchronizing = false;
        private IMessageBoxService _messageBoxService;
        /// <summary>
        /// Set when the connect reports a higher or lower runtime system version. The user is asked
        /// about it only after authentication.
        /// </summary>
        private bool _needSystemUpdate;
        private BackgroundWorker _progressBackGroundWorker = null;
        private IProgressData _progressData = null;
        /// <summary>
        /// Reset to SameVersion at the start of each run. A lower system version or the first
        /// runtime-data entry fills it in, and it is passed to the authentication dialog and used
        /// for the overwrite decision.
        /// </summary>
        private SecurityVersions _securityVersionCheckResult = SecurityVersions.SameVersion;
        /// <summary>
        /// Chooses the cancel call: true makes UpdateDownloadCanceledStatus cancel the legacy
        /// switch, false cancels the HMI update.
        /// </summary>
        private bool _switchingLegacySystem;
        private string _targetName = null;
        private ITransferService _transferService;
        /// <summary>
        /// Only ShowProgressBar sets this. Until the first Start it is null, so CloseProgressBar,
        /// OnNotifyUpdateProgress and the cancel-allowed handler do nothing.
        /// </summary>
        private ProgressBarViewModel progressBarViewModel;

        /// <summary>
        /// Reading DomainTransferService here creates the transfer service, so the project model
        /// must already be available when the controller is built.
        /// </summary>
        public DownloadBusinessController(IEventAggregator eventAggregator,
            IDomainLayer domainLayer,
            IMessageBoxService messageBoxService,
            IDialogService dialogService,
            IDownloadService downloadService)
        {
            _backgroundWorkerProgressCompleted = true;
            _eventAggregator = eventAggregator;
            _domainLayer = domainLayer;
            _messageBoxService = messageBoxService;
            _dialogService = dialogService;
            this._downloadService = downloadService;

            // Maps transfer-service events onto the Update* handlers: progress, deploy
            // begin/progress/end, start, end, connection loss, legacy switch progress and system
            // errors.
            DomainTransferService.TransferProgressEvent += new EventHandler(UpdateTransferProgress);
            DomainTransferService.TransferDeployProgressEvent += new EventHandler(UpdateDeployTransferProgress);
            DomainTransferService.TransferDeployStartedEvent += new EventHandler(UpdateBeginDeploy);
            DomainTransferService.TransferDeployEndedEvent += new EventHandler(UpdateFinalizeTransfer);
            DomainTransferService.TransferStartedEvent += new EventHandler(UpdateTransferStarted);
            DomainTransferService.TransferEndedEvent += new EventHandler(UpdateTransferEnded);
            DomainTransferService.TransferConnectionLostEvent += new EventHandler(UpdateTransferConnectionLost);
            DomainTransferService.TransferSwitchProgressEvent += new EventHandler<CommunicationEventArgs>(UpdateTransferSwitchProgress);
            DomainTransferService.TransferErrorEvent += new EventHandler<CommunicationEventArgs>(UpdateTransferSystemError);

            // Without an aggregator the close subscription is skipped, and the transfer service is
            // still given the same null aggregator.
            if (_eventAggregator != null)
            {
                // Closing the download from elsewhere cancels the run and hides the progress bar.
                _eventAggregator.GetEvent<CloseDownloadEvent>().Subscribe(e => Cancel());
            }

            // Runs before any Target* property has been set, so the transfer type and target
            // strings still hold their default values here.
            SetDefaultProgressDataParameter();
            // Keeps the progress bar's CanCancel in step with ProgressData.CancelButtonVisibility
            // each time CancelAllowedChanged is raised.
            this.CancelAllowedChanged += OnDownloadBusinessControllerCancelAllowedChanged;
        }
        #endregion Variables

        /// <summary>
        /// Occurs when a higher download security is required.
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationInvalidSecurity;

        /// <summary>
        /// Occurs when the maximum number of login attempts is reached.
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationMaxCount;

        /// <summary>
        /// Occurs when the password is invalid.
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationWrongPass;

        /// <summary>
        /// Occurs when the user name is invalid.
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationWrongUser;

        /// <summary>
        /// Occurs when authentication is required.
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationRequired;

        /// <summary>
        /// Occurs when cancel alloewed changed
        /// </summary>
        public event EventHandler CancelAllowedChanged;
        #region ProgressBar Event Block
        /// <summary>
        /// Occurs when progress completed.
        /// </summary>
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// Occurs when progress was cancelled.
        /// </summary>
        public event EventHandler ProgressCanceled;

        /// <summary>
        /// Occurs when progress changed.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Occurs when progress status indicator changed.
        /// </summary>
        public event EventHandler ProgressStatusIndicatorChanged;

        /// <summary>
        /// Occurs when progress status message changed.
        /// </summary>
        public event EventHandler ProgressStatusMessageChanged;

        /// <summary>
        /// Occurs when runtime data decision required.
        /// </summary>
        public event EventHandler<DataEventArgs> RuntimeDataDecisionRequired;
        #endregion ProgressBar Event Block

        /// <summary>
        /// Occurs when transfer for online mode finished
        /// </summary>
        public event EventHandler TransferForOnlineModeFinished;

        /// <summary>
        /// Returns the worker-completed flag. It is also true before the first download has
        /// started.
        /// </summary>
        internal bool IsDownloaded
        {
            get
            {
                return _backgroundWorkerProgressCompleted;
            }
        }

        #region Property Block

        /// <summary>
        /// Gets the domain transfer service.
        /// </summary>
        public ITransferService DomainTransferService
        {
            // Built on first access from the active project's GUID string and its UTC modification
            // time. Later reads return the same instance until Dispose clears the field.
            get
            {
                // The check has no lock, so the first access should come from one thread; the
                // constructor makes that first access.
                if (this._transferService == null)
                {
                    var activeTargetGuidString = this._domainLayer.ProjectService.ProjectModel.Guid.ToString();
                    DateTime activeProjModifiedWholeProject = this._domainLayer.ProjectService.ProjectModel.ModifiedDateTime.Utc;
                    this._transferService = new Services.TransferService(this._eventAggregator, this._domainLayer, activeTargetGuidString, activeProjModifiedWholeProject);
                }
                return this._transferService;
            }
        }

        /// <summary>
        /// Gets or sets the progress data.
        /// </summary>
        public IProgressData ProgressData
        {
            get
            {
                return _progressData;
            }
            set
            {
                _progressData = value;
            }
        }

        /// <summary>
        /// Gets or sets the target build path.
        /// </summary>
        public string TargetBuildPath { get; set; }

        /// <summary>
        /// Gets or sets the target ip address.
        /// </summary>
        public string TargetIPAddress { get; set; }

        /// <summary>
        /// Gets or sets the target name.
        /// </summary>
        public string TargetName
        {
            get { return _targetName; }
            set { _targetName = value; }
        }

        /// <summary>
        /// Gets or sets the target transfer path.
        /// </summary>
        public string TargetTransferPath { get; set; }

        /// <summary>
        /// Gets or sets the target transfer type.
        /// </summary>
        public TransferTypes TargetTransferType { get; set; }
        #endregion Property Block

        /// <summary>
        /// Method to unprotect the target
        /// </summary>
        /// <param name="userName">username</param>
        /// <param name="password">password</param>
        /// <param name="logOnRequired">status</param>
        /// <param name="tries">No of attempts</param>
        /// <param name="runningLegacy">whether target has legacy OS</param>
        /// <param name="securityVersionCheck">security version string</param>
        /// <returns>Authentication Status</returns>
        [CoverageExcludeAttribute("As this feature is not able to test ")]
        public bool UnprotectTarget(string userName, SecureString password, bool logOnRequired, ushort tries, bool runningLegacy, SecurityVersions securityVersionCheck)
        {
            // Reset first so that a failed call returns false even when an earlier attempt
            // succeeded.
            this._authenticationSuccess = false;
            // The brand comes from the BrandName app setting. The runningLegacy and
            // securityVersionCheck values are passed through unchanged.
            var status = this.DomainTransferService.UnprotectTarget(userName, password, logOnRequired, ConfigurationManager.AppSettings["BrandName"], this.TargetName, runningLegacy, securityVersionCheck);

            switch (status)
            {
                // Each failure case raises its own notice if there is a subscriber, then jumps to
                // default for the shared attempt-count check.
                case CommunicationReturnStatus.InvalidPassword:
                    if (this.AuthenticationNotificationWrongPass != null)
                    {
                        this.AuthenticationNotificationWrongPass(this, new DataEventArgs { PropertyName = "Notification", NewValue = DownloadExtensions.ToLocalize("INVALID_PASSWORD") });
                    }
                    goto default;

                case CommunicationReturnStatus.InvalidUsername:
                    if (this.AuthenticationNotificationWrongUser != null)
                    {
                        this.AuthenticationNotificationWrongUser(this, new DataEventArgs { PropertyName = "Notification", NewValue = DownloadExtensions.ToLocalize("INVALID_USER_NAME") });
                        goto default;
                    }
                    goto default;

                case CommunicationReturnStatus.TransferInvalidSecurity:
                    if (this.AuthenticationNotificationInvalidSecurity != null)
                    {
                        this.AuthenticationNotificationInvalidSecurity(this, new DataEventArgs { PropertyName = "Notification", NewValue = DownloadExtensions.ToLocalize("A_HIGHER_DOWNLOAD_SECURITY_IS_REQUIRED_TO_DOWNLOAD") });
                    }
                    goto default;

                case CommunicationReturnStatus.Successful:
                    this._authenticationSuccess = true;
                    return this._authenticationSuccess;

                case CommunicationReturnStatus.AuthenticationFailed:
                default:
                    // A missing, blank or non-numeric LoginTargetMaxAttempts setting leaves
                    // maxAttempts at 0.
                    string attempts = ConfigurationManager.AppSettings["LoginTargetMaxAttempts"];
                    int maxAttempts = 0;
                    if (!string.IsNullOrWhiteSpace(attempts))
                    {
                        int.TryParse(attempts, out maxAttempts);
                    }

                    // Fires only when tries equals maxAttempts - 1. With 3 configured, tries = 2
                    // raises the maximum-attempts notice. With maxAttempts 0 the comparison is
                    // against -1, which a ushort never equals, so the limit is never reached. The
                    // notice also needs a subscriber.
                    if (tries == maxAttempts - 1 && this.AuthenticationNotificationMaxCount != null)
                    {
                        this.AuthenticationNotificationMaxCount(this, new DataEventArgs { PropertyName = "Notification", NewValue = DownloadExtensions.ToLocalize("MAXIMUM_NUMBER_OF_ATTEMPTS_REACHED") + "\n" + DownloadExtensions.ToLocalize("CANCEL_OPERATION") });

                        // After the last allowed attempt the target is disconnected.
                        // _connectionSuccessful is cleared only if the disconnect reports success.
                        if (this.DomainTransferService.DisconnectHmiTarget(this.TargetName) == CommunicationReturnStatus.Successful)
                        {
                            this._connectionSuccessful = false;
                        }
                    }
                    // Always false here, because the flag is set true only in the Successful case.
                    return this._authenticationSuccess;
            }
        }

        /// <summary>
        /// Method to update the hmi target
        /// </summary>
        /// <param name="targetName">target name</param>
        /// <param name="actions">runtime data list</param>
        /// <returns>Target Status</returns>
        public object UpdateHmiTarget(string targetName, List<KeyValuePair<string, string>> actions)
        {
            // Starts at UpdateFailed, so an empty TargetBuildPath fails without calling the
            // service. The status is returned as object because DoWork calls this through
            // Dispatcher.Invoke and casts the result back.
            var response = CommunicationReturnStatus.UpdateFailed;

            var builtPath = this.TargetBuildPath;

            if (!string.IsNullOrEmpty(builtPath))
            {
                response = this.DomainTransferService.UpdateHmiTarget(targetName, builtPath, actions);
            }
            return response;
        }

        /// <summary>
        /// Method to cancel the background thread
        /// </summary>
        public void Cancel()
        {
            // Only a running worker gets the cancel status. Dispatcher.Invoke blocks until
            // UpdateDownloadCanceledStatus has run on the UI thread, and that method also asks the
            // transfer service to stop. With no application or dispatcher, the null checks skip
            // the call.
            if (!this._backgroundWorkerProgressCompleted)
            {
                Application.Current?.Dispatcher?.Invoke(new Action(this.UpdateDownloadCanceledStatus));
            }

            // The bar is hidden in every case, including when no download is running.
            this.CloseProgressBar();
        }

        /// <summary>
        /// Method to exit the frame
        /// </summary>
        /// <param name="frame">frame object</param>
        /// <returns>object</returns>
        public object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            // Clearing Continue ends the nested loop started by PushFrame. The null return
            // satisfies the DispatcherOperationCallback signature.
            return null;
        }

        /// <summary>
        /// Method to prepare the update of the hmi target.
        /// </summary>
        /// <param name="targetName">target name</param>
        /// <param name="updateSystem">update system</param>
        /// <returns>object</returns>
        public object PrepareHmiUpdate(string targetName, bool updateSystem)
        {
            // A missing project, target service or target gives a null target, and so an empty
            // settings list.
            var networkSettings = GetNetworkSettingData(this._domainLayer?.ProjectService?.TargetService?.Target);

            // The network settings file is written before the target is asked to prepare. The two
            // Ethernet ports' settings go in as one list.
            this.DomainTransferService?.CreateNetworkSettingsFile(networkSettings);

            // DoWork casts this result to List<CommunicationInformation> and checks each entry for
            // failure or runtime-data statuses.
            return this.DomainTransferService.PrepareUpdate(targetName, updateSystem);
        }

        /// <summary>
        /// Method to use push the frame
        /// </summary>
        public void PushFrame()
        {
            // Runs pending dispatcher work at once: ExitFrame is queued at Background priority and
            // a nested loop is pushed.
            var frame = new DispatcherFrame();

            // Background is a low priority, so queued operations with higher priority, such as
            // layout and rendering, run before ExitFrame stops the nested loop.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);

            // Returns once ExitFrame has run. Start uses this so the progress bar it just opened
            // is drawn before Collect is called.
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Method to start the background thread
        /// </summary>
        public void Start()
        {
            // The bar opens at 0 with cancel shown and enabled. DoWork disables cancel again
            // before connecting.
            this.ShowProgressBar(DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), DownloadExtensions.ToLocalize("DOWNLOADING___"));
            this.PushFrame();
            // Collect receives the build path before the IP check, so it runs even when the
            // download is then refused.
            this._downloadService.Collect(this.TargetBuildPath);
            // The IP check applies to every transfer type, including file-system transfers that do
            // not use the address.
            if (this.AreInitialParametersMetForDownload())
            {
                // A new worker is created for each run. Progress reporting is enabled because
                // failures are shown through ReportProgress(100).
                this._progressBackGroundWorker = new BackgroundWorker();

                this._progressBackGroundWorker.WorkerReportsProgress = true;

                this._progressBackGroundWorker.DoWork += new DoWorkEventHandler(this.ProgressBackGroundWorker_DoWork);

                this._progressBackGroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.ProgressBackGroundWorker_ProgressChanged);

                // DoWork runs on a thread-pool thread. ProgressChanged and RunWorkerCompleted are
                // raised through the synchronization context captured at this call, which is the
                // UI thread when Start is called from it.
                this._progressBackGroundWorker.RunWorkerAsync();

                // The completed handler sets the completed flag and raises DownloadCompleted on
                // the UI thread.
                this._progressBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ProgressBackGroundWorker_RunWorkerCompleted);
            }
            else
            {
                // Refused run: the state becomes Error and the failure text is shown without
                // starting a worker.
                this._downloadProgressStatus = DownloadProgressStatus.Error;

                this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOAD_FAILED");
                // The flag stays true unless a previous worker is still running. In that case the
                // old worker reports the error. Otherwise the red bar at 100 and DownloadCompleted
                // are raised directly.
                if (!this._backgroundWorkerProgressCompleted)
                {
                    this._progressBackGroundWorker.ReportProgress(100);
                }
                else
                {
                    this.OnNotifyUpdateProgress(100, this._progressData.AssociatedInfo, "Red");
                    this.DownloadCompleted?.Invoke(this, new DownloadCompletedEventArgs());
                }
            }
        }
        #region Private Block

        /// <summary>
        /// Method to hide the progress bar on the UI thread
        /// </summary>
        private void CloseProgressBar()
        {
            var viewModel = this.progressBarViewModel;
            // Nothing to hide before ShowProgressBar has created the view model.
            if (viewModel == null)
            {
                return;
            }

            var dispatcher = Application.Current?.Dispatcher;
            // Runs inline on the UI thread or when no WPF application exists. From another thread
            // it blocks in Dispatcher.Invoke until the bar is hidden.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                viewModel.HideProgressBar();
                return;
            }

            dispatcher.Invoke(new Action(viewModel.HideProgressBar));
        }

        /// <summary>
        /// Method to show the progress bar on the UI thread
        /// </summary>
        /// <param name="title">progress bar title</param>
        /// <param name="message">progress bar message</param>
        /// <param name="isIndeterminate">whether the progress is indeterminate</param>
        private void ShowProgressBar(string title, string message, bool isIndeterminate = false)
        {
            // Each call builds fresh parameters that start at 0 with cancel shown and enabled.
            // Reopening the bar after a dialog therefore shows 0 until the next progress update.
            var progressBarParams = new ProgressBarParameter
            {
                IsIndeterminate = isIndeterminate,
                IsOpen = false,
                Title = title,
                Value = 0,
                IsValueTextVisible = true,
                Message = message,
                IsCancelVisible = Visibility.Visible,
                CanCancel = true,
                AutomaticClosed = false
            };

            var show = new Action(() =>
            {
                // The view model is fetched through GetInstance on each show and stored for
                // CloseProgressBar, OnNotifyUpdateProgress and the cancel-allowed handler.
                this.progressBarViewModel = ProgressBarViewModel.GetInstance(this._dialogService, this._eventAggregator);
                this.progressBarViewModel.ProgressBarParameter = progressBarParams;
                this.progressBarViewModel.ShowProgressBar(true);
            });

            var dispatcher = Application.Current?.Dispatcher;
            // Same thread handling as CloseProgressBar: inline on the UI thread or without an
            // application, otherwise a blocking Invoke.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                show();
                return;
            }

            dispatcher.Invoke(show);
        }

        /// <summary>
        /// Method to check whether the initial parameters for the download are met
        /// </summary>
        /// <returns>whether the target IP address is valid</returns>
        private bool AreInitialParametersMetForDownload()
        {
            // Needs both a non-empty string and a non-null result from PrepareAndGetValidIP. The
            // cast requires that helper to return an IPAddress or null.
            if (!string.IsNullOrEmpty(this.TargetIPAddress) && (IPAddress)Helpers.Utilities.PrepareAndGetValidIP(this.TargetIPAddress) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to redefines what occurs when the Connect operation
        /// is called.
        /// </summary>
        /// <param name="targetIPAddress">target IP address</param>
        /// <param name="targetName">target name</param>
        /// <param name="brandName">brand name</param>
        /// <returns>object</returns>
        private object ConnectHmiTarget(IPAddress targetIPAddress, string targetName, string brandName)
        {
            // DoWork calls this on the UI thread through Dispatcher.Invoke. The build path is read
            // at call time.
            var builtPath = this.TargetBuildPath;

            return this.DomainTransferService.ConnectHmiTarget(targetIPAddress, targetName, builtPath, brandName);
        }

        /// <summary>
        /// Method to get boolean value from property collection
        /// </summary>
        /// <param name="propertyName">property name which has boolean value</param>
        /// <param name="properties">collection of properties</param>
        /// <returns>boolean value</returns>
        private bool GetBoolPropertyValue(string propertyName, IPropertyCollectionCore properties)
        {
            // Any value that is not a bool, including null, reads as false.
            bool? prop = properties[propertyName] as bool?;

            return prop ?? false;
        }

        /// <summary>
        /// Method to get data to create XML file
        /// </summary>
        /// <param name="properties">collection of properties</param>
        /// <returns>dictionary of DHCP Enable/Disable network settings</returns>
        private Dictionary<string, object> GetDHCPData(IPropertyCollectionCore properties)
        {
            // A null collection returns null, and GetNetworkSettingData drops it from its list.
            // With DownloadEthernetSettings off, the port gives an empty dictionary, which is
            // still kept in the list.
            if (properties != null)
            {
                var networkSettings = new Dictionary<string, object>();

                // Check if Download Ethernet Settings checkbox is enabled.
                if (!GetBoolPropertyValue("DownloadEthernetSettings", properties))
                {
                    return networkSettings;
                }

                bool dhcpEnabled = GetBoolPropertyValue("DHCPEnable", properties);
                // Example: DHCP on, DNS off and auto-negotiation on give {DHCPENABLE=true,
                // DNS_ENABLE=false, AUTONEGOTIATION=true}. The IPV4, SUBNETMASK and GATEWAY keys
                // appear only when DHCP is off.
                networkSettings.Add("DHCPENABLE", dhcpEnabled);
                bool autoRecognitionEnabled;

                // Read parameters only when DHCP is unchecked
                if (!dhcpEnabled)
                {
                    string ipAddress = GetStringPropertyValue("IPv4Address", properties);
                    networkSettings.Add("IPV4", ipAddress);
                    string subnetMask = GetStringPropertyValue("IPv4SubnetMask", properties);
                    networkSettings.Add("SUBNETMASK", subnetMask);
                    string gatewayAddress = GetStringPropertyValue("IPv4DefaultGateway", properties);
                    networkSettings.Add("GATEWAY", gatewayAddress);
                }

                bool dnsEnabled = GetBoolPropertyValue("DNSEnable", properties);
                networkSettings.Add("DNS_ENABLE", dnsEnabled);

                if (dnsEnabled)
                {
                    string dnsServer = GetStringPropertyValue("DNSIPv4Address", properties);
                    networkSettings.Add("DNS_SERVERIP4", dnsServer);
                }

                autoRecognitionEnabled = GetBoolPropertyValue("AutoRecognition", properties);
                networkSettings.Add("AUTONEGOTIATION", autoRecognitionEnabled);

                // AutoRecognition is stored under the AUTONEGOTIATION key. Speed and duplex are
                // written only when it is off.
                if (!autoRecognitionEnabled)
                {
                    int speedSetting = GetIntPropertyValue("SpeedSetting", properties);
                    networkSettings.Add("SPEEDSETTING", speedSetting);
                    // The duplex integer is cast to EthernetDuplex and its name is lower-cased. An
                    // unset value reads as 0 before the cast.
                    string duplexSetting = ((EthernetDuplex)GetIntPropertyValue("DuplexSetting", properties)).ToString().ToLowerInvariant();
                    networkSettings.Add("DUPLEXSETTING", duplexSetting);
                }

                return networkSettings;
            }

            return null;
        }

        /// <summary>
        /// Method to get integer value from property collection
        /// </summary>
        /// <param name="propertyName">property name which has integer value</param>
        /// <param name="properties">collection of properties</param>
        /// <returns>integer value</returns>
        private int GetIntPropertyValue(string propertyName, IPropertyCollectionCore properties)
        {
            // Any value that is not an int, including null, reads as 0.
            int? prop = properties[propertyName] as int?;

            return prop ?? 0;
        }

        /// <summary>
        /// Method to get network setting data
        /// </summary>
        /// <param name="target">project target</param>
        /// <returns>list of dictionary DHCP Enable/Disable network settings</returns>
        private List<Dictionary<string, object>> GetNetworkSettingData(Bellero.DomainLayer.Interface.Models.Device.ITarget target)
        {
            // A null target gives an empty list, so CreateNetworkSettingsFile still receives a
            // list.
            if(target == null)
            {
                return new List<Dictionary<string, object>>();
            }

            // Ports are handled in this fixed order, so Ethernet1's dictionary comes first when
            // both ports are present.
            var settingType = new List<string>();
            settingType.Add("Ethernet1");
            settingType.Add("Ethernet2");

            var networkSettingList = new List<Dictionary<string, object>>();

            foreach (string type in settingType)
            {
                // A port whose property is not an IPropertyCollectionCore passes null and is
                // skipped.
                var networkSetting = GetDHCPData(target.Properties[type] as IPropertyCollectionCore);

                if (networkSetting != null)
                {
                    networkSettingList.Add(networkSetting);
                }
            }
            return networkSettingList;
        }

        /// <summary>
        /// Method to get string value from property collection
        /// </summary>
        /// <param name="propertyName">property name which has string value</param>
        /// <param name="properties">collection of properties</param>
        /// <returns>string value</returns>
        private string GetStringPropertyValue(string propertyName, IPropertyCollectionCore properties)
        {
            string prop = properties[propertyName] as string;

            if (prop != null)
            {
                return prop.ToString().Replace(" ", "");
            }
            return string.Empty;
        }

        /// <summary>
        /// Method to get runtime version Id
        /// </summary>
        /// <param name="res">CommunicationInformation value</param>
        /// <param name="targetWord">TARGET OR PANEL string</param>
        /// <returns>version Id</returns>
        private string GetVersionId(CommunicationInformation res, string targetWord)
        {
            // Informations must hold exactly two entries: [0] is shown as the build-time version
            // and [1] as the version on the target or panel. Any other count leaves both blank.
            // The text starts with two line breaks because DoWork appends it to the localized
            // messageId text.
            string versionId = Environment.NewLine + Environment.NewLine + DownloadExtensions.ToLocalize("RUN_TIME_VERSION_ON_")
                    + DownloadExtensions.ToLocalize("BUILD_TIME") + " : "
                    + (res.Informations != null && res.Informations.Count == 2 ? res.Informations[0] : string.Empty) + Environment.NewLine
                    + DownloadExtensions.ToLocalize("RUN_TIME_VERSION_ON_") + DownloadExtensions.ToLocalize(targetWord) + " : "
                    + (res.Informations != null && res.Informations.Count == 2 ? res.Informations[1] : string.Empty) + Environment.NewLine
                    + DownloadExtensions.ToLocalize("DO_YOU_WANT_TO_CHANGE_RT_SYSTEM_");
            return versionId;
        }

        /// <summary>
        /// Method to switch Common OS to Runtime
        /// </summary>
        /// <param name="brandName">brand name</param>
        /// <returns>To switch the target is success or not</returns>
        [CoverageExcludeAttribute]
        private CommunicationReturnStatus LegacyTargetSwitch(string brandName)
        {
            // Set first so that a cancel during this method calls CancelSwitchLegacyTarget rather
            // than CancelUpdateHmiTarget. On the switch path it stays set until DoWork clears it
            // at the end of the run.
            this._switchingLegacySystem = true;
            // The brand is compared upper-cased with the invariant culture. Any brand other than
            // Peltetro gets the Zallanex application title.
            var brandTitle = brandName.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.PeltetroBrandName ? ProjectConfiguration.PeltetroApplicationBrandName : ProjectConfiguration.ZallanexApplicationBrandName;

            var builtPath = this.TargetBuildPath;

            // Called on the worker thread, unlike the dispatcher-wrapped connect in DoWork. The IP
            // string is parsed again here.
            var res = this.DomainTransferService.ConnectLegacyTarget(Helpers.Utilities.PrepareAndGetValidIP(this.TargetIPAddress), this.TargetName, builtPath, brandName);
            // Only InvalidTargetModel returns here. Every other status falls through to the checks
            // below.
            switch (res)
            {
                case CommunicationReturnStatus.RequireAuthentication:
                    break;
                case CommunicationReturnStatus.Successful:
                    break;
                case CommunicationReturnStatus.InvalidTargetModel:
                    return res;
                case CommunicationReturnStatus.ConnectionFailed:
                    break;
                default:
                    break;
            }

            // The handler runs synchronously on the UI thread. It is expected to collect
            // credentials and call UnprotectTarget, whose result is read through
            // _authenticationSuccess just below. OldValue "true" marks a legacy login, and
            // NewValue reports whether the brand differs from the Peltetro brand.
            if (res == CommunicationReturnStatus.RequireAuthentication && this.AuthenticationRequired != null)
            {
                var auth = new Action(() =>
                {
                    this.AuthenticationRequired(this, new DataEventArgs { OldValue = "true", NewValue = (brandName.ToUpper(CultureInfo.InvariantCulture) != ProjectConfiguration.PeltetroBrandName).ToString() });
                });
                Application.Current?.Dispatcher?.Invoke(auth);
            }

            // Continues when the legacy connect succeeded or the authentication above succeeded.
            // With RequireAuthentication and no subscriber, the flag is still false from DoWork's
            // reset, so the method takes the disconnect branch.
            if (res == CommunicationReturnStatus.Successful || this._authenticationSuccess)
            {
                var messageBoxResult = Application.Current?.Dispatcher?.Invoke<object>(() =>
                {
                    // In a 32-bit process the switch is refused with an OK-only notice and treated
                    // as a No answer.
                    if (Environment.Is64BitProcess)
                    {
                        // Replace Legacy Target of type Profac/Zallanex with Soft Pac by Dialog Box selection (Yes/No)
                        return this._messageBoxService.ShowMessage(this._targetName + ": " + string.Format(CultureInfo.CurrentCulture, DownloadExtensions.ToLocalize("TARGET_SYSTEM_IS_LEGACY_DO_YOU_WANT_TO_REPLACE___FORMAT___"), brandTitle) + "\n" + DownloadExtensions.ToLocalize("ONCE_THE_SYSTEM_IS_REPLACED_THE_LEGACY_SYSTEM_SOFTWARE_WILL_NOT_BE_AVAILABLE"), DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.OK);
                    }
                    else
                    {
                        _messageBoxService.ShowMessage(DownloadExtensions.ToLocalize("THE_TARGET_SYSTEM_CANNOT_CHANGE_DUE_TO_OS_TYPE_IS_X86"), DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Confirmation, DialogButtons.OK, DefaultMessageActionButton.Cancel);
                        return false;
                    }
                }) as bool?;

                // A No answer, a closed dialog or a missing dispatcher (null result) cancels the
                // run, clears both flags and returns Cancelled. DoWork then ends without reporting
                // an error, because the state is already Canceled.
                if (!(messageBoxResult ?? false))
                {
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                        var cancel = new Action(() =>
                        {
                            this.UpdateDownloadCanceledStatus();
                        });
                        Application.Current?.Dispatcher?.Invoke(cancel);
                    }
                    this._connectionSuccessful = false;
                    this._switchingLegacySystem = false;
                    return CommunicationReturnStatus.Cancelled;
                }

                // Cancel is disabled before the switch starts and stays disabled for the switch.
                OnNotifyCancelAllowedChanged(false);

                var builtpath = this.TargetBuildPath;
                // The switch result replaces res. DoWork reconnects to the target only when this
                // is Successful.
                res = this.DomainTransferService.SwitchLegacyTarget(builtpath, brandName, this._targetName);
            }
            else
            {
                // Without success the legacy connection is closed and the connect status is
                // returned unchanged, for example ConnectionFailed or RequireAuthentication.
                this.DomainTransferService.DisconnectLegacyTarget(brandName, this._targetName);
            }
            return res;
        }

        /// <summary>
        /// A canceled run keeps its cancel state and shows no error. Otherwise the run becomes
        /// Error, and the message reaches the UI only through the worker's ProgressChanged handler
        /// while a worker is running.
        /// </summary>
        private void NotifyInvalidHWRev()
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
            {
                this._downloadProgressStatus = DownloadProgressStatus.Error;

                if (this.ProgressData != null)
                {
                    this.ProgressData.AssociatedInfo = this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("TARGET_IS_OLD_REVISION_TARGET");
                }

                if (this._progressBackGroundWorker != null && !this._backgroundWorkerProgressCompleted)
                {
                    this._progressBackGroundWorker.ReportProgress(100);
                }
            }
        }

        /// <summary>
        /// The wording depends on the configured brand: "display unit" for Peltetro, "target
        /// machine" for the other. Same cancel and worker guards as NotifyInvalidHWRev.
        /// </summary>
        private void NotifyInvalidMemorySize(string brandName)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
            {
                this._downloadProgressStatus = DownloadProgressStatus.Error;

                if (this.ProgressData != null)
                {
                    if (brandName.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.PeltetroBrandName)
                    {
                        // Both brands get a second line that names the application brand in the
                        // supported-version hint.
                        this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("FAILED_TO_RECOGNIZE_THE_DISPLAY_UNIT") + Environment.NewLine + string.Format(CultureInfo.InvariantCulture, DownloadExtensions.ToLocalize("CONFIRM_THE_PRODUCT_VERSION_IS_SUPPORTED_BY_"), ProjectConfiguration.PeltetroApplicationBrandName);
                    }
                    else
                    {
                        this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("FAILED_TO_RECOGNIZE_THE_TARGET_MACHINE") + Environment.NewLine + string.Format(CultureInfo.InvariantCulture, DownloadExtensions.ToLocalize("CONFIRM_THE_PRODUCT_VERSION_IS_SUPPORTED_BY_"), ProjectConfiguration.ZallanexApplicationBrandName);
                    }

                }

                if (this._progressBackGroundWorker != null && !this._backgroundWorkerProgressCompleted)
                {
                    this._progressBackGroundWorker.ReportProgress(100);
                }
            }
        }

        /// <summary>
        /// The wording depends on the configured brand: "target type" for Peltetro, "panel type"
        /// for the other. Same guards as NotifyInvalidHWRev.
        /// </summary>
        private void NotifyInvalidTargetModel(string brandName)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
            {
                this._downloadProgressStatus = DownloadProgressStatus.Error;

                if (this.ProgressData != null)
                {
                    if (brandName.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.PeltetroBrandName)
                    {
                        this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("TARGET_TYPE_IS_DIFFERENT__SELECT_THE_CORRECT_TARGET_TYPE_AND_TRY_AGAIN");
                    }
                    else
                    {
                        this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("PANEL_TYPE_IS_DIFFERENT__SELECT_THE_CORRECT_PANEL_TYPE_AND_TRY_AGAIN");
                    }
                }

                if (this._progressBackGroundWorker != null && !this._backgroundWorkerProgressCompleted)
                {
                    this._progressBackGroundWorker.ReportProgress(100);
                }
            }
        }

        private void OnDownloadBusinessControllerCancelAllowedChanged(object sender, EventArgs e)
        {
            if (this.progressBarViewModel != null)
            {
                // A Visible CancelButtonVisibility sets CanCancel to false, and Collapsed sets it
                // to true.
                this.progressBarViewModel.CanCancel = this._progressData.CancelButtonVisibility != Visibility.Visible;
            }
        }

        /// <summary>
        /// isAllowed true sets Collapsed, which enables cancel; false sets Visible, which disables
        /// it.
        /// </summary>
        private void OnNotifyCancelAllowedChanged(bool isAllowed)
        {
            // WPF objects must be accessed from the Main/UI Thread.
            if (this._progressData != null)
            {
                var cancelButtonVisibilityCommand = new Action(() =>
                    {
                        this._progressData.CancelButtonVisibility = isAllowed ? Visibility.Collapsed : Visibility.Visible;
                        this.CancelAllowedChanged?.Invoke(this, null);
                    });

                // Queued rather than run inline, so the change takes effect after the caller
                // continues. With no application or dispatcher, nothing happens.
                Application.Current?.Dispatcher?.BeginInvoke(cancelButtonVisibilityCommand);
            }
        }

        private void OnNotifyUpdateProgress(int value, string message, string brush = null)
        {
            // Blocks the caller until the UI thread has applied the value. Before the first
            // ShowProgressBar the view model is null and the update does nothing. Callers pass
            // "Red" for failures and no brush otherwise.
            Application.Current.Dispatcher.Invoke(() => progressBarViewModel?.UpdateProgress(new ProgressBarParameter { Value = value, Message = message, ProgressBrush = brush, AutomaticClosed = false }));
        }

        /// <summary>
        /// Runs the whole download on the worker thread. The worker waits while Dispatcher.Invoke
        /// calls do connect, dialogs, prepare, export and update on the UI thread. Each early
        /// return leaves the run in Error, shown through UpdateDownloadFailureProgress and
        /// ReportProgress, or in Canceled, shown through UpdateDownloadCanceledStatus.
        /// </summary>
        [CoverageExcludeAttribute]
        private void ProgressBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Per-run state is reset first because the same controller can be started again.
            this._securityVersionCheckResult = SecurityVersions.SameVersion;
            this._needSystemUpdate = false;
            string messageId = string.Empty;
            string versionId = string.Empty;
            // Cleared here and set again by RunWorkerCompleted. While it is false, Cancel posts
            // the cancel status.
            this._backgroundWorkerProgressCompleted = false;
            bool updateSystem = false;
            this._downloadProgressStatus = DownloadProgressStatus.Success;
            this._switchingLegacySystem = false;

            // Read once per run and passed to connect, legacy switch and message formatting.
            string brandName = ConfigurationManager.AppSettings["BrandName"];

            // Loopback remains the address for transfer types other than Ethernet, because only
            // the Ethernet case resolves the target IP.
            IPAddress targetIPAddress = IPAddress.Loopback;
            this._authenticationSuccess = false;

            var brandTitle = brandName.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.PeltetroBrandName ? ProjectConfiguration.PeltetroApplicationBrandName : ProjectConfiguration.ZallanexApplicationBrandName;

            List<KeyValuePair<string, string>> response = new List<KeyValuePair<string, string>>();

            // Both build messages are set one after the other, each followed by
            // ProgressStatusMessageChanged. Subscribers see the started text and then the
            // in-progress text.
            this._progressData.AssociatedBuildProgress = DownloadExtensions.ToLocalize("BUILD_STARTED_30177");

            if (this.ProgressStatusMessageChanged != null)
            {
                this.ProgressStatusMessageChanged(this, null);
            }

            this._progressData.AssociatedBuildProgress = DownloadExtensions.ToLocalize("BUILD_SUCCESSFUL_DOWNLOAD_IN_PROGRESS_30177");
            if (this.ProgressStatusMessageChanged != null)
            {
                this.ProgressStatusMessageChanged(this, null);
            }

            // Types other than Ethernet and FileSystem need no extra check here.
            switch (this.TargetTransferType)
            {
                case TransferTypes.Ethernet:
                    targetIPAddress = (IPAddress)Helpers.Utilities.PrepareAndGetValidIP(this.TargetIPAddress);
                    break;
                case TransferTypes.FileSystem:
                    // The transfer folder must exist. Otherwise the run fails with a localized
                    // message before any connection is made.
                    if (string.IsNullOrEmpty(this.TargetTransferPath) || !Directory.Exists(this.TargetTransferPath))
                    {
                        this.UpdateDownloadFailureProgress("TRANSFER_LOCATION_IS_INVALID", true);
                        return;
                    }
                    break;
            }

            // A cancel that arrived meanwhile stops the run before connecting.
            if (this._downloadProgressStatus == DownloadProgressStatus.Canceled)
            {
                return;
            }

            // Cancel stays disabled for the connect phase. Transfer-start and finish handlers
            // change it later.
            this.OnNotifyCancelAllowedChanged(false);

            Func<object> connect = () =>
            {
                return this.ConnectHmiTarget(targetIPAddress, this.TargetName, brandName);
            };

            // The connect runs on the UI thread. Its status chooses one of the branches below;
            // branches that end the run return directly, and the others leave a status that is
            // checked after the switch.
            var res = (CommunicationInformation)Application.Current.Dispatcher.Invoke(connect);

            switch (res.Status)
            {
                // The brand name is inserted into the already localized text, so the message is
                // passed without localizing it again.
                case CommunicationReturnStatus.ProjectSizeExceedMax:
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        var errorMessage = string.Format(CultureInfo.CurrentCulture, DownloadExtensions.ToLocalize("THE_PROJECT_SIZE_EXCEEDS_THE_MAXIMUM_SIZE_ALLOWED"), brandName);
                        this.UpdateDownloadFailureProgress(errorMessage);
                    }
                    return;

                // A version mismatch is not an error: the status becomes Successful and the
                // question is asked later, after authentication.
                case CommunicationReturnStatus.RTSystemVersionLower:
                case CommunicationReturnStatus.RTSystemVersionHigher:
                    this._needSystemUpdate = true;
                    string targetString = "TARGET";

                    // Higher on the target uses downgrade wording with "TARGET". Lower uses
                    // upgrade wording with "PANEL" and also runs the security version check.
                    if (res.Status == CommunicationReturnStatus.RTSystemVersionHigher)
                    {
                        messageId = "SYSTEM_VERSION_MISMATCH__DO_YOU_WANT_TO_DOWNGRADE";
                        targetString = "TARGET";
                    }
                    else
                    {
                        messageId = "LOWER_VERSION_OF_SYSTEM_DETECTED__DO_YOU_WANT_TO_UPGRADE_THE_SYSTEM_";
                        targetString = "PANEL";

                        // The result is later passed to the authentication dialog, and it skips
                        // the second security check for runtime data.
                        Func<object> checkSecurityVersion = () =>
                        {
                            return this.DomainTransferService.CheckSecurityVersion(this.TargetName);
                        };

                        this._securityVersionCheckResult = (SecurityVersions)Application.Current.Dispatcher.Invoke(checkSecurityVersion);
                    }

                    versionId = this.GetVersionId(res, targetString);

                    // Successful lets the common path below connect, authenticate and then ask the
                    // version question.
                    res.Status = CommunicationReturnStatus.Successful;
                    break;

                // A legacy runtime needs its own protection check. An AuthenticationRequired
                // handler with OldValue "true" is expected to call UnprotectTarget, which sets the
                // flag read below.
                case CommunicationReturnStatus.RTSystemVersionLegacy:
                    Func<object> checkProtection = () =>
                    {
                        return this.DomainTransferService.CheckProjectProtection(this.TargetName);
                    };

                    res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(checkProtection);

                    switch (res.Status)
                    {
                        case CommunicationReturnStatus.Successful:
                            this._authenticationSuccess = true;
                            break;
                        case CommunicationReturnStatus.RequireAuthentication:
                            if (AuthenticationRequired != null)
                            {
                                var auth = new Action(() =>
                                {
                                    this.AuthenticationRequired(this, new DataEventArgs { OldValue = "true", NewValue = (brandName.ToUpper(CultureInfo.InvariantCulture) != ProjectConfiguration.PeltetroBrandName).ToString() });
                                });
                                Application.Current?.Dispatcher?.Invoke(auth);
                            }
                            break;
                        default:
                            this._authenticationSuccess = false;
                            break;
                    }

                    // Once authenticated, the system has to be replaced, so updateSystem is set
                    // before the user is asked to confirm the replacement.
                    if (this._authenticationSuccess)
                    {
                        updateSystem = true;
                        res.Status = CommunicationReturnStatus.Successful;
                    }
                    else
                    {
                        // Failed authentication disconnects the target and shows the run as
                        // canceled, not as an error.
                        Func<object> disconnecHmiTarget = () =>
                        {
                            return this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
                        };

                        res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(disconnecHmiTarget);

                        if (res.Status == CommunicationReturnStatus.Successful)
                        {
                            this._connectionSuccessful = false;
                        }

                        if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                        {
                            this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                            var cancel = new Action(() =>
                            {
                                this.UpdateDownloadCanceledStatus();
                            });
                            Application.Current?.Dispatcher?.Invoke(cancel);
                        }

                        return;
                    }


                    // Asked on the UI thread. Any answer other than true disconnects the target
                    // and cancels the run.
                    Func<object> replaceLegacy = () =>
                    {
                        return this._messageBoxService.ShowMessage(this._targetName + ": " + string.Format(CultureInfo.CurrentCulture, DownloadExtensions.ToLocalize("TARGET_SYSTEM_IS_LEGACY_DO_YOU_WANT_TO_REPLACE___FORMAT___"), brandTitle) + "\n" + DownloadExtensions.ToLocalize("ONCE_THE_SYSTEM_IS_REPLACED_THE_LEGACY_SYSTEM_SOFTWARE_WILL_NOT_BE_AVAILABLE"), DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.OK);
                    };
                    bool? messageBoxResult = Application.Current.Dispatcher.Invoke(replaceLegacy) as bool?;
                    if (!(messageBoxResult ?? false))
                    {
                        Func<object> disconnecHmiTarget = () =>
                        {
                            return this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
                        };

                        res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(disconnecHmiTarget);

                        if (res.Status == CommunicationReturnStatus.Successful)
                        {
                            this._connectionSuccessful = false;
                        }

                        if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                        {
                            this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                            var cancel = new Action(() =>
                            {
                                this.UpdateDownloadCanceledStatus();
                            });
                            Application.Current?.Dispatcher?.Invoke(cancel);
                        }
                        return;
                    }
                    break;
                // The brand name is inserted into the localized format, and the result is passed
                // as ready text.
                case CommunicationReturnStatus.BrandMismatch:
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        var errorMessage = string.Format(CultureInfo.InvariantCulture, DownloadExtensions.ToLocalize("TARGET_IS_NOT_A_VALID___FORMAT___HMI_DEVICE"), brandName);

                        this.UpdateDownloadFailureProgress(errorMessage);
                    }
                    return;

                // A read-only target (EWF enabled) fails with wording chosen by the brand title.
                // The message ID is localized by the failure helper.
                case CommunicationReturnStatus.TargetReadOnly:
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        // Compares the application brand title, not the raw BrandName setting.
                        string message = ProjectConfiguration.PeltetroApplicationBrandName == brandTitle ? "EWF_IS_ENABLED_ON_TARGET__DOWNLOAD" : "EWF_IS_ENABLED_ON_PANEL__DOWNLOAD";

                        this.UpdateDownloadFailureProgress(message, true);
                    }
                    return;

                // The wording depends on the brand; the error is shown through the worker's
                // progress report.
                case CommunicationReturnStatus.InvalidTargetModel:
                    this.NotifyInvalidTargetModel(brandName);
                    return;

                // A failed connect is treated as a possible legacy target. LegacyTargetSwitch
                // tries the legacy connection and, after confirmation, replaces the system.
                case CommunicationReturnStatus.ConnectionFailed:
                    res.Status = this.LegacyTargetSwitch(brandName);

                    if (res.Status == CommunicationReturnStatus.InvalidTargetModel)
                    {
                        this.NotifyInvalidTargetModel(brandName);
                        return;
                    }

                    if (res.Status == CommunicationReturnStatus.Successful)
                    {
                        var builtpath = this.TargetBuildPath;
                        // Called directly on the worker thread. res is replaced by the result of
                        // connecting to the replaced system.
                        res = this.DomainTransferService.PollConnectHmiTarget(Helpers.Utilities.PrepareAndGetValidIP(this.TargetIPAddress), this.TargetName, builtpath, brandName);
                    }

                    // After a switch, any version mismatch or legacy status means the system is
                    // updated along with the download. The listed failures map to their own
                    // messages, and other statuses such as Cancelled fall through to the checks
                    // below.
                    switch (res.Status)
                    {
                        case CommunicationReturnStatus.RTSystemVersionLower:
                        case CommunicationReturnStatus.RTSystemVersionHigher:
                        case CommunicationReturnStatus.RTSystemVersionLegacy:
                            updateSystem = true;
                            res.Status = CommunicationReturnStatus.Successful;
                            break;

                        case CommunicationReturnStatus.ConnectionFailed:
                            // Ethernet uses the COMMUNICATIONERRORMESSAGE app setting as the
                            // message ID; other types use a fixed ID. Both are localized by the
                            // failure helper.
                            string communicationErrorMessage = this.TargetTransferType == TransferTypes.Ethernet
                                ? ConfigurationManager.AppSettings["COMMUNICATIONERRORMESSAGE"]
                                : "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920";
                            this.UpdateDownloadFailureProgress(communicationErrorMessage, true);
                            return;

                        case CommunicationReturnStatus.InvalidTargetModel:
                            this.NotifyInvalidTargetModel(brandName);
                            return;

                        case CommunicationReturnStatus.InvalidDRAMSize:
                            this.NotifyInvalidMemorySize(brandName);
                            return;

                        case CommunicationReturnStatus.InvalidHWRev:
                            this.NotifyInvalidHWRev();
                            return;
                    }
                    break;

                // Runtime and tool versions do not match. The fixed message ID points to the
                // installer.
                case CommunicationReturnStatus.VersionIncompatible:
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        this.UpdateDownloadFailureProgress("INCOMPATIBLE_RUNTIME_VERSION_UPDATE_WITH_INSTALLER", true);
                    }
                    return;
            }

            // Every branch that did not return has left Successful here, unless the legacy switch
            // path returned something else. Any other status becomes an error at the end.
            if (res.Status == CommunicationReturnStatus.Successful)
            {
                this._connectionSuccessful = true;
                if (this._downloadProgressStatus == DownloadProgressStatus.Canceled)
                {
                    return;
                }
                // File-system transfers need no target login and count as authenticated. Targets
                // authenticated on the legacy path skip this check.
                if (this.TargetTransferType != TransferTypes.FileSystem && !this._authenticationSuccess)
                {
                    Func<object> checkProtection = () =>
                    {
                        return this.DomainTransferService.CheckProjectProtection(this.TargetName);
                    };

                    res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(checkProtection);

                    switch (res.Status)
                    {
                        case CommunicationReturnStatus.Successful:
                            this._authenticationSuccess = true;
                            break;
                        case CommunicationReturnStatus.RequireAuthentication:
                            if (AuthenticationRequired != null)
                            {
                                // The progress bar is closed while the credentials dialog is shown
                                // and reopened afterwards, which restarts its value at 0. Without
                                // a subscriber the flag stays false and the run fails below.
                                this.CloseProgressBar();

                                var auth = new Action(() =>
                                {
                                    // OldValue "false" marks a non-legacy login. The security
                                    // version result is passed along with the request.
                                    this.AuthenticationRequired?.Invoke(this, new DataEventArgs { OldValue = "false", NewValue = "true", SecurityVersionCheckResult = this._securityVersionCheckResult});
                                });
                                Application.Current?.Dispatcher?.Invoke(auth);

                                this.ShowProgressBar(DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), DownloadExtensions.ToLocalize("DOWNLOADING___"));
                            }
                            break;
                        default:
                            this._authenticationSuccess = false;
                            break;
                    }
                }
                else
                {
                    this._authenticationSuccess = true;
                }

                // The version question is asked only after authentication. Declining disconnects
                // and cancels the run; accepting sets updateSystem, so PrepareHmiUpdate updates
                // the system too.
                if (this._needSystemUpdate && this._authenticationSuccess)
                {
                    var decision = new Func<object>(() =>
                  {
                      // The text is built from the target name, the localized messageId and the
                      // two-version block from GetVersionId.
                      return this._messageBoxService.ShowMessage(_targetName + ": " + DownloadExtensions.ToLocalize(messageId) + versionId, DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Question);
                  });

                    bool? messageBoxResult = Application.Current.Dispatcher.Invoke(decision) as bool?;

                    if (!(messageBoxResult ?? false))
                    {
                        Func<object> disconnecHmiTarget = () =>
                        {
                            return this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
                        };

                        res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(disconnecHmiTarget);

                        if (res.Status == CommunicationReturnStatus.Successful)
                        {
                            this._connectionSuccessful = false;
                        }

                        if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                        {
                            this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                            var cancel = new Action(() =>
                            {
                                this.UpdateDownloadCanceledStatus();
                            });
                            Application.Current?.Dispatcher?.Invoke(cancel);
                        }

                        return;
                    }
                    else
                    {
                        updateSystem = true;
                        res.Status = CommunicationReturnStatus.Successful;
                    }
                }

                if (this._authenticationSuccess)
                {
                    var defineKeepData = false;

                    Func<object> prepareUpdate = () =>
                    {
                        return this.PrepareHmiUpdate(this.TargetName, updateSystem);
                    };

                    // Each entry of the prepare result is checked. PrepareUpdateFailed ends the
                    // run, and the four runtime-data statuses lead to one decision for the whole
                    // download.
                    var resPrep = (List<CommunicationInformation>)Application.Current.Dispatcher.Invoke(prepareUpdate);

                    var hadData = false;

                    // An empty result list skips the decision and leaves response empty.
                    foreach (var r in resPrep)
                    {
                        switch (r.Status)
                        {
                            case CommunicationReturnStatus.PrepareUpdateFailed:
                                if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                                {
                                    this.UpdateDownloadFailureProgress(null);
                                }
                                return;

                            case CommunicationReturnStatus.KeepRuntimeData:
                            case CommunicationReturnStatus.Ethernet1:
                            case CommunicationReturnStatus.Ethernet2:
                            case CommunicationReturnStatus.KeepLocalStorage:
                                // hadData limits the security check and the decision to the first
                                // runtime-data entry. Later entries of these kinds are not
                                // handled.
                                if (!hadData)
                                {
                                    hadData = true;

                                    // Checked here only when nothing earlier produced a result,
                                    // because SameVersion is the reset value.
                                    if (this._securityVersionCheckResult == SecurityVersions.SameVersion)
                                    {
                                        this._securityVersionCheckResult = Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            return this.DomainTransferService.CheckSecurityVersion(this.TargetName);
                                        });
                                    }

                                    // A target without data gets every listed item set to
                                    // Overwrite. TargetHasNoData is not one of the two values
                                    // tested next, so the decision event in that else branch is
                                    // raised as well.
                                    if (this._securityVersionCheckResult == SecurityVersions.TargetHasNoData)
                                    {
                                        foreach (var data in r.Informations)
                                        {
                                            response.Add(new KeyValuePair<string, string>(data, RuntimeDataManagement.Overwrite.ToString()));
                                        }
                                    }

                                    // After a security policy change, the user must accept that
                                    // user management on the target is overwritten. Declining
                                    // cancels the run; accepting marks every listed item as
                                    // Overwrite.
                                    if (this._securityVersionCheckResult == SecurityVersions.TargetEmpty_LocalNotEmpty || this._securityVersionCheckResult == SecurityVersions.TargetHasLowerVersion)
                                    {
                                        var umMessage = string.Empty;
                                        umMessage = DownloadExtensions.ToLocalize("DUE_TO_SECURITY_POLICY_CHANGE_USER_MANAGEMENT_OVERWRITTEN_TARGET_MACHINE");
                                        if (brandTitle == ProjectConfiguration.PeltetroApplicationBrandName)
                                        {
                                            umMessage = DownloadExtensions.ToLocalize("DUE_TO_SECURITY_POLICY_CHANGE_USER_MANAGEMENT_OVERWRITTEN_DISPLAY_UNIT");
                                        }

                                        var isUserManagment = new Func<object>(() =>
                                        {
                                            return this._messageBoxService.ShowMessage(this._targetName + ": " + umMessage, DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.OK);
                                        });
                                        bool? isUserManagmentMessageBoxResult = Application.Current.Dispatcher.Invoke(isUserManagment) as bool?;
                                        if (!(isUserManagmentMessageBoxResult ?? false))
                                        {
                                            defineKeepData = true;
                                        }
                                        else
                                        {
                                            foreach (var data in r.Informations)
                                            {
                                                response.Add(new KeyValuePair<string, string>(data, RuntimeDataManagement.Overwrite.ToString()));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The handler receives resPrep as sender and the
                                        // brand-specific message in NewValue. It returns its
                                        // choices in args.DataCollection as key/value pairs, which
                                        // are copied into response. The progress bar is closed and
                                        // reopened around it.
                                        var message = ProjectConfiguration.PeltetroApplicationBrandName == brandTitle ? DownloadExtensions.ToLocalize("USER_MANAGEMENT_DATA_HAS_CHANGED_DISPLAY_UNIT") : DownloadExtensions.ToLocalize("USER_MANAGEMENT_DATA_HAS_CHANGED_TARGET_MACHINE");

                                        DataEventArgs args = new DataEventArgs();

                                        if (this.RuntimeDataDecisionRequired != null)
                                        {
                                            this.CloseProgressBar();

                                            args.OldValue = string.Empty;
                                            args.NewValue = message;

                                            var decision = new Action(() =>
                                            {
                                                this.RuntimeDataDecisionRequired?.Invoke(resPrep, args);
                                            });
                                            Application.Current?.Dispatcher?.Invoke(decision);

                                            this.ShowProgressBar(DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), DownloadExtensions.ToLocalize("DOWNLOADING___"));
                                        }

                                        // A null collection is treated like a refusal and cancels
                                        // the run.
                                        if (args.DataCollection == null)
                                        {
                                            defineKeepData = true;
                                        }
                                        else
                                        {
                                            foreach (var data in args.DataCollection)
                                            {
                                                response.Add(new KeyValuePair<string, string>(data.Key, data.Value));
                                            }
                                        }
                                    }

                                    // Keeping the data ends the run: the target is disconnected,
                                    // and the build message is cleared before the canceled state
                                    // is shown.
                                    if (defineKeepData)
                                    {
                                        Func<object> disconnecHmiTarget = () =>
                                        {
                                            return this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
                                        };

                                        res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(disconnecHmiTarget);

                                        if (res.Status == CommunicationReturnStatus.Successful)
                                        {
                                            this._connectionSuccessful = false;
                                        }

                                        if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                                        {
                                            this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                                            // Cleared so that no build status text stays visible
                                            // next to the canceled bar.
                                            this._progressData.AssociatedBuildProgress = string.Empty;
                                            var cancel = new Action(() =>
                                            {
                                                this.UpdateDownloadCanceledStatus();
                                            });
                                            Application.Current?.Dispatcher?.Invoke(cancel);
                                        }
                                        return;
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Not authenticated: the run fails with the default DOWNLOAD_FAILED text and
                    // the switch flag is cleared.
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        this.UpdateDownloadFailureProgress(null);
                        this._switchingLegacySystem = false;
                        return;
                    }
                }

                // The target's runtime data is exported before the update. Only the first result
                // entry is checked, and an empty list skips the check.
                if (this._authenticationSuccess)
                {
                    Func<object> exportData = () =>
                   {
                       return this.DomainTransferService.ExportRuntimeData(this.TargetName);
                   };
                    var resExport = (List<CommunicationInformation>)Application.Current.Dispatcher.Invoke(exportData);
                    if (resExport.Count > 0)
                    {
                        // On ExportFailed the user decides whether to continue without the export.
                        // Declining disconnects and cancels the run.
                        if (resExport[0].Status == CommunicationReturnStatus.ExportFailed)
                        {
                            var exportOperationLog = new Func<object>(() =>
                            {
                                return this._messageBoxService.ShowMessage(this._targetName + ": " + DownloadExtensions.ToLocalize("EXPORT_OPERATION_LOG_FAILED"), DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.OK);
                            });
                            bool? exportMessageBoxResult = Application.Current.Dispatcher.Invoke(exportOperationLog) as bool?;
                            if (!(exportMessageBoxResult ?? false))
                            {
                                Func<object> disconnecHmiTarget = () =>
                                {
                                    return this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
                                };

                                res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(disconnecHmiTarget);

                                if (res.Status == CommunicationReturnStatus.Successful)
                                {
                                    this._connectionSuccessful = false;
                                }
                                if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                                {
                                    this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                                    var cancel = new Action(() =>
                                    {
                                        this.UpdateDownloadCanceledStatus();
                                    });
                                    Application.Current?.Dispatcher?.Invoke(cancel);
                                }
                                return;
                            }
                            else
                            {
                                res.Status = CommunicationReturnStatus.Successful;
                            }
                        }
                    }

                    // response carries the Overwrite values or the user's choices into
                    // UpdateHmiTarget. It is empty when no runtime-data decision was needed.
                    Func<object> updateTarget = () =>
                    {
                        return this.UpdateHmiTarget(this.TargetName, response);
                    };

                    res.Status = (CommunicationReturnStatus)Application.Current.Dispatcher.Invoke(updateTarget);

                    // A failed update is marked Error unless the run is already in an end state.
                    // It is reported by the Error check at the end of the method.
                    if (res.Status != CommunicationReturnStatus.Successful)
                    {
                        if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                        {
                            this._downloadProgressStatus = DownloadProgressStatus.Error;
                        }
                    }
                    else
                    {
                        // A successful update queues UpdateFinalizeTransfer with type "multi", the
                        // same path the deploy-ended event takes. That marks the run Complete and
                        // disconnects the target.
                        var args = new CommunicationEventArgs();
                        args.TargetName = this.TargetName;
                        args.Type = TransferContentTypes.multi.ToString();
                        var success = new Action(() =>
                        {
                            this.UpdateFinalizeTransfer(this, args);
                        });
                        Application.Current?.Dispatcher?.BeginInvoke(success);
                    }
                }
                else
                {
                    if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                    {
                        this._downloadProgressStatus = DownloadProgressStatus.Error;
                    }
                }
            }
            else
            {
                if (this._downloadProgressStatus != DownloadProgressStatus.Canceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.Error;
                }
            }

            // Cleared on every path that reaches here. The final check reports any failure that
            // earlier steps only flagged.
            this._switchingLegacySystem = false;
            if (this._downloadProgressStatus == DownloadProgressStatus.Error)
            {
                this.UpdateDownloadFailureProgress(null);
                return;
            }
        }

        /// <summary>
        /// Raised for each ReportProgress(100) on the thread that started the worker. It ignores
        /// the percentage, shows AssociatedInfo as the error, re-enables cancel and disconnects the
        /// target.
        /// </summary>
        private void ProgressBackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.UpdateDownloadErrorStatus(this._progressData.AssociatedInfo);
        }

        /// <summary>
        /// Runs after DoWork returns, whether the run succeeded, failed or was canceled.
        /// DownloadCompleted is raised on the UI thread with empty args.
        /// </summary>
        private void ProgressBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this._backgroundWorkerProgressCompleted = true;
            if (this.DownloadCompleted != null)
            {
                Application.Current.Dispatcher.Invoke(() => { this.DownloadCompleted(this, new DownloadCompletedEventArgs()); });
            }
        }

        /// <summary>
        /// Replaces ProgressData with a new instance: cancel enabled (Collapsed), info set to
        /// DOWNLOADING___, and a label of the target name plus the IP or path.
        /// </summary>
        private void SetDefaultProgressDataParameter()
        {
            this.ProgressData = new ProgressData();

            this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOADING___");

            this.ProgressData.CancelButtonVisibility = Visibility.Collapsed;

            switch (this.TargetTransferType)
            {
                case TransferTypes.Ethernet:

                    if (!string.IsNullOrEmpty(this.TargetIPAddress))
                    {
                        this.ProgressData.AssociatedPropertyName = this.TargetName + " : " + this.TargetIPAddress;
                        break;
                    }
                    else
                    {
                        this.ProgressData.AssociatedPropertyName = this.TargetName + " : " + DownloadExtensions.ToLocalize("IP_ADDRESS_IS_NOT_DEFINED");
                        break;
                    }

                case TransferTypes.FileSystem:

                    this.ProgressData.AssociatedPropertyName = this.TargetName + " : " + this.TargetTransferPath;
                    break;
            }
        }

        /// <summary>
        /// Ignored once the run is in Error or Complete. The work is queued on the UI thread. Args
        /// that are not CommunicationEventArgs are passed on as null.
        /// </summary>
        private void UpdateBeginDeploy(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                if (this._progressData != null)
                {
                    var size = new Action(() =>
                    {
                        this.UpdateDeployBegunStatus(e as CommunicationEventArgs);
                    });
                    Application.Current?.Dispatcher?.BeginInvoke(size);
                }
            }
        }

        /// <summary>
        /// Same Error/Complete guard as UpdateBeginDeploy. It is checked again here because the
        /// queued call may run after the state has changed.
        /// </summary>
        private void UpdateDeployBegunStatus(CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                if (this._progressData != null)
                {
                    // Types are compared case-insensitively with the upper-cased enum names. An
                    // app deploy starts at 98 (20 + 39 + 39), and any other type starts at 59 (20
                    // + 39).
                    if (string.Compare(eventArgs.Type, TransferContentTypes.app.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this._progressData.AssociatedCurrentProgress = this._percentageOfWholeTransferReservedToSwitch + this._percentageOfWholeTransferReservedToDownloadSystem + this._percentageOfWholeTransferReservedToDownloadApp;
                    }
                    else
                    {
                        this._progressData.AssociatedCurrentProgress = this._percentageOfWholeTransferReservedToSwitch + this._percentageOfWholeTransferReservedToDownloadSystem;
                    }

                    // A "multi" deploy changes nothing visible and only disables cancel. Other
                    // types show the deploy-started message and raise the three progress events.
                    if (string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOAD_DEPLOY_STARTED_MESSAGE");
                        this.OnNotifyUpdateProgress(Convert.ToInt32(this._progressData.AssociatedCurrentProgress), this.ProgressData.AssociatedInfo);
                        if (this.ProgressChanged != null)
                        {
                            this.ProgressChanged(this, null);
                        }

                        if (this.ProgressStatusMessageChanged != null)
                        {
                            this.ProgressStatusMessageChanged(this, null);
                        }

                        if (this.ProgressStatusIndicatorChanged != null)
                        {
                            this.ProgressStatusIndicatorChanged(this, null);
                        }
                    }

                    // Cancel is disabled once a multi deploy begins.
                    if (string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this.OnNotifyCancelAllowedChanged(false);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored after an Error or Complete state. Unlike UpdateTransferProgress, it drops
        /// out-of-range values silently instead of failing the run.
        /// </summary>
        private void UpdateDeployTransferProgress(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                CommunicationEventArgs eventArgs = e as CommunicationEventArgs;

                // Only events for this TargetName with progress above 0 and at most 100 are used.
                if (eventArgs != null && eventArgs.TargetName == this.TargetName && eventArgs.TransferProgress > 0 && eventArgs.TransferProgress <= 100)
                {
                    Action<double> downloadDeploySuccess = progressValue => { this.UpdateDownloadOrDeploySuccessStatus(progressValue); };

                    double progress;

                    if (string.Compare(eventArgs.Type, TransferContentTypes.app.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // App and multi fill 59..98: 50% gives 59 + floor(50 * 39 / 100) = 59 + 19
                        // = 78. Other types fill 20..59: 50% gives 20 + 19 = 39.
                        progress = this._percentageOfWholeTransferReservedToSwitch + this._percentageOfWholeTransferReservedToDownloadSystem + Math.Floor(eventArgs.TransferProgress * this._percentageOfWholeTransferReservedToDownloadApp / 100);
                    }
                    else
                    {
                        progress = this._percentageOfWholeTransferReservedToSwitch + Math.Floor(eventArgs.TransferProgress * this._percentageOfWholeTransferReservedToDownloadSystem / 100);
                    }

                    // Queued so the value is applied on the UI thread.
                    Application.Current?.Dispatcher?.BeginInvoke(downloadDeploySuccess, progress);
                }
            }
        }

        /// <summary>
        /// Ignored after an Error or Complete state, so a late cancel cannot overwrite a finished
        /// result.
        /// </summary>
        private void UpdateDownloadCanceledStatus()
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                this._downloadProgressStatus = DownloadProgressStatus.Canceled;
                // The legacy flag decides which running operation the transfer service is asked to
                // stop.
                if (!this._switchingLegacySystem)
                {
                    this.DomainTransferService.CancelUpdateHmiTarget(this.TargetName);
                }
                else
                {
                    this.DomainTransferService.CancelSwitchLegacyTarget(ConfigurationManager.AppSettings["BrandName"], this.TargetName);
                }
                // A canceled run shows a full bar: value 100, grey status colour, DOWNLOAD_FAILED
                // text and a red bar. Cancel is then enabled again.
                this._progressData.AssociatedCurrentProgress = 100;
                this._progressData.AssociatedProgressStatusColour = Application.Current?.TryFindResource("Color_LightGray") as System.Windows.Media.Brush;
                this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOAD_FAILED");
                this.OnNotifyUpdateProgress((int)this._progressData.AssociatedCurrentProgress, this.ProgressData.AssociatedInfo, "Red");
                this.OnNotifyCancelAllowedChanged(true);
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(this, null);
                }

                if (this.ProgressStatusMessageChanged != null)
                {
                    this.ProgressStatusMessageChanged(this, null);
                }

                if (this.ProgressStatusIndicatorChanged != null)
                {
                    this.ProgressStatusIndicatorChanged(this, null);
                }

                // ProgressCanceled is raised last, after the three change events.
                if (this.ProgressCanceled != null)
                {
                    this.ProgressCanceled(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Ignored after a cancel or an error. Only app or multi transfers finish the run;
        /// completion of other types does nothing here.
        /// </summary>
        private void UpdateDownloadCompleteStatus(CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Error)
            {
                // Sets Complete, which makes the progress handlers ignore any later events, and
                // shows 100 with the success text.
                if (string.Compare(eventArgs.Type, TransferContentTypes.app.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.Complete;
                    this._progressData.AssociatedCurrentProgress = 100;
                    this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOAD_SUCCESSFULLY");
                    this._progressData.AssociatedBuildProgress = DownloadExtensions.ToLocalize("BUILD_SUCCESSFUL_30177");

                    this.OnNotifyUpdateProgress((int)this._progressData.AssociatedCurrentProgress, this.ProgressData.AssociatedInfo);
                    if (this.ProgressChanged != null)
                    {
                        this.ProgressChanged(this, null);
                    }

                    if (this.ProgressStatusMessageChanged != null)
                    {
                        this.ProgressStatusMessageChanged(this, null);
                    }

                    // USB-cable transfers to some target models also ask the user to disconnect
                    // the cable.
                    if (this.TargetTransferType == TransferTypes.USBCable)
                    {
                        // && binds tighter than ||, so the notice appears for names containing
                        // "+SP5B40", or containing "+HMIG5U" but not "+HMIG5U2". "X+HMIG5U" shows
                        // it, and "X+HMIG5U2" does not.
                        if (this.TargetName.Contains("+SP5B40") || this.TargetName.Contains("+HMIG5U") && !this.TargetName.Contains("+HMIG5U2"))
                        {
                            var connectMessage = "";

                            // The BrandName setting, upper-cased and compared with the Peltetro
                            // brand, chooses display-unit or panel wording. An empty setting gets
                            // the panel wording.
                            var messageBoxResult = ConfigurationManager.AppSettings["BrandName"];

                            if (!string.IsNullOrEmpty(messageBoxResult) && messageBoxResult.ToUpperInvariant() == ProjectConfiguration.PeltetroBrandName)
                            {
                                connectMessage = DownloadExtensions.ToLocalize("ASK_DISCONNECT_USB_CABLE_DISPLAY_UNIT");
                            }
                            else
                            {
                                connectMessage = DownloadExtensions.ToLocalize("ASK_DISCONNECT_USB_CABLE_PANEL");
                            }
                            _messageBoxService.ShowMessage(connectMessage, DownloadExtensions.ToLocalize("DOWNLOAD_MANAGER"), MessageType.Information, DialogButtons.OK, DefaultMessageActionButton.Cancel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored after a cancel or completion, but it runs in the Error state, which is how every
        /// reported failure gets shown. It shows a red bar at 100 with the error text and queues
        /// the re-enabling of cancel.
        /// </summary>
        private void UpdateDownloadErrorStatus(string errorMessage)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                if (this._progressData != null)
                {
                    this._progressData.AssociatedInfo = errorMessage;

                    this.OnNotifyUpdateProgress(100, this._progressData.AssociatedInfo, "Red");

                    var updateProgress = new Action(() =>
                    {
                        this._progressData.CancelButtonVisibility = Visibility.Collapsed;
                        if (this.CancelAllowedChanged != null)
                        {
                            this.CancelAllowedChanged(this, null);
                        }
                    });
                    Application.Current?.Dispatcher?.BeginInvoke(updateProgress);

                    // Disconnects the target and clears _connectionSuccessful whatever the
                    // disconnect returns, so UpdateFinalizeTransfer does not disconnect again.
                    this.DomainTransferService.DisconnectHmiTarget(this.TargetName);

                    this._connectionSuccessful = false;
                }
            }
        }

        /// <summary>
        /// localize tells whether errorMessage is a message ID or text that is already built. A
        /// live worker is required, because the error is shown only through ReportProgress and
        /// ProgressChanged.
        /// </summary>
        private void UpdateDownloadFailureProgress(string errorMessage, bool localize = false)
        {
            this._downloadProgressStatus = DownloadProgressStatus.Error;

            // Null or empty text falls back to the localized DOWNLOAD_FAILED.
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "DOWNLOAD_FAILED";
                localize = true;
            }

            this.ProgressData.AssociatedInfo = localize ? DownloadExtensions.ToLocalize(errorMessage) : errorMessage;
            this.ProgressData.AssociatedBuildProgress = DownloadExtensions.ToLocalize("DOWNLOAD_FAILED");
            // The value 100 itself is unused; the ProgressChanged handler reads AssociatedInfo.
            this._progressBackGroundWorker.ReportProgress(100);
        }

        /// <summary>
        /// Applies a mapped percentage only while the run is still in progress. It sets Success
        /// again and keeps the current info text.
        /// </summary>
        private void UpdateDownloadOrDeploySuccessStatus(double progressPercentage)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                this._downloadProgressStatus = DownloadProgressStatus.Success;
                this._progressData.AssociatedCurrentProgress = progressPercentage;

                this.OnNotifyUpdateProgress(Convert.ToInt32(progressPercentage), this.ProgressData.AssociatedInfo);
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Reached from the deploy-ended event and, with type multi, from DoWork after a successful
        /// update. A non-negative TransferProgress queues the completion status; a negative one
        /// marks the failure at once.
        /// </summary>
        private void UpdateFinalizeTransfer(object sender, EventArgs e)
        {
            // The brand wording here comes from the application environment, not from the
            // BrandName setting used elsewhere.
            var brand = this._domainLayer.ProjectService.ApplicationEnvService.Brand == Brand.Peltetro ? ProjectConfiguration.PeltetroApplicationBrandName : ProjectConfiguration.ZallanexApplicationBrandName;

            CommunicationEventArgs eventArgs = e as CommunicationEventArgs;

            if (eventArgs != null && eventArgs.TargetName == this.TargetName)
            {
                // When this runs on the UI thread, the queued completion status runs after this
                // method returns, so after the disconnect block below.
                if (eventArgs.TransferProgress >= 0)
                {
                    var success = new Action(() =>
                    {
                        this.UpdateDownloadCompleteStatus(e as CommunicationEventArgs);
                    });
                    Application.Current?.Dispatcher?.BeginInvoke(success);
                }
                else
                {
                    // The failure is shown at once and the target disconnected, so the completion
                    // message below is not shown.
                    this._downloadProgressStatus = DownloadProgressStatus.Error;

                    this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("DEPLOYMENT_ON_TARGET_FAILED");
                    Application.Current?.Dispatcher?.Invoke(new Action(() => this.UpdateDownloadErrorStatus(this.ProgressData.AssociatedInfo)));
                }

                // For app or multi, an open connection is closed. When that disconnect succeeds,
                // the bar shows the brand's final message at 100, cancel is enabled and
                // TransferForOnlineModeFinished is raised with the original event args.
                if (string.Compare(eventArgs.Type, TransferContentTypes.app.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (this._connectionSuccessful)
                    {
                        if (this.DomainTransferService.DisconnectHmiTarget(this.TargetName) == CommunicationReturnStatus.Successful)
                        {
                            if (brand == ProjectConfiguration.PeltetroApplicationBrandName)
                            {
                                this.OnNotifyUpdateProgress(100, DownloadExtensions.ToLocalize("DOWNLOAD_COMPLETE_PELTETRO"));
                            }
                            else
                            {
                                this.OnNotifyUpdateProgress(100, DownloadExtensions.ToLocalize("DOWNLOAD_COMPLETE"));
                            }

                            this.OnNotifyCancelAllowedChanged(true);

                            this._connectionSuccessful = false;

                            if (this.TransferForOnlineModeFinished != null)
                            {
                                this.TransferForOnlineModeFinished.Invoke(this, e);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag that makes UpdateTransferStarted skip its next call.
        /// </summary>
        private void UpdateSynchronizeStarted(object sender, EventArgs e)
        {
            this._isSynchronizing = true;
        }

        /// <summary>
        /// Records the error and its text only. It raises no event and updates no bar; the Error
        /// state makes the progress handlers ignore later events.
        /// </summary>
        private void UpdateTransferConnectionLost(object sender, EventArgs e)
        {
            this._downloadProgressStatus = DownloadProgressStatus.Error;

            if (this.ProgressData != null)
            {
                this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("CONNECTION_WITH_TARGET_HAS_BEEN_LOST_");
            }
        }

        /// <summary>
        /// Attached in the constructor and detached in Dispose, but takes no action.
        /// </summary>
        private void UpdateTransferEnded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ignored after an Error, Canceled or Complete state, and for events about other targets.
        /// </summary>
        private void UpdateTransferProgress(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Complete)
            {
                CommunicationEventArgs eventArgs = e as CommunicationEventArgs;
                if (eventArgs != null && eventArgs.TargetName == this.TargetName)
                {
                    // Uses the same phase mapping as UpdateDeployTransferProgress, but 0 is
                    // accepted. 0 maps to 59 for app or multi and to 20 otherwise.
                    if (eventArgs.TransferProgress >= 0 && eventArgs.TransferProgress <= 100)
                    {
                        Action<double> downloadDeploySuccess = progressValue => { this.UpdateDownloadOrDeploySuccessStatus(progressValue); };

                        double progress;

                        if (string.Compare(eventArgs.Type, TransferContentTypes.app.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(eventArgs.Type, TransferContentTypes.multi.ToString().ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            progress = this._percentageOfWholeTransferReservedToSwitch + this._percentageOfWholeTransferReservedToDownloadSystem + Math.Floor(eventArgs.TransferProgress * this._percentageOfWholeTransferReservedToDownloadApp / 100);
                        }
                        else
                        {
                            progress = this._percentageOfWholeTransferReservedToSwitch + Math.Floor(eventArgs.TransferProgress * this._percentageOfWholeTransferReservedToDownloadSystem / 100);
                        }

                        Application.Current?.Dispatcher?.BeginInvoke(downloadDeploySuccess, progress);
                    }
                    else
                    {
                        // A value outside 0..100, for example -1, is treated as a lost connection:
                        // the run becomes Error, shows the message and raises ProgressCanceled.
                        this._downloadProgressStatus = DownloadProgressStatus.Error;

                        this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("CONNECTION_WITH_TARGET_HAS_BEEN_LOST_");
                        if (this.ProgressCanceled != null)
                        {
                            this.ProgressCanceled(this, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each transfer start disables cancel (Visible) and resets the info to DOWNLOADING___,
        /// queued on the UI thread.
        /// </summary>
        private void UpdateTransferStarted(object sender, EventArgs e)
        {
            if (this._progressData != null)
            {
                // The flag skips one start only and is cleared before returning.
                if (this._isSynchronizing)
                {
                    this._isSynchronizing = false;
                    return;
                }
                else
                {

                    var cartam = new Action(() =>
                    {
                        this._progressData.CancelButtonVisibility = Visibility.Visible;
                        if (this.CancelAllowedChanged != null)
                        {
                            this.CancelAllowedChanged(this, null);
                        }

                        this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("DOWNLOADING___");
                        if (this.ProgressStatusMessageChanged != null)
                        {
                            this.ProgressStatusMessageChanged(this, null);
                        }
                    });
                    Application.Current?.Dispatcher?.BeginInvoke(cartam);
                }
            }
        }

        /// <summary>
        /// Ignored after an end state and for events about other targets. The replacing-system
        /// message is set again on each event.
        /// </summary>
        private void UpdateTransferSwitchProgress(object sender, CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Complete && eventArgs != null && eventArgs.TargetName == this.TargetName)
            {
                if (eventArgs.TransferProgress >= 0 && eventArgs.TransferProgress <= 100)
                {
                    this._progressData.AssociatedInfo = DownloadExtensions.ToLocalize("NOW_REPLACING_TARGET_SYSTEM___");
                    if (this.ProgressStatusMessageChanged != null)
                    {
                        this.ProgressStatusMessageChanged(this, null);
                    }
                    Action<double> downloadDeploySuccess = progressValue => { this.UpdateDownloadOrDeploySuccessStatus(progressValue); };

                    // The switch fills 0..20: 50% gives floor(50 * 20 / 100) = 10. Out-of-range
                    // values end the run like a lost connection.
                    double progress = Math.Floor(eventArgs.TransferProgress * this._percentageOfWholeTransferReservedToSwitch / 100);

                    Application.Current?.Dispatcher?.BeginInvoke(downloadDeploySuccess, progress);
                }
                else
                {
                    this._downloadProgressStatus = DownloadProgressStatus.Error;

                    this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize("CONNECTION_WITH_TARGET_HAS_BEEN_LOST_");
                    if (this.ProgressCanceled != null)
                    {
                        this.ProgressCanceled(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The error code is mapped to a brand-specific message ID, which is localized and shown
        /// after the run is marked Error. ProgressCanceled notifies subscribers.
        /// </summary>
        private void UpdateTransferSystemError(object sender, CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.Error && this._downloadProgressStatus != DownloadProgressStatus.Canceled && this._downloadProgressStatus != DownloadProgressStatus.Complete && eventArgs != null && eventArgs.TargetName == this.TargetName)
            {
                // A value that is neither a SystemErrorsCodes name nor a number makes Enum.Parse
                // throw.
                SystemErrorsHelper.SystemErrorsCodes error = (SystemErrorsHelper.SystemErrorsCodes)Enum.Parse(typeof(SystemErrorsHelper.SystemErrorsCodes), eventArgs.ErrorMessage);
                string message = SystemErrorsHelper.GetMessageIDforErrorCode(error, ConfigurationManager.AppSettings["BrandName"]);

                this._downloadProgressStatus = DownloadProgressStatus.Error;

                if (this.ProgressData != null)
                {
                    this.ProgressData.AssociatedInfo = DownloadExtensions.ToLocalize(message);
                }

                if (this.ProgressCanceled != null)
                {
                    this.ProgressCanceled(this, new EventArgs());
                }
            }
        }
        #endregion Private Block

        #region IDisposable Support
        /// <summary>
        /// Guards against running the cleanup twice.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// There is no finalizer, so cleanup happens only through this call.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) below.
            Dispose(true);
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Free Managed Resources
                    this._progressData = null;
                    this._targetName = null;

                    // Detaches the handlers Start attached and disposes the worker. A running
                    // DoWork is not stopped by this.
                    if (this._progressBackGroundWorker != null)
                    {
                        this._progressBackGroundWorker.DoWork -= new DoWorkEventHandler(this.ProgressBackGroundWorker_DoWork);
                        this._progressBackGroundWorker.ProgressChanged -= new ProgressChangedEventHandler(this.ProgressBackGroundWorker_ProgressChanged);
                        this._progressBackGroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.ProgressBackGroundWorker_RunWorkerCompleted);

                        this._progressBackGroundWorker.Dispose();
                        this._progressBackGroundWorker = null;
                    }

                    // Handlers are detached only if the service was created. Inside this branch
                    // DomainTransferService returns the same _transferService, so the last removal
                    // does not create a new service.
                    if (this._transferService != null)
                    {
                        this._transferService.TransferProgressEvent -= new EventHandler(UpdateTransferProgress);
                        this._transferService.TransferDeployProgressEvent -= new EventHandler(UpdateDeployTransferProgress);
                        this._transferService.TransferDeployStartedEvent -= new EventHandler(UpdateBeginDeploy);
                        this._transferService.TransferDeployEndedEvent -= new EventHandler(UpdateFinalizeTransfer);
                        this._transferService.TransferStartedEvent -= new EventHandler(UpdateTransferStarted);
                        this._transferService.TransferEndedEvent -= new EventHandler(UpdateTransferEnded);
                        this._transferService.TransferConnectionLostEvent -= new EventHandler(UpdateTransferConnectionLost);
                        this._transferService.TransferSwitchProgressEvent -= new EventHandler<CommunicationEventArgs>(UpdateTransferSwitchProgress);
                        // After this the field is null, so a later read of DomainTransferService
                        // would build a new service without the handlers attached.
                        this.DomainTransferService.TransferErrorEvent -= new EventHandler<CommunicationEventArgs>(UpdateTransferSystemError);

                        this._transferService.Dispose();
                        this._transferService = null;
                    }
                    // Removes the constructor's self-subscription that kept CanCancel in step.
                    this.CancelAllowedChanged -= this.OnDownloadBusinessControllerCancelAllowedChanged;
                }
                disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
