/*
 * Drives a download of a built project to an HMI target and mirrors its progress in a progress
 * dialog. Start runs the source transfer through IDownloadService, then ConnectHmiToTarget picks
 * an address by transfer type, connects, and walks a chain of PerformAction methods that react to
 * each CommunicationReturnStatus with dialogs, credential requests, legacy system switching or
 * failure messages, before UpdateHmiTarget sends the build. Handlers for TransferService events
 * map transfer percentages onto one 0–100 bar, and most of them pass their UI work to the WPF
 * dispatcher. The private _downloadProgressStatus field is the shared state that ties these paths
 * together: once it is Failed, Canceled or Completed, most progress handlers ignore further
 * events. Target properties must be set before Start, and Dispose detaches the transfer service
 * handlers.
 */
#pragma warning disable SA1600 // Elements should be documented
namespace Bellero.Modules.Download
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Localization;
    using Bellero.Shared.Helpers;
    using Domain.Core.Common;
    using Domain.Core.DownloadManagement;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;
    using JaldeMex.BrandIdentity.Controls.Extensions;
    using TransferManagerInterface;

    /// <summary>
    /// DownloadController Class
    /// </summary>
    public class DownloadController : IDisposable
    {
#pragma warning restore SA1600 // Elements should be documented
        private const int TwoConstant = 2;
        /// <summary>
        /// Full-scale value of the progress bar; also the divisor that turns a 0–100 transfer
        /// percentage into its share of the bar.
        /// </summary>
        private const int ProgressValue = 100;
        /// <summary>
        /// Localization key reported as an indeterminate step once the source transfer in Start has
        /// succeeded and connection work begins.
        /// </summary>
        internal const string GeneratingOtherInformation = "MSG_GENERATE_OTHER_INFORMATION";
        /// <summary>
        /// Target type names matched case-insensitively against TargetType by IsAuroraTarget; an
        /// Aurora target keeps its preparation steps even when the project ID differs.
        /// </summary>
        private const string Aurora = "AURORA";
        private const string Aurora22 = "AURORA22";
        private readonly IMessageDialogService _dialogService;
        private readonly IDomainServiceProvider _domainServiceProvider;
        /// <summary>
        /// Set by UnprotectTarget, by a NORMAL_COMPLETION project protection check, or for USB
        /// transfers; cleared at the start of each connection and of each UnprotectTarget call.
        /// </summary>
        private bool _authenticationSuccess;
        /// <summary>
        /// Set once a connection reaches a normal status and cleared by the disconnect paths;
        /// UpdateFinalizeTransfer disconnects only while it is set.
        /// </summary>
        private bool _connectionSuccessful;
        /// <summary>
        /// Lifecycle of the current download. Failed, Canceled and Completed are terminal for most
        /// handlers, which return early; UpdateDownloadOrDeploySuccessStatus puts any other status
        /// back to Default.
        /// </summary>
        private DownloadProgressStatus _downloadProgressStatus;
        private bool _disposedValue;
        /// <summary>
        /// When set, UpdateTransferStarted consumes one start event without touching the UI and
        /// clears the flag.
        /// </summary>
        private bool _isSynchronizing;
        /// <summary>
        /// Set when the target reports a higher runtime version than the build; together with
        /// successful authentication it makes
        /// PerformActionOnSystemUpdateAndAuthenticationSuccessState ask whether to update the
        /// system.
        /// </summary>
        private bool _needSystemUpdate;
        /// <summary>
        /// INVALID_PASSWORD acts as the "not checked yet" value:
        /// PerformActionForEthernetCommunicationReturnStatus queries CheckSecurityVersion only
        /// while the field still holds it, and ConnectHmiToTarget resets it on each run.
        /// </summary>
        private SecurityVersions _securityVersionCheckResult = SecurityVersions.INVALID_PASSWORD;
        private readonly IProgressService _progressService;
        /// <summary>
        /// Created lazily by DomainTransferService; the constructor's event subscriptions are what
        /// first create it.
        /// </summary>
        private TransferService _transferService;
        /// <summary>
        /// While true, UpdateDownloadCanceledStatus cancels with CancelSwitchLegacyTarget instead
        /// of CancelUpdateHmiTarget.
        /// </summary>
        private bool _switchingLegacySystem;
        private string _targetName;
        /// <summary>
        /// Bar layout used by the progress handlers: non-application content maps 0–100% onto 20–59
        /// (offset 20 plus up to 39), application or controller content maps onto 59–98, and 100 is
        /// left for completion. Example: 50% of application data gives 59 + floor(50 × 39 / 100) =
        /// 59 + 19 = 78.
        /// </summary>
        private const int PercentageOfWholeTransferReservedToDownloadApp = 39;
        private const int PercentageOfWholeTransferReservedToDownloadSystem = 39;
        private const int PercentageOfWholeTransferReservedToSwitch = 20;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadController"/> class.
        /// </summary>
        /// <param name="domainServiceProvider"></param>
        /// <param name="dialogService"></param>
        /// <param name="progressService"></param>
        public DownloadController(IDomainServiceProvider domainServiceProvider, IMessageDialogService dialogService, IProgressService progressService)
        {
            _domainServiceProvider = domainServiceProvider;
            _dialogService = dialogService;
            _progressService = progressService;

            this.ProgressData = new ProgressData();
            // Reading DomainTransferService here creates the TransferService, so every handler
            // below is attached to the same instance that Dispose later detaches.
            DomainTransferService.TransferProgressEvent += UpdateTransferProgress;
            DomainTransferService.TransferDeployProgressEvent += this.UpdateDeployTransferProgress;
            DomainTransferService.TransferDeployStartedEvent += UpdateBeginDeploy;
            DomainTransferService.TransferDeployEndedEvent += this.UpdateFinalizeTransfer;
            DomainTransferService.TransferStartedEvent += this.UpdateTransferStarted;
            DomainTransferService.TransferConnectionLostEvent += this.UpdateTransferConnectionLost;
            DomainTransferService.TransferSwitchProgressEvent += UpdateTransferSwitchProgress;
            DomainTransferService.TransferErrorEvent += UpdateTransferSystemError;

            // Builds the "name : address" or "name : path" caption from the target properties as
            // they stand now, during construction.
            this.SetDefaultProgressDataParameter();
            // The controller listens to its own CancelAllowedChanged so that every change of
            // cancel visibility also updates the bar value and the close button.
            this.CancelAllowedChanged += this.OnDownloadBusinessControllerCancelAllowedChanged;
        }

        /// <summary>
        /// AuthenticationNotificationInvalidSecurity event
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationInvalidSecurity;

        /// <summary>
        /// AuthenticationNotificationMaxCount event
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationMaxCount;

        /// <summary>
        /// AuthenticationNotificationWrongPass event
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationWrongPass;

        /// <summary>
        /// AuthenticationNotificationWrongUser event
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationNotificationWrongUser;

        /// <summary>
        /// AuthenticationRequired event
        /// </summary>
        public event EventHandler<DataEventArgs> AuthenticationRequired;

        /// <summary>
        /// CancelAllowedChanged event
        /// </summary>
        public event EventHandler CancelAllowedChanged;

        /// <summary>
        /// ProgressCanceled event
        /// </summary>
        public event EventHandler ProgressCanceled;

        /// <summary>
        /// ProgressChanged event
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// ProgressStatusIndicatorChanged event
        /// </summary>
        public event EventHandler ProgressStatusIndicatorChanged;

        /// <summary>
        /// ProgressStatusMessageChanged event
        /// </summary>
        public event EventHandler ProgressStatusMessageChanged;

        /// <summary>
        /// RuntimeDataDecisionRequired event
        /// </summary>
        public event EventHandler<DataEventArgs> RuntimeDataDecisionRequired;

        /// <summary>
        /// TransferForOnlineModeFinished event
        /// </summary>
        public event EventHandler TransferForOnlineModeFinished;

        /// <summary>
        /// Gets the transfer service.
        /// </summary>
        /// <value>
        /// The transfer service.
        /// </value>
        public TransferService DomainTransferService => this._transferService ?? (this._transferService = new TransferService(this._domainServiceProvider));

        /// <summary>
        /// Folder of the built project, passed to every connect and switch call; UpdateHmiTarget
        /// sends nothing and returns RUNNING_APPLICATIONS_CHECK_ERROR when it is empty.
        /// </summary>
        public string TargetBuildPath { get; set; }

        /// <summary>
        /// Text form of the target address; Start stops early unless
        /// DownloadManagementHelper.PrepareAndGetValidIP accepts it.
        /// </summary>
        public string TargetIpAddress { get; set; }

        /// <summary>
        /// Target identifier passed to every TransferService call; the event handlers ignore events
        /// whose TargetName differs from it.
        /// </summary>
        public string TargetName
        {
            get => this._targetName;
            set => this._targetName = value;
        }

        /// <summary>
        /// Set by PrepareHmiUpdate from the current target and read by IsAuroraTarget.
        /// </summary>
        public string TargetType { get; set; }

        /// <summary>
        /// Gets or sets the target transfer path.
        /// </summary>
        /// <value>
        /// The target transfer path.
        /// </value>
        public string TargetTransferPath { get; set; }

        /// <summary>
        /// Shared progress view state; Dispose sets it to null, and several handlers check for null
        /// before writing to it.
        /// </summary>
        public IProgressData ProgressData { get; set; }

        /// <summary>
        /// Gets or sets the type of the target transfer.
        /// </summary>
        /// <value>
        /// The type of the target transfer.
        /// </value>
        public TransferTypes TargetTransferType { get; set; }

        /// <summary>
        /// Set by ConnectHmiToTarget when the target reports the same or a higher runtime version;
        /// PerformActionOnAuthenticationStatus then drops the preparation steps unless Ethernet
        /// settings are downloaded or the target is Aurora.
        /// </summary>
        public bool IsProjectIdDifferent { get; set; }

        /// <summary>
        /// Set when the target reports CONNECTED_TO_BROKEN_TARGET_SWITCHING_TO_LEGACY, after which
        /// the preparation steps are dropped; nothing in this class resets it.
        /// </summary>
        public bool IsLegacyOrBrokenMode { get; set; }

        /// <summary>
        /// Reset at each connection and set by GetDhcpData when any Ethernet port asks for its
        /// settings to be downloaded.
        /// </summary>
        public bool IsDownloadEthernetSettings { get; set; }

        /// <summary>
        /// Dispatcher callback that ends the nested frame started by PushFrame by clearing
        /// Continue; it returns null as the operation result.
        /// </summary>
        public object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }

        /// <summary>
        /// Pushes the frame.
        /// </summary>
        public void PushFrame()
        {
            // PushFrame runs a nested dispatcher loop until the Background-priority ExitFrame call
            // is reached, so all queued work of higher priority, such as rendering the progress
            // dialog just opened, is processed before Start continues.
            DispatcherFrame nestedFrame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new DispatcherOperationCallback(this.ExitFrame),
                nestedFrame);
            // Blocks here while the nested loop pumps messages.
            Dispatcher.PushFrame(nestedFrame);
        }

        /// <summary>
        /// Reads the current target, stores its type, writes the network settings file from the
        /// Ethernet1 and Ethernet2 settings, and returns the per-item preparation results of
        /// PrepareUpdate, which PerformActionOnAuthenticationStatus walks one by one.
        /// </summary>
        public async Task<List<CommunicationInformation>> PrepareHmiUpdate(string targetName, bool updateSystem)
        {
            var target = await this._domainServiceProvider.GetService<ITargetService>().GetCurrentTargetAsync().ConfigureAwait(true);
            // TargetType must be stored before IsAuroraTarget runs, which happens right after this
            // method returns.
            this.TargetType = target.TargetDeviceInfo.TargetType;
            var networkSettingData = this.GetNetworkSettingData(target);
            this.DomainTransferService?.CreateNetworkSettingsFile(networkSettingData);
            // The as cast gives null when PrepareUpdate returns anything other than a List of
            // CommunicationInformation.
            return this.DomainTransferService?.PrepareUpdate(targetName, updateSystem) as List<CommunicationInformation>;
        }

        /// <summary>
        /// Updates the HMI target.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        /// <param name="actions">The actions.</param>
        /// <returns>Reached Binary.</returns>
        public async Task<CommunicationReturnStatus> UpdateHmiTarget(string targetName, IList<ActionResponse> actions)
        {
            // Default result when no build path is set, so the caller treats an empty
            // TargetBuildPath as a failed update.
            var result = CommunicationReturnStatus.RUNNING_APPLICATIONS_CHECK_ERROR;
            var targetBuildPath = this.TargetBuildPath;
            if (!string.IsNullOrEmpty(targetBuildPath))
            {
                // actions holds the runtime-data decisions gathered from the user or from the
                // security policy, keyed by target file.
                result = await this.DomainTransferService.UpdateHmiTarget(targetName, targetBuildPath, actions).ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Unprotect the target.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="logOnRequired"></param>
        /// <param name="tries"></param>
        /// <returns></returns>
        [CoverageExclude("As this feature is not able to test ")]
        public bool UnprotectTarget(string userName, SecureString password, bool logOnRequired, ushort tries, bool runningLegacy, SecurityVersions securityVersionCheck)
        {
            // Cleared first so a failed attempt always reports false, even after an earlier
            // success.
            this._authenticationSuccess = false;

            var unprotectResult = this.DomainTransferService.UnprotectTarget(userName, password, logOnRequired, this.TargetName, runningLegacy, securityVersionCheck);
            // Each failure status raises its own notification event with a localized message;
            // NORMAL_COMPLETION returns true at once, and any other status raises nothing here.
            switch (unprotectResult)
            {
                case CommunicationReturnStatus.INVALID_PASSWORD:
                    this.AuthenticationNotificationWrongPass?.Invoke(this, new DataEventArgs { PropertyName = "Notification", NewValue = ToLocalize("INVALID_PASSWORD") });
                    break;

                case CommunicationReturnStatus.INVALID_USERNAME:
                    this.AuthenticationNotificationWrongUser?.Invoke(this, new DataEventArgs { PropertyName = "Notification", NewValue = ToLocalize("INVALID_USER_NAME") });
                    break;

                case CommunicationReturnStatus.INVALID_SECURITY_LEVEL:
                    this.AuthenticationNotificationInvalidSecurity?.Invoke(
                        this, new DataEventArgs { PropertyName = "Notification", NewValue = ToLocalize("A_HIGHER_DOWNLOAD_SECURITY_IS_REQUIRED_TO_DOWNLOAD") });
                    break;

                case CommunicationReturnStatus.NORMAL_COMPLETION:
                    this._authenticationSuccess = true;
                    return this._authenticationSuccess;
            }

            // Example: with LoginTargetMaxAttempts set to 3, the call where tries is 2 is the last
            // one, so it raises the max-count notification and disconnects; earlier tries just
            // return false. Nothing is raised or disconnected when no handler is attached to
            // AuthenticationNotificationMaxCount.
            PrimitiveValueConverter.TryConvert(this.GetConfigValue("LoginTargetMaxAttempts"), out int numAttempts);
            if (tries != numAttempts - 1 || this.AuthenticationNotificationMaxCount == null)
            {
                return this._authenticationSuccess;
            }

            this.AuthenticationNotificationMaxCount.Invoke(
                this,
                new DataEventArgs { PropertyName = "Notification", NewValue = ToLocalize("MAXIMUM_NUMBER_OF_ATTEMPTS_REACHED") + "\n" + ToLocalize("CANCEL_OPERATION") });

            // The connection flag is cleared only when the disconnect succeeds.
            if (this.DomainTransferService.DisconnectHmiTarget(this.TargetName) == CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                this._connectionSuccessful = false;
            }

            return this._authenticationSuccess;
        }

        /// <summary>
        /// Runs one complete download: the source transfer with progress reporting, then the target
        /// connection and update, with outcomes reported through the progress service or a dialog.
        /// </summary>
        public async Task Start()
        {
            var sourceService = this._domainServiceProvider.GetService<IDownloadService>();
            // The dialog opens indeterminate, and PushFrame lets it render before the long
            // transfer starts.
            this._progressService.StartProgress(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"), true);
            PushFrame();

            var progressReporter = new ProgressReporter(this.DownloadReportProgress);
            // This stage gets no cancellation token; its progress arrives through
            // DownloadReportProgress.
            var result = await sourceService.Transfer(progressReporter, CancellationToken.None).ConfigureAwait(true);

            // Restarts the bar as determinate, with the same title and message, after the source
            // transfer.
            ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            if (!result.IsSuccess)
            {
                this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                // A missing error key falls back to MSG_MSG_FAILED_TRANSFER_SIMULATE. With a key,
                // the failure is shown only in the progress dialog; without one, the progress is
                // also ended and the failure is shown in a modal error dialog from the main
                // localization resource.
                this.UpdateDownloadErrorStatus(ToLocalize(result.ErrorMessageKey ?? "MSG_MSG_FAILED_TRANSFER_SIMULATE"));
                if (!string.IsNullOrEmpty(result.ErrorMessageKey))
                {
                    return;
                }

                this._progressService.EndProgress();
                var dialogInfo = new MessageDialogInfo
                {
                    Message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_MSG_FAILED_TRANSFER_SIMULATE"),
                    Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_CAP_FAILED_TRANSFER_SIMULATE"),
                    DialogButtons = MessageDialogButtonGroup.Ok,
                    Image = MessageDialogImage.Error,
                };

                this._dialogService.ShowMessageDialog(dialogInfo);

                return;
            }

            // From here on the bar stays indeterminate until transfer events move it.
            progressReporter.ReportProgress(ProgressEventArgs.CreateIndeterminate(GeneratingOtherInformation));
            // ConnectHmiToTarget does the connection and the update; the call after it shows the
            // failure message if the status ended as Failed, and unless the status is Canceled or
            // Completed it disconnects the target.
            if (this.AreInitialParametersMetForDownload())
            {
                await this.ConnectHmiToTarget().ConfigureAwait(true);
                this.ProgressBackGroundWorker_ProgressChanged();
            }
            else
            {
                // This check requires an IP address for every transfer type, USB included. Failed
                // must be set before UpdateDownloadFailureProgress, which does nothing in any
                // other status.
                this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOAD_FAILED");
                this.UpdateDownloadFailureProgress();
            }
        }

        /// <summary>
        /// Maps ProgressEventArgs from the source transfer onto the progress service. Message keys
        /// are looked up in the main localization resource and, for StatusEventArgs, their
        /// placeholders {0}, {1} and so on are filled from Parameters in order.
        /// </summary>
        private void DownloadReportProgress(ProgressEventArgs progressEventArgs)
        {
            string message = null;
            if (!string.IsNullOrEmpty(progressEventArgs.Message))
            {
                message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", progressEventArgs.Message);
                if (progressEventArgs is StatusEventArgs status)
                {
                    message = string.Format(CultureInfo.InvariantCulture, message, status.Parameters);
                }
            }

            // Indeterminate reports only switch the bar mode and replace the message, using an
            // empty message when none was given.
            if (progressEventArgs.IsIndeterminate)
            {
                this._progressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                this._progressService.UpdateProgressMessage(message ?? string.Empty);
                return;
            }

            // If not Indeterminate, then toggle off the IsIndeterminate flag and set the message & progress value.
            this._progressService.ToggleProgressState(false);
            var value = progressEventArgs.Value;
            // A numeric report without text updates only the value.
            if (string.IsNullOrEmpty(message))
            {
                this._progressService.UpdateProgressValue(value);
                return;
            }

            // A zero value with text changes only the message, so the last value stays on the bar;
            // a positive value updates both.
            if (value > 0)
            {
                this._progressService.UpdateProgress(value, message);
            }
            else
            {
                this._progressService.UpdateProgressMessage(message);
            }
        }

        private void ShowProgressBar(string title, string message, bool isIndeterminate = false)
        {
            this._progressService.StartProgress(title, message, isIndeterminate);
        }

        /// <summary>
        /// Both conditions are required; an address the helper rejects (null result) stops the
        /// download in Start.
        /// </summary>
        private bool AreInitialParametersMetForDownload() => !string.IsNullOrEmpty(this.TargetIpAddress) && DownloadManagementHelper.PrepareAndGetValidIP(this.TargetIpAddress) != null;

        /// <summary>
        /// Passes TargetBuildPath along, so the build path is part of every connect attempt.
        /// </summary>
        private Task<CommunicationInformation> ConnectHmiTarget(IPAddress targetIpAddress, string targetName, string brandName) =>
            this.DomainTransferService.ConnectHmiTarget(targetIpAddress, targetName, this.TargetBuildPath, brandName);

        /// <summary>
        /// Gives false both when the property is missing or cannot be converted and when it holds
        /// false.
        /// </summary>
        private static bool GetBoolPropertyValue(string propertyName, IStructProperty value)
        {
            return PrimitiveValueConverter.TryConvert<bool>(value.GetValue(propertyName), out var property) && property;
        }

        /// <summary>
        /// Turns one Ethernet port's property struct into the key/value map written to the network
        /// settings file. Example: DownloadEthernetSettings true, DHCPEnable true, DNSEnable false
        /// and AutoRecognition true give {DHCPENABLE: true, DNS_ENABLE: false, AUTONEGOTIATION:
        /// true}.
        /// </summary>
        private Dictionary<string, object> GetDhcpData(IStructProperty value)
        {
            if (value == null)
            {
                return new Dictionary<string, object>();
            }

            var currentValue = new Dictionary<string, object>();
            // A port that does not ask for its settings to be downloaded contributes an empty map.
            if (!GetBoolPropertyValue("DownloadEthernetSettings", value))
            {
                return currentValue;
            }

            // Side effect on shared state: one flagged port is enough to keep the preparation
            // steps when the project ID differs.
            this.IsDownloadEthernetSettings = true;
            bool dhcpEnable = GetBoolPropertyValue("DHCPEnable", value);
            currentValue.Add("DHCPENABLE", dhcpEnable);
            // The static IPv4 address, mask and gateway are added only when DHCP is off.
            if (!dhcpEnable)
            {
                string ip = GetStringPropertyValue("IPv4Address", value);
                currentValue.Add("IPV4", ip);
                string subnetmask = GetStringPropertyValue("IPv4SubnetMask", value);
                currentValue.Add("SUBNETMASK", subnetmask);
                string gateway = GetStringPropertyValue("IPv4DefaultGateway", value);
                currentValue.Add("GATEWAY", gateway);
            }

            bool dns = GetBoolPropertyValue("DNSEnable", value);
            currentValue.Add("DNS_ENABLE", dns);
            // The DNS server address is added only when DNS is enabled.
            if (dns)
            {
                string gateway = GetStringPropertyValue("DNSIPv4Address", value);
                currentValue.Add("DNS_SERVERIP4", gateway);
            }

            bool autoNegotiation = GetBoolPropertyValue("AutoRecognition", value);
            currentValue.Add("AUTONEGOTIATION", autoNegotiation);
            // With auto-negotiation on, speed and duplex are left out.
            if (autoNegotiation)
            {
                return currentValue;
            }

            int speed = GetIntPropertyValue("SpeedSetting", value);
            currentValue.Add("SPEEDSETTING", speed);
            // The duplex integer is cast to EthernetDuplex and written as its lower-case member
            // name.
            string duplex = ((EthernetDuplex)GetIntPropertyValue("DuplexSetting", value)).ToString().ToLowerInvariant();
            currentValue.Add("DUPLEXSETTING", duplex);

            return currentValue;
        }

        /// <summary>
        /// Only a boxed int is accepted; any other type, including other integer types, or a
        /// missing value gives 0.
        /// </summary>
        private static int GetIntPropertyValue(string propertyName, IStructProperty properties)
        {
            int shortValue;
            object objValue = properties.GetValue(propertyName);
            if (objValue is int)
            {
                shortValue = (int)objValue;
            }
            else
            {
                return 0;
            }

            return shortValue;
        }

        /// <summary>
        /// Reads the Ethernet1 and Ethernet2 properties of the target in that order and gives one
        /// map per port; a port that is absent or not a struct property yields an empty map, so a
        /// non-null target always gives two entries.
        /// </summary>
        private List<Dictionary<string, object>> GetNetworkSettingData(Target target)
        {
            if (target == null)
            {
                return new List<Dictionary<string, object>>();
            }

            var dhcp = new List<string> { "Ethernet1", "Ethernet2" }.Select(item => target.GetValue(item) as IStructProperty);
            return dhcp.Select(this.GetDhcpData).Where((dhcp) => dhcp != null).ToList();
        }

        /// <summary>
        /// Removes every space from the value, so "a b c" becomes "abc"; a missing or non-string
        /// value gives an empty string.
        /// </summary>
        private static string GetStringPropertyValue(string propertyName, IStructProperty value)
        {
            if (!(value.GetValue(propertyName) is string property))
            {
                return string.Empty;
            }

            return property.Replace(" ", "");
        }

        /// <summary>
        /// Builds the version part of the system update question: a line with the build's runtime
        /// version, a line with the target's, then the question. The versions come from
        /// Informations only when it has exactly two entries, build first and target second;
        /// otherwise both are left blank.
        /// </summary>
        private string GetVersionId(CommunicationInformation res, string targetWord)
        {
            return Environment.NewLine
                + Environment.NewLine + ToLocalize("RUN_TIME_VERSION_ON_") + ToLocalize("BUILD_TIME")
                + " : " + ((res.Informations != null && res.Informations.Count == 2) ? res.Informations[0] : string.Empty)
                + Environment.NewLine + ToLocalize("RUN_TIME_VERSION_ON_") + ToLocalize(targetWord)
                + " : " + ((res.Informations != null && res.Informations.Count == 2) ? res.Informations[1] : string.Empty)
                + Environment.NewLine + ToLocalize("DO_YOU_WANT_TO_CHANGE_RT_SYSTEM_");
        }


        /// <summary>
        /// Connects to a target through the legacy path and, if the user agrees, replaces its
        /// system. _switchingLegacySystem is set for the whole attempt so that a cancel during it
        /// calls CancelSwitchLegacyTarget; ConnectHmiToTarget clears it afterwards.
        /// </summary>
        [CoverageExclude]
        private async Task<CommunicationReturnStatus> LegacyTargetSwitch(string brandName)
        {
            this._switchingLegacySystem = true;
            var brandTitle = GetBrandTitle(brandName);
            var targetBuildPath = this.TargetBuildPath;
            var res = await this.DomainTransferService.ConnectLegacyTarget(DownloadManagementHelper.PrepareAndGetValidIP(this.TargetIpAddress), this.TargetName, targetBuildPath, brandName).ConfigureAwait(true);

            // TARGET_TYPE_IS_DIFFERENT ends the attempt at once with that status; every other
            // status lets the method continue.
            if (PerformActionForLegacyTargetSwitch(res, out var communicationReturnStatus))
            {
                return communicationReturnStatus;
            }

            // A protected project raises AuthenticationRequired synchronously on the UI thread,
            // with NewValue the string form of whether the brand is not PRO-FACE. A handler that
            // calls UnprotectTarget successfully sets _authenticationSuccess, which the next check
            // reads.
            if (res == CommunicationReturnStatus.PROJECT_PROTECTION)
            {
                // Ask for credential
                if (AuthenticationRequired != null)
                {
                    Application.Current?.Dispatcher?.Invoke(() =>
                        {
                            this.AuthenticationRequired?.Invoke(this, new DataEventArgs { OldValue = "true", NewValue = PrimitiveValueConverter.ConvertToString(brandName.ToUpper(CultureInfo.InvariantCulture) != "PRO-FACE") });
                        });
                }
            }

            // Either a normal connection or a successful authentication leads to the switch
            // confirmation; anything else disconnects the legacy connection and returns the
            // connect status.
            if (res == CommunicationReturnStatus.NORMAL_COMPLETION || this._authenticationSuccess)
            {
                // A true result means the user declined or could not switch, and its
                // LEGACY_TARGET_SWITCH_CANCELLED status is returned; otherwise res now holds the
                // SwitchLegacyTarget result.
                if (PerformActionForLegacyTargetSuccessState(brandName, brandTitle, ref res, out CommunicationReturnStatus legacyTargetSwitch))
                {
                    return legacyTargetSwitch;
                }
            }
            else
            {
                this.DomainTransferService.DisconnectLegacyTarget(brandName, this._targetName);
            }

            return res;
        }

        /// <summary>
        /// Brand names are compared upper-cased, so "pro-face" and "Pro-Face" both select the
        /// Peltetro title and any other name selects the Zallanex title; brandName must not be
        /// null.
        /// </summary>
        private static string GetBrandTitle(string brandName)
        {
            return string.Equals(brandName.ToUpper(CultureInfo.InvariantCulture), "PRO-FACE") ? ProjectConfiguration.PeltetroApplicationBrandName : ProjectConfiguration.ZallanexApplicationBrandName;
        }

        /// <summary>
        /// Asks on the UI thread whether to replace the legacy system and performs the switch when
        /// confirmed. Returns true when the switch is refused, and false after a switch attempt,
        /// successful or not, since the caller reads res either way.
        /// </summary>
        private bool PerformActionForLegacyTargetSuccessState(string brandName, string brandTitle, ref CommunicationReturnStatus res, out CommunicationReturnStatus legacyTargetSwitch)
        {
            var confirm = Application.Current?.Dispatcher?.Invoke<object>(() =>
            {
                // Replacement is offered only in a 64-bit process; a 32-bit process shows an
                // explanation and returns the bool false, which is not a MessageDialogResult and
                // so counts as a refusal below. A null result, when there is no application
                // dispatcher, also counts as a refusal.
                if (Environment.Is64BitProcess)
                {
                    var message = this._targetName + ": " + string.Format(CultureInfo.CurrentCulture, ToLocalize("TARGET_SYSTEM_IS_LEGACY_DO_YOU_WANT_TO_REPLACE___FORMAT___"), brandTitle) + "\n" + ToLocalize("ONCE_THE_SYSTEM_IS_REPLACED_THE_LEGACY_SYSTEM_SOFTWARE_WILL_NOT_BE_AVAILABLE");
                    var confirmSwitch = this.GetMessageDialogResult(message, MessageDialogImage.Question, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel);
                    return confirmSwitch;
                }

                var cannotChangeMessage = ToLocalize("THE_TARGET_SYSTEM_CANNOT_CHANGE_DUE_TO_OS_TYPE_IS_X86");
                this.GetMessageDialogResult(cannotChangeMessage, MessageDialogImage.Question, MessageDialogResult.OK, MessageDialogButtonGroup.Ok);
                return false;
            });
            if (!(confirm is MessageDialogResult messageDialog && (messageDialog == MessageDialogResult.Yes || messageDialog == MessageDialogResult.OK)))
            {
                this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
                // Setting Canceled before calling UpdateDownloadCanceledStatus does not stop that
                // method, because it skips only Failed and Completed; this guard keeps the cancel
                // handling from running again for a run already canceled.
                if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadCanceled;
                    this.ProgressData.AssociatedBuildProgress = string.Empty;
                    this.UpdateDownloadCanceledStatus();
                }

                this._connectionSuccessful = false;
                this._switchingLegacySystem = false;
                legacyTargetSwitch = CommunicationReturnStatus.LEGACY_TARGET_SWITCH_CANCELLED;
                return true;
            }

            this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            // Cancel is hidden while the system is being replaced.
            this.OnNotifyCancelAllowedChanged(false);
            var targetBuildPath = this.TargetBuildPath;
            res = this.DomainTransferService.SwitchLegacyTarget(targetBuildPath, brandName, this._targetName);
            // A failed switch shows a red bar at 100 with DOWNLOAD_FAILED, brings cancel back and
            // raises the indicator and canceled events, without changing the status field here.
            if (res != CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                this.ProgressData.AssociatedCurrentProgress = ProgressValue;
                this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOAD_FAILED");
                this._progressService.UpdateProgressBrush("Red");
                this.OnNotifyUpdateProgress((int)this.ProgressData.AssociatedCurrentProgress, this.ProgressData.AssociatedInfo);
                this.OnNotifyCancelAllowedChanged(true);
                this.ProgressStatusIndicatorChanged?.Invoke(this, EventArgs.Empty);
                this.ProgressCanceled?.Invoke(this, EventArgs.Empty);
            }

            legacyTargetSwitch = CommunicationReturnStatus.NORMAL_COMPLETION;
            return false;
        }

        /// <summary>
        /// Only TARGET_TYPE_IS_DIFFERENT returns true and passes its status out; every other status
        /// gives false with NORMAL_COMPLETION.
        /// </summary>
        private static bool PerformActionForLegacyTargetSwitch(CommunicationReturnStatus res, out CommunicationReturnStatus communicationReturnStatus)
        {
            var result = false;
            if (res == CommunicationReturnStatus.TARGET_TYPE_IS_DIFFERENT)
            {
                communicationReturnStatus = res;
                result = true;
            }
            else
            {
                communicationReturnStatus = CommunicationReturnStatus.NORMAL_COMPLETION;
            }

            return result;
        }

        /// <summary>
        /// Shows a modal dialog on the UI thread with the download manager title and returns the
        /// choice, or the default MessageDialogResult when there is no application. The progress
        /// bar is started again after every dialog, and a Yes or OK answer turns on the main window
        /// blur.
        /// </summary>
        private MessageDialogResult GetMessageDialogResult(string message, MessageDialogImage image, MessageDialogResult defaultButton = default, MessageDialogButtonGroup dialogButtons = MessageDialogButtonGroup.Ok)
        {
            var dialogInfo = new MessageDialogInfo
            {
                Message = message,
                Title = ToLocalize("DOWNLOAD_MANAGER"),
                DefaultButton = defaultButton,
                Image = image,
                DialogButtons = dialogButtons,
            };
            var confirm = Application.Current?.Dispatcher?.Invoke(() => this._dialogService.ShowMessageDialog(dialogInfo));
            this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            if (confirm is MessageDialogResult.Yes or MessageDialogResult.OK &&
                Application.Current is not null)
            {
                Application.Current.MainWindow.SetEnableBlur(true);
            }

            return confirm.GetValueOrDefault();
        }

        /// <summary>
        /// Pattern shared by the Notify methods: do nothing once canceled, otherwise mark the
        /// download Failed and show the reason with the bar at 100.
        /// </summary>
        private void NotifyInvalidHwRev()
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
            {
                return;
            }

            this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
            if (this.ProgressData != null)
            {
                this.ProgressData.AssociatedInfo = this.ProgressData.AssociatedInfo = ToLocalize("TARGET_IS_OLD_REVISION_TARGET");
            }

            this._progressService.UpdateProgressMessage(this.ProgressData?.AssociatedInfo);
            if (this.ProgressData != null)
            {
                this._progressService.UpdateProgress(ProgressValue, this.ProgressData.AssociatedInfo);
            }
        }

        private void NotifyInvalidMemorySize(string brandName)
        {
            // Local helper: the reason text, a new line, then the support hint with the brand
            // application name put into its placeholder.
            void SetAssociatedInfo(string self, string suffix) =>
                this.ProgressData.AssociatedInfo = ToLocalize(self) + Environment.NewLine +
                                                   string.Format(
                                                       CultureInfo.InvariantCulture,
                                                       ToLocalize("CONFIRM_THE_PRODUCT_VERSION_IS_SUPPORTED_BY_"),
                                                       suffix);

            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
            {
                return;
            }

            this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
            if (this.ProgressData != null)
            {
                // PRO-FACE in any casing selects the display-unit wording and the Peltetro name;
                // any other brand selects the target-machine wording and the Zallanex name.
                if (string.Equals(brandName.ToUpper(CultureInfo.InvariantCulture), "PRO-FACE"))
                {
                    SetAssociatedInfo("FAILED_TO_RECOGNIZE_THE_DISPLAY_UNIT", ProjectConfiguration.PeltetroApplicationBrandName);
                }
                else
                {
                    SetAssociatedInfo("FAILED_TO_RECOGNIZE_THE_TARGET_MACHINE", ProjectConfiguration.ZallanexApplicationBrandName);
                }
            }

            this._progressService.UpdateProgress(ProgressValue, this.ProgressData?.AssociatedInfo);
        }

        /// <summary>
        /// Unlike the other Notify methods, this one sets the reason only in ProgressData and moves
        /// the bar to 100, without sending the message to the progress service.
        /// </summary>
        private void NotifyInvalidTargetModel(string brandName)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
            {
                return;
            }

            this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
            if (this.ProgressData != null)
            {
                this.ProgressData.AssociatedInfo = string.Equals(brandName.ToUpper(CultureInfo.InvariantCulture), "PRO-FACE")
                                                         ? ToLocalize("TARGET_TYPE_IS_DIFFERENT__SELECT_THE_CORRECT_TARGET_TYPE_AND_TRY_AGAIN")
                                                         : ToLocalize("PANEL_TYPE_IS_DIFFERENT__SELECT_THE_CORRECT_PANEL_TYPE_AND_TRY_AGAIN");
            }

            this._progressService.UpdateProgressValue(ProgressValue);
        }

        /// <summary>
        /// Reacts to this controller's own CancelAllowedChanged: a visible cancel button sets the
        /// bar to 100 and enables close, while Collapsed or Hidden sets 0 and disables close.
        /// </summary>
        private void OnDownloadBusinessControllerCancelAllowedChanged(object sender, EventArgs e)
        {
            this._progressService.UpdateProgressType(isIndeterminate: false);
            this._progressService.UpdateProgressValue(this.ProgressData.CancelButtonVisibility == Visibility.Visible ? 100 : 0);
            this._progressService.EnableCloseButton(this.ProgressData.CancelButtonVisibility == Visibility.Visible);
        }

        /// <summary>
        /// Queues the visibility change with BeginInvoke, so it takes effect later on the UI
        /// thread; nothing happens when ProgressData is null at call time.
        /// </summary>
        private void OnNotifyCancelAllowedChanged(bool isAllowed)
        {
            if (this.ProgressData == null)
            {
                return;
            }

            Application.Current?.Dispatcher?.BeginInvoke(() =>
                {
                    var cancelButtonVisibility = isAllowed ? Visibility.Visible : Visibility.Collapsed;
                    this.ProgressData.CancelButtonVisibility = cancelButtonVisibility;
                    this.CancelAllowedChanged?.Invoke(this, EventArgs.Empty);
                });
        }

        /// <summary>
        /// Resets per-run state, picks the connection address by transfer type, connects on the UI
        /// thread and hands the result to PerformActionBasedOnConnection. Any exception from
        /// connecting or from the later steps, including the ArgumentOutOfRangeException for an
        /// unexpected preparation status, is reported as a failed transfer.
        /// </summary>
        private async Task ConnectHmiToTarget()
        {
            this._securityVersionCheckResult = SecurityVersions.INVALID_PASSWORD;
            this._needSystemUpdate = false;
            this.IsProjectIdDifferent = false;
            this.IsDownloadEthernetSettings = false;
            this._downloadProgressStatus = DownloadProgressStatus.Default;
            this._switchingLegacySystem = false;

            // BrandName comes from the application settings and must be present, since the brand
            // helpers upper-case it.
            var brandName = this.GetConfigValue("BrandName");

            // Loopback stays the address for transfer types other than Ethernet.
            var targetIpAddress = IPAddress.Loopback;

            this._authenticationSuccess = false;
            string brandTitle = GetBrandTitle(brandName);
            switch (this.TargetTransferType)
            {
                case TransferTypes.Ethernet:
                    targetIpAddress = DownloadManagementHelper.PrepareAndGetValidIP(this.TargetIpAddress);
                    break;
                case TransferTypes.USB:
                    // USB transfers need an existing destination folder; otherwise the run fails
                    // with a localized message and no connection is made.
                    if (string.IsNullOrEmpty(this.TargetTransferPath) || !Directory.Exists(this.TargetTransferPath))
                    {
                        this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                        this.UpdateDownloadFailureProgress("TRANSFER_LOCATION_IS_INVALID", true);
                        return;
                    }
                    break;
            }

            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
            {
                return;
            }

            try
            {
                // InvokeAsync gives a DispatcherOperation whose result is the connect task, hence
                // the two awaits: the first waits for the UI thread to start the call, the second
                // for the connection result.
                var commInfo =
                    await
                        (await
                             Application.Current.Dispatcher.InvokeAsync(() => this.ConnectHmiTarget(targetIpAddress, this.TargetName, brandName)))
                            .ConfigureAwait(true);
                // These three statuses mean the target already has an equal or newer runtime,
                // which is recorded in IsProjectIdDifferent.
                if (commInfo.Status is CommunicationReturnStatus.TARGET_AND_BUILD_ARE_IN_THE_SAME_RUNTIME_VERSION or CommunicationReturnStatus.RUNTIME_VERSION_TARGET_PANEL_HIGHER or CommunicationReturnStatus.RUNTIME_VERSION_TARGET_HIGHER)
                {
                    this.IsProjectIdDifferent = true;
                }

                if (commInfo.Status == CommunicationReturnStatus.CONNECTED_TO_BROKEN_TARGET_SWITCHING_TO_LEGACY)
                {
                    this.IsLegacyOrBrokenMode = true;
                }

                // True means the run was fully handled; returning here skips the reset of
                // _switchingLegacySystem below.
                if (await this.PerformActionBasedOnConnection(commInfo, brandName, brandTitle).ConfigureAwait(true))
                {
                    return;
                }
            }
            catch (Exception)
            {
                this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                this.UpdateDownloadErrorStatus(ToLocalize("MSG_MSG_FAILED_TRANSFER_SIMULATE"));
            }

            this._switchingLegacySystem = false;
        }

        /// <summary>
        /// Dispatches on the connect status. Failure statuses show their message unless canceled
        /// and stop; higher runtime versions and broken legacy targets become NORMAL_COMPLETION
        /// with a system update pending; BRAND_PROTOCOL_ERROR tries the legacy switch. Anything not
        /// marked handled continues to PerformActionBasedOnCommunicationStatus, whose result is
        /// returned.
        /// </summary>
        private async Task<bool> PerformActionBasedOnConnection(CommunicationInformation commInfo, string brandName, string brandTitle)
        {
            var versionId = string.Empty;
            // messageId stays empty on every path, and versionId is filled only for higher runtime
            // versions; both feed the system update question.
            var messageId = string.Empty;
            var updateSystem = false;
            var isHandled = false;
            switch (commInfo.Status)
            {
                case CommunicationReturnStatus.INVALID_RUNTIME_VERSION:
                    if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                    {
                        var message = string.Format(CultureInfo.CurrentCulture, ToLocalize("THE_PROJECT_SIZE_EXCEEDS_THE_MAXIMUM_SIZE_ALLOWED"), brandName);
                        this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                        this.UpdateDownloadFailureProgress(message);
                    }

                    isHandled = true;
                    break;

                case CommunicationReturnStatus.RUNTIME_VERSION_TARGET_HIGHER:
                case CommunicationReturnStatus.RUNTIME_VERSION_TARGET_PANEL_HIGHER:
                    this.GetCommunicationStatusOfRtVersionHigher(ref commInfo, out versionId);
                    break;
                case CommunicationReturnStatus.CONNECTED_TO_BROKEN_TARGET_SWITCHING_TO_LEGACY:
                    if (this.GetCommunicationStatusRtVersionLegacy(ref commInfo, brandName, brandTitle, ref updateSystem))
                    {
                        isHandled = true;
                    }

                    break;
                case CommunicationReturnStatus.INCOMPATIBLE_TARGET:
                    if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                    {
                        var message = string.Format(CultureInfo.InvariantCulture, ToLocalize("TARGET_IS_NOT_A_VALID___FORMAT___HMI_DEVICE"), brandName);
                        this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                        this.UpdateDownloadFailureProgress(message);
                    }

                    isHandled = true;
                    break;
                // Unlike the other failure cases, a canceled run returns true directly here; the
                // message key depends on whether the brand title is Peltetro.
                case CommunicationReturnStatus.EWF_ENABLED:
                    if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
                    {
                        return true;
                    }

                    var errorMessage = ProjectConfiguration.PeltetroApplicationBrandName == brandTitle ? "EWF_IS_ENABLED_ON_TARGET__DOWNLOAD" : "EWF_IS_ENABLED_ON_PANEL__DOWNLOAD";
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                    this.UpdateDownloadFailureProgress(errorMessage, true);
                    isHandled = true;
                    break;
                case CommunicationReturnStatus.TARGET_TYPE_IS_DIFFERENT:
                    this.NotifyInvalidTargetModel(brandName);
                    isHandled = true;
                    break;

                // The tuple gives whether to stop, the new status and whether the system must be
                // updated; e.g. a legacy switch that ends in RUNTIME_VERSION_TARGET_HIGHER
                // continues with NORMAL_COMPLETION and updateSystem true.
                case CommunicationReturnStatus.BRAND_PROTOCOL_ERROR:
                {
                    var output = await this.GetCommunicationStatusForConnectionFailed(brandName, commInfo, updateSystem).ConfigureAwait(true);
                    (bool shouldReturn, CommunicationInformation info, bool shouldUpdateSystem) = output;
                    updateSystem = shouldUpdateSystem;
                    commInfo.Status = info.Status;
                    isHandled = shouldReturn;
                    break;
                }

                case CommunicationReturnStatus.INCOMPATIBLE_RUNTIME_VERSION_UPDATE_WITH_INSTALLER:
                    if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                    {
                        this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                        this.UpdateDownloadFailureProgress("INCOMPATIBLE_RUNTIME_VERSION_UPDATE_WITH_INSTALLER", true);
                    }

                    isHandled = true;
                    break;
            }

            var shouldContinue = !isHandled;
            if (shouldContinue)
            {
                shouldContinue = await this.PerformActionBasedOnCommunicationStatus(commInfo, messageId, versionId, new List<ActionResponse>(), brandTitle, updateSystem).ConfigureAwait(true);
            }

            return shouldContinue;
        }

        /// <summary>
        /// Only NORMAL_COMPLETION and TARGET_AND_BUILD_ARE_IN_THE_SAME_RUNTIME_VERSION go on, and
        /// the steps run in this order: check protection, ask about a system update, then prepare
        /// and send. Any other status marks the run Failed unless canceled and returns false, after
        /// which Start shows the failure.
        /// </summary>
        private async Task<bool> PerformActionBasedOnCommunicationStatus(CommunicationInformation res, string messageId, string versionId, List<ActionResponse> response, string brandTitle, bool updateSystem)
        {
            if (res.Status == CommunicationReturnStatus.NORMAL_COMPLETION || res.Status == CommunicationReturnStatus.TARGET_AND_BUILD_ARE_IN_THE_SAME_RUNTIME_VERSION)
            {
                this._connectionSuccessful = true;
                if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
                {
                    return true;
                }

                // May overwrite res.Status with the project protection result and may ask for
                // credentials before the next checks read _authenticationSuccess.
                this.PerformActionForFalseAuthentication(ref res);
                if (this.PerformActionOnSystemUpdateAndAuthenticationSuccessState(ref res, messageId, versionId, ref updateSystem))
                {
                    return true;
                }

                if (await this.PerformActionOnAuthenticationStatus(res, updateSystem, response, brandTitle).ConfigureAwait(true))
                {
                    return true;
                }
            }
            else
            {
                if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                }
            }

            return false;
        }

        /// <summary>
        /// With authentication, prepares the update, filters the preparation results, lets each one
        /// ask for decisions, then sends the build; without it, the run fails.
        /// </summary>
        private async Task<bool> PerformActionOnAuthenticationStatus(CommunicationInformation res, bool updateSystem, List<ActionResponse> response, string brandTitle)
        {
            if (this._authenticationSuccess)
            {
                var isAgilisPopUpDisplay = false;
                var resPrep = await this.PrepareHmiUpdate(this.TargetName, updateSystem).ConfigureAwait(true);
                var isAurora = this.IsAuroraTarget();

                // Example: IsProjectIdDifferent true on a non-Aurora target with no Ethernet
                // settings to download clears all preparation results, so no runtime-data
                // questions are asked.
                if (this.IsProjectIdDifferent && !(this.IsDownloadEthernetSettings || isAurora))
                {
                    resPrep.Clear();
                }

                // USB and legacy or broken-mode transfers always skip the preparation questions.
                if (this.TargetTransferType == TransferTypes.USB || this.IsLegacyOrBrokenMode)
                {
                    resPrep.Clear();
                }

                var isCancelled = false;
                // Any stops at the first result that asks to stop; a status outside the handled
                // set throws, and the catch in ConnectHmiToTarget turns that into a failed
                // transfer.
                if (resPrep.Any(info => this.PerformActionBasedOnCommunicationReturnStatus(res, response, brandTitle, info, resPrep, ref isAgilisPopUpDisplay, ref isCancelled)))
                {
                    return true;
                }
            }
            else
            {
                // Authentication failed: shows the generic failure and ends, unless the run was
                // already canceled, in which case it falls through and returns false.
                if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                    this.UpdateDownloadFailureProgress();
                    this._switchingLegacySystem = false;
                    return true;
                }
            }

            if (this._authenticationSuccess)
            {
                if (await this.PerformActionOnSuccessAuthentication(res, response).ConfigureAwait(true))
                {
                    return true;
                }
            }
            else
            {
                if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches TargetType against AURORA or AURORA22 ignoring case, using TargetType as set by
        /// PrepareHmiUpdate.
        /// </summary>
        private bool IsAuroraTarget()
        {
            return string.Equals(this.TargetType, Aurora, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(this.TargetType, Aurora22, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Exports runtime data from the target before the update; if the first export result
        /// reports failure, the user decides whether to go on. Then the build is sent, and a normal
        /// result queues UpdateFinalizeTransfer with ControllerConfigurationAndProjectData content.
        /// Returns true only when the user declines after a failed export.
        /// </summary>
        private async Task<bool> PerformActionOnSuccessAuthentication(CommunicationInformation res, List<ActionResponse> response)
        {
            var logs = this.DomainTransferService.ExportRuntimeData(this.TargetName);
            // Only logs[0] is inspected.
            if (logs.Count > 0)
            {
                if (logs[0].Status == CommunicationReturnStatus.EXPORT_OPERATION_LOG_FAILED)
                {
                    var exportErrorMessages = this._targetName + ": " + ToLocalize("EXPORT_OPERATION_LOG_FAILED");
                    var confirm = this.GetMessageDialogResult(exportErrorMessages, MessageDialogImage.Question, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel);

                    // Yes or OK continues; any other answer disconnects, cancels and ends the run.
                    if (this.ConnectOrDisconnect(res, confirm))
                    {
                        return true;
                    }
                }
            }

            res.Status = await this.UpdateHmiTarget(this.TargetName, response).ConfigureAwait(true);

            if (res.Status != CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                // A non-normal send result marks the run Failed unless it has already ended as
                // Failed or Canceled.
                if (this._downloadProgressStatus != DownloadProgressStatus.DownloadFailed && this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                {
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                }
            }
            else
            {
                var args = new CommunicationEventArgs(new Dictionary<string, string>())
                {
                    TargetName = this.TargetName,
                    Type = nameof(TransferContentTypes.ControllerConfigurationAndProjectData),
                };
                // Queued on the UI thread with BeginInvoke rather than called directly.
                Application.Current?.Dispatcher?.BeginInvoke(() => { this.UpdateFinalizeTransfer(this, args); });
            }

            return false;
        }

        /// <summary>
        /// Yes or OK sets the status to NORMAL_COMPLETION and returns false so the run continues;
        /// any other answer disconnects, cancels and returns true.
        /// </summary>
        private bool ConnectOrDisconnect(CommunicationInformation res, MessageDialogResult confirm)
        {
            if (confirm == MessageDialogResult.Yes || confirm == MessageDialogResult.OK)
            {
                res.Status = CommunicationReturnStatus.NORMAL_COMPLETION;
            }
            else
            {
                this.DisconnectHmiTargetAndUpdateStatus(ref res);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Routes one preparation result: INVALID_PROJECT_ID fails the run and stops, the five data
        /// and reconnect statuses go through the Ethernet decision path, and every other status
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private bool PerformActionBasedOnCommunicationReturnStatus(CommunicationInformation res, List<ActionResponse> response, string brandTitle, CommunicationInformation info, List<CommunicationInformation> resPrep,
                                                                   ref bool isAgilisPopUpDisplay, ref bool isCancelled)
        {
            switch (info.Status)
            {
                case CommunicationReturnStatus.INVALID_PROJECT_ID:

                    if (this._downloadProgressStatus != DownloadProgressStatus.DownloadCanceled)
                    {
                        this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                        this.UpdateDownloadFailureProgress();
                    }

                    return true;
                case CommunicationReturnStatus.RECONNECT_REQUIRED:
                case CommunicationReturnStatus.KEEP_RUNTIME_DATA:
                case CommunicationReturnStatus.KEEP_ALL_DATA:
                case CommunicationReturnStatus.INVALID_SOURCE_BINARY:
                case CommunicationReturnStatus.INVALID_ADPACKAGE:
                    if (this.PerformActionForEthernetCommunicationReturnStatus(res, response, brandTitle, info, resPrep, ref isAgilisPopUpDisplay, ref isCancelled))
                    {
                        return true;
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(res));
            }

            return false;
        }

        private bool PerformActionForEthernetCommunicationReturnStatus(CommunicationInformation res, List<ActionResponse> response, string brandTitle, CommunicationInformation info, List<CommunicationInformation> resPrep,
                                                                       ref bool isAgilisPopUpDisplay, ref bool isCancelled)
        {
            // Only the first result that reaches this method asks for decisions; later ones return
            // false at once. Example: for results [KEEP_RUNTIME_DATA, KEEP_ALL_DATA], only
            // KEEP_RUNTIME_DATA fills response.
            if (isAgilisPopUpDisplay)
            {
                return false;
            }

            isAgilisPopUpDisplay = true;

            // The security version is fetched once per run on the UI thread; without an
            // application dispatcher it stays unchecked and the policy branch below is taken.
            if (this._securityVersionCheckResult == SecurityVersions.INVALID_PASSWORD)
            {
                if (Application.Current is not null && Application.Current.Dispatcher is not null)
                {
                    this._securityVersionCheckResult = Application.Current.Dispatcher.Invoke(() => this.DomainTransferService.CheckSecurityVersion(this.TargetName));
                }
            }

            // With access management and runtime user version 3, each file in info.Informations is
            // set to apply to current without asking.
            if (this._securityVersionCheckResult == SecurityVersions.AGILIS_ACCESS_MANAGEMENT_AND_RUNTIME_USER_VERSION_3)
            {
                response.AddRange(info.Informations.Select(targetFile => new ActionResponse { Key = targetFile, Value = RuntimeDataManagement.SET_TO_APPLY_TO_CURRENT.ToString() }));
            }
            else
            {
                this.PerformActionForKeepManagementNotSupportCase(response, brandTitle, info, resPrep, out isCancelled);
            }

            if (this.PerformActionForCancelledEthernetCommunicationStatus(res, isCancelled))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when cancelled, after disconnecting the target and marking the run
        /// canceled.
        /// </summary>
        private bool PerformActionForCancelledEthernetCommunicationStatus(CommunicationInformation res, bool isCancelled)
        {
            if (!isCancelled)
            {
                return false;
            }

            this.DisconnectHmiTargetAndUpdateStatus(ref res);
            return true;
        }

        /// <summary>
        /// Disconnects the target, writing the disconnect status into res and clearing the
        /// connection flag on success, then, unless already canceled, restarts the bar and runs the
        /// cancel handling. Because Canceled is set first, UpdateDownloadCanceledStatus still takes
        /// its cancel branch, which calls CancelUpdateHmiTarget or CancelSwitchLegacyTarget.
        /// </summary>
        private void DisconnectHmiTargetAndUpdateStatus(ref CommunicationInformation res)
        {
            res.Status = this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
            if (res.Status == CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                this._connectionSuccessful = false;
            }

            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled)
            {
                return;
            }

            this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            this._downloadProgressStatus = DownloadProgressStatus.DownloadCanceled;
            this.ProgressData.AssociatedBuildProgress = string.Empty;
            this.UpdateDownloadCanceledStatus();
        }

        /// <summary>
        /// With RUNTIME_USER_MANAGEMENT or AGILIS_ACCESS_MANAGEMENT security, the user is told that
        /// user management will be overwritten and must confirm. With any other security version
        /// the choice goes to RuntimeDataDecisionRequired handlers; when none is attached, or for
        /// USB, nothing is added and the run is not cancelled.
        /// </summary>
        private void PerformActionForKeepManagementNotSupportCase(List<ActionResponse> response, string brandTitle, CommunicationInformation info, List<CommunicationInformation> resPrep, out bool isCancelled)
        {
            DataEventArgs args = new DataEventArgs();
            isCancelled = false;
            if (this._securityVersionCheckResult == SecurityVersions.RUNTIME_USER_MANAGEMENT || this._securityVersionCheckResult == SecurityVersions.AGILIS_ACCESS_MANAGEMENT)
            {
                var informMessage = ToLocalize("DUE_TO_SECURITY_POLICY_CHANGE_USER_MANAGEMENT_OVERWRITTEN_TARGET_MACHINE");
                // The display-unit wording is used for the Peltetro brand, the target-machine
                // wording otherwise.
                if (brandTitle == ProjectConfiguration.PeltetroApplicationBrandName)
                {
                    informMessage = ToLocalize("DUE_TO_SECURITY_POLICY_CHANGE_USER_MANAGEMENT_OVERWRITTEN_DISPLAY_UNIT");
                }

                this.ShowMessageDialogForKeepManagementCase(response, info, out isCancelled, informMessage);
                this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            }
            else
            {
                var user = brandTitle == ProjectConfiguration.PeltetroApplicationBrandName ?
                               ToLocalize("USER_MANAGEMENT_DATA_HAS_CHANGED_DISPLAY_UNIT") : ToLocalize("USER_MANAGEMENT_DATA_HAS_CHANGED_TARGET_MACHINE");

                if (this.RuntimeDataDecisionRequired != null && this.TargetTransferType != TransferTypes.USB)
                {
                    args.OldValue = string.Empty;
                    args.NewValue = user;
                    // Handlers receive the whole preparation list in EventDataObject and the
                    // message in NewValue.
                    args.EventDataObject = resPrep;
                    this.AddActionResponse(response, out isCancelled, args);
                }
            }
        }

        /// <summary>
        /// Raises RuntimeDataDecisionRequired synchronously on the UI thread; the handler answers
        /// by filling args.DataCollection, and each entry becomes an ActionResponse. A null
        /// collection, which also results when there is no application dispatcher, means cancel.
        /// </summary>
        private void AddActionResponse(List<ActionResponse> response, out bool isCancelled, DataEventArgs args)
        {
            isCancelled = false;
            Application.Current?.Dispatcher?.Invoke(() =>
                {
                    this.RuntimeDataDecisionRequired?.Invoke(this, args);
                    this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
                });

            if (args.DataCollection == null)
            {
                isCancelled = true;
                return;
            }

            foreach (var data in args.DataCollection)
            {
                response.Add(new ActionResponse { Key = data.Key, Value = data.Value });
            }
        }

        /// <summary>
        /// Shows the overwrite notice prefixed with the target name. Yes or OK sets every file in
        /// info.Informations to apply to current; No, Cancel or a missing application cancels.
        /// </summary>
        private void ShowMessageDialogForKeepManagementCase(List<ActionResponse> response, CommunicationInformation info, out bool isCancelled, string umMessage)
        {
            var message = this._targetName + ": " + umMessage;
            var confirm = this.GetMessageDialogResult(message, MessageDialogImage.Question, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel);
            isCancelled = false;
            if (confirm == MessageDialogResult.Yes || confirm == MessageDialogResult.OK)
            {
                response.AddRange(info.Informations.Select(targetFile => new ActionResponse { Key = targetFile, Value = RuntimeDataManagement.SET_TO_APPLY_TO_CURRENT.ToString() }));

                return;
            }

            isCancelled = true;
        }

        /// <summary>
        /// Runs only when a higher runtime version was found and authentication succeeded. The
        /// question is the target name, the localized messageId and the version lines. Only Yes
        /// continues, with updateSystem set and NORMAL_COMPLETION; any other answer, including OK,
        /// disconnects, cancels and returns true.
        /// </summary>
        private bool PerformActionOnSystemUpdateAndAuthenticationSuccessState(ref CommunicationInformation res, string messageId, string versionId, ref bool updateSystem)
        {
            if (!this._needSystemUpdate || !this._authenticationSuccess)
            {
                return false;
            }

            var confirmMessage = this._targetName + ": " + ToLocalize(messageId) + versionId;
            var confirmResult = this.GetMessageDialogResult(confirmMessage, MessageDialogImage.Certificate, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel);
            if (confirmResult == MessageDialogResult.Yes)
            {
                updateSystem = true;
                res.Status = CommunicationReturnStatus.NORMAL_COMPLETION;
                this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
            }
            else
            {
                updateSystem = false;
                this.DisconnectHmiTargetAndUpdateStatus(ref res);
                return true;
            }

            return false;
        }

        /// <summary>
        /// USB transfers and runs already authenticated count as authenticated. Otherwise
        /// CheckProjectProtection decides: NORMAL_COMPLETION authenticates, PROJECT_PROTECTION asks
        /// for credentials, and anything else leaves the run unauthenticated; res.Status keeps the
        /// protection result.
        /// </summary>
        private void PerformActionForFalseAuthentication(ref CommunicationInformation res)
        {
            if (this.TargetTransferType != TransferTypes.USB && !this._authenticationSuccess)
            {
                res.Status = this.DomainTransferService.CheckProjectProtection(this.TargetName);
                switch (res.Status)
                {
                    case CommunicationReturnStatus.NORMAL_COMPLETION:
                        this._authenticationSuccess = true;
                        break;
                    case CommunicationReturnStatus.PROJECT_PROTECTION:
                        this.PerformActionForRequireAuthenticationCase();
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
        }

        /// <summary>
        /// Raises AuthenticationRequired synchronously on the UI thread with the current security
        /// check result, so a handler that calls UnprotectTarget sets _authenticationSuccess before
        /// PerformActionBasedOnCommunicationStatus goes on. The progress bar is restarted after the
        /// handler returns.
        /// </summary>
        private void PerformActionForRequireAuthenticationCase()
        {
            if (this.AuthenticationRequired == null)
            {
                return;
            }

            Application.Current?.Dispatcher?.Invoke(() =>
                {
                    // Ask for credential
                    this.AuthenticationRequired?.Invoke(this, new DataEventArgs { OldValue = "false", NewValue = "true", SecurityVersionCheckResult = this._securityVersionCheckResult });
                    this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));
                });
        }

        /// <summary>
        /// Handles BRAND_PROTOCOL_ERROR by trying the legacy switch and, when it succeeds,
        /// connecting again to get the target's new status. Returns the tuple (stop, info,
        /// updateSystem).
        /// </summary>
        private async Task<(bool, CommunicationInformation, bool)> GetCommunicationStatusForConnectionFailed(string brandName, CommunicationInformation commInfo, bool updateSystem)
        {
            commInfo.Status = await this.LegacyTargetSwitch(brandName).ConfigureAwait(true);
            this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));

            if (commInfo.Status == CommunicationReturnStatus.TARGET_TYPE_IS_DIFFERENT)
            {
                this.NotifyInvalidTargetModel(brandName);
                return (true, commInfo, updateSystem);
            }

            if (commInfo.Status == CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                var targetBuildPath = this.TargetBuildPath;
                // After a successful switch the target is connected again with
                // PollConnectHmiTarget, and its status replaces the switch result.
                commInfo = this.DomainTransferService.PollConnectHmiTarget(DownloadManagementHelper.PrepareAndGetValidIP(this.TargetIpAddress), this.TargetName, targetBuildPath, brandName);
            }

            switch (commInfo.Status)
            {
                case CommunicationReturnStatus.RUNTIME_VERSION_TARGET_HIGHER:
                case CommunicationReturnStatus.RUNTIME_VERSION_TARGET_PANEL_HIGHER:
                // A higher runtime or broken legacy status after the switch continues as a normal
                // connection that needs a system update.
                case CommunicationReturnStatus.CONNECTED_TO_BROKEN_TARGET_SWITCHING_TO_LEGACY:
                    commInfo.Status = CommunicationReturnStatus.NORMAL_COMPLETION;
                    updateSystem = true;
                    return (false, commInfo, updateSystem);
                case CommunicationReturnStatus.BRAND_PROTOCOL_ERROR:
                {
                    // For Ethernet the message key is read from the COMMUNICATIONERRORMESSAGE
                    // setting, otherwise a fixed key is used; both are localized.
                    var errorMessage = this.TargetTransferType == TransferTypes.Ethernet
                                           ? this.GetConfigValue("COMMUNICATIONERRORMESSAGE")
                                           : "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920";
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                    this.UpdateDownloadFailureProgress(errorMessage, true);
                    return (true, commInfo, updateSystem);
                }

                case CommunicationReturnStatus.TARGET_TYPE_IS_DIFFERENT:
                    this.NotifyInvalidTargetModel(brandName);
                    return (true, commInfo, updateSystem);

                case CommunicationReturnStatus.TARGET_MEMORY_SIZE_IS_DIFFERENT:
                    this.NotifyInvalidMemorySize(brandName);
                    return (true, commInfo, updateSystem);

                case CommunicationReturnStatus.TARGET_IS_OLD_REVISION_TARGET:
                    this.NotifyInvalidHwRev();
                    return (true, commInfo, updateSystem);
                // Other statuses continue; e.g. LEGACY_TARGET_SWITCH_CANCELLED reaches
                // PerformActionBasedOnCommunicationStatus as a non-normal status, which returns
                // false without changing a canceled run.
                default:
                    return (false, commInfo, updateSystem);
            }
        }

        /// <summary>
        /// Handles a broken target that must switch to legacy: checks project protection, requires
        /// authentication, then asks to replace the system. Returns true after disconnecting when
        /// not authenticated or when the answer is not Yes or OK; returns false with
        /// NORMAL_COMPLETION and updateSystem set to continue.
        /// </summary>
        private bool GetCommunicationStatusRtVersionLegacy(ref CommunicationInformation res, string brandName, string brandTitle, ref bool updateSystem)
        {
            res.Status = this.DomainTransferService.CheckProjectProtection(this.TargetName);
            switch (res.Status)
            {
                case CommunicationReturnStatus.NORMAL_COMPLETION:
                    this._authenticationSuccess = true;
                    break;
                // Unlike the other credential requests, this one is raised directly on the current
                // thread, not through the dispatcher.
                case CommunicationReturnStatus.PROJECT_PROTECTION:
                    // Ask for credential
                    this.AuthenticationRequired?.Invoke(this, new DataEventArgs { OldValue = "true", NewValue = PrimitiveValueConverter.ConvertToString(!string.Equals(brandName.ToUpper(CultureInfo.InvariantCulture), "PRO-FACE")) });
                    break;
                default:
                    this._authenticationSuccess = false;
                    break;
            }

            // _authenticationSuccess was cleared at the start of ConnectHmiToTarget, so after
            // PROJECT_PROTECTION it is true here only if a handler authenticated during the event.
            if (this._authenticationSuccess)
            {
                updateSystem = true;
                res.Status = CommunicationReturnStatus.NORMAL_COMPLETION;
            }
            else
            {
                this.DisconnectHmiTargetAndUpdateStatus(ref res);
                return true;
            }

            var confirmMessage = this._targetName + ": " + string.Format(CultureInfo.CurrentCulture, ToLocalize("TARGET_SYSTEM_IS_LEGACY_DO_YOU_WANT_TO_REPLACE___FORMAT___"), brandTitle) + "\n" + ToLocalize("ONCE_THE_SYSTEM_IS_REPLACED_THE_LEGACY_SYSTEM_SOFTWARE_WILL_NOT_BE_AVAILABLE");
            var confirmResult = this.GetMessageDialogResult(confirmMessage, MessageDialogImage.Question, MessageDialogResult.Yes, MessageDialogButtonGroup.YesNoCancel);
            if (confirmResult == MessageDialogResult.Yes || confirmResult == MessageDialogResult.OK)
            {
                this.ShowProgressBar(ToLocalize("DOWNLOAD_MANAGER"), ToLocalize("DOWNLOADING___"));

                return false;
            }

            this.DisconnectHmiTargetAndUpdateStatus(ref res);
            return true;
        }

        /// <summary>
        /// Records that a system update is needed and builds the version lines, naming the other
        /// side TARGET or PANEL; the status becomes NORMAL_COMPLETION so the run continues to the
        /// update question.
        /// </summary>
        private void GetCommunicationStatusOfRtVersionHigher(ref CommunicationInformation res, out string versionId)
        {
            this._needSystemUpdate = true;
            string targetWord; // exclude in resource file since "PANEL" could be localized to "DISPLAY UNIT" to brand zallanex.
            if (res.Status == CommunicationReturnStatus.RUNTIME_VERSION_TARGET_HIGHER)
            {
                targetWord = "TARGET";
            }
            else
            {
                targetWord = "PANEL";
                // For the panel case the security version is fetched here, so
                // PerformActionForEthernetCommunicationReturnStatus does not query it again unless
                // the result is INVALID_PASSWORD.
                this._securityVersionCheckResult = this.DomainTransferService.CheckSecurityVersion(this.TargetName); // To get the panel and Build projectversion
            }

            versionId = this.GetVersionId(res, targetWord);
            res.Status = CommunicationReturnStatus.NORMAL_COMPLETION;
        }

        #region on progress

        /// <summary>
        /// Called after ConnectHmiToTarget in Start; passes the current reason text to
        /// UpdateDownloadErrorStatus.
        /// </summary>
        private void ProgressBackGroundWorker_ProgressChanged()
        {
            this.UpdateDownloadErrorStatus(this.ProgressData.AssociatedInfo);
        }

        /// <summary>
        /// Example: TargetName "HMI1" with USB and TargetTransferPath P gives "HMI1 : P"; Ethernet
        /// without an address uses the IP_ADDRESS_IS_NOT_DEFINED text, and other transfer types
        /// leave the caption unchanged.
        /// </summary>
        private void SetDefaultProgressDataParameter()
        {
            switch (this.TargetTransferType)
            {
                case TransferTypes.Ethernet:
                    this.ProgressData.AssociatedPropertyName = this.TargetName + " : " + (!string.IsNullOrEmpty(this.TargetIpAddress) ? this.TargetIpAddress : ToLocalize("IP_ADDRESS_IS_NOT_DEFINED"));
                    break;
                case TransferTypes.USB:
                    this.ProgressData.AssociatedPropertyName = this.TargetName + " : " + this.TargetTransferPath;
                    break;
            }
        }

        /// <summary>
        /// Filters on status here and again in UpdateDeployBegunStatus, since the status can change
        /// before the queued call runs.
        /// </summary>
        private void UpdateBeginDeploy(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.DownloadFailed
                && this._downloadProgressStatus != DownloadProgressStatus.DownloadCompleted
                && this.ProgressData != null)
            {
                Application.Current?.Dispatcher?.InvokeAsync(() => { this.UpdateDeployBegunStatus(e as CommunicationEventArgs); });
            }
        }

        private void UpdateDeployBegunStatus(CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadFailed
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCompleted
                || this.ProgressData == null)
            {
                return;
            }

            // An application data deploy starts at 98 on the bar and any other content at 59, the
            // ends of the two progress ranges.
            this.ProgressData.AssociatedCurrentProgress = string.Equals(eventArgs.Type, nameof(TransferContentTypes.ApplicationData), StringComparison.OrdinalIgnoreCase) ? 98 : 59;

            // Controller configuration and project data only hides cancel besides setting the
            // value; other content also shows the deploy-started message and raises the three
            // progress events.
            if (!string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData), StringComparison.OrdinalIgnoreCase))
            {
                this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOAD_DEPLOY_STARTED_MESSAGE");
                this._progressService.UpdateProgress(Convert.ToInt32(this.ProgressData.AssociatedCurrentProgress), this.ProgressData.AssociatedInfo);
                this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                this.ProgressStatusMessageChanged?.Invoke(this, EventArgs.Empty);
                this.ProgressStatusIndicatorChanged?.Invoke(this, EventArgs.Empty);
            }

            if (string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData), StringComparison.OrdinalIgnoreCase))
            {
                this.OnNotifyCancelAllowedChanged(false);
            }
        }

        /// <summary>
        /// Maps this target's deploy progress onto the bar. Only values above 0 and at most 100 are
        /// used; others are ignored here, unlike UpdateTransferProgress, which treats out-of-range
        /// values as a lost connection. Example: 100% of non-application content gives 20 + 39 =
        /// 59.
        /// </summary>
        private void UpdateDeployTransferProgress(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadFailed
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCompleted)
            {
                return;
            }

            if (e is not CommunicationEventArgs eventArgs)
            {
                return;
            }

            if (eventArgs.TargetName != this.TargetName)
            {
                return;
            }

            if (!(eventArgs.TransferProgress > 0 && eventArgs.TransferProgress <= ProgressValue))
            {
                return;
            }

            double deployProgressValue;
            if (string.Equals(eventArgs.Type, nameof(TransferContentTypes.ApplicationData), StringComparison.OrdinalIgnoreCase)
                || string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData), StringComparison.OrdinalIgnoreCase))
            {
                deployProgressValue = 59 + Math.Floor((eventArgs.TransferProgress * PercentageOfWholeTransferReservedToDownloadSystem) / ProgressValue);
            }
            else
            {
                deployProgressValue = PercentageOfWholeTransferReservedToSwitch + Math.Floor((eventArgs.TransferProgress * PercentageOfWholeTransferReservedToDownloadApp) / ProgressValue);
            }

            Application.Current.Dispatcher.InvokeAsync(() => { this.UpdateDownloadOrDeploySuccessStatus(deployProgressValue); });
        }

        /// <summary>
        /// Skipped once Failed or Completed; otherwise marks Canceled, tells the transfer service
        /// to cancel the update or, during a legacy switch, the switch, and shows a red
        /// DOWNLOAD_FAILED bar at 100 with cancel allowed again.
        /// </summary>
        private void UpdateDownloadCanceledStatus()
        {
            switch (this._downloadProgressStatus)
            {
                case DownloadProgressStatus.DownloadFailed:
                case DownloadProgressStatus.DownloadCompleted:
                    break;
                default:
                    this._downloadProgressStatus = DownloadProgressStatus.DownloadCanceled;
                    if (!this._switchingLegacySystem)
                    {
                        this.DomainTransferService.CancelUpdateHmiTarget(this.TargetName);
                    }
                    else
                    {
                        this.DomainTransferService.CancelSwitchLegacyTarget(this.GetConfigValue("BrandName"), this.TargetName);
                    }

                    this.ProgressData.AssociatedCurrentProgress = ProgressValue;
                    this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOAD_FAILED");
                    this._progressService.UpdateProgressBrush("Red");
                    this.OnNotifyUpdateProgress((int)this.ProgressData.AssociatedCurrentProgress, this.ProgressData.AssociatedInfo);
                    this.OnNotifyCancelAllowedChanged(true);
                    this.ProgressStatusIndicatorChanged?.Invoke(this, EventArgs.Empty);
                    this.ProgressCanceled?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// Marks the run Completed only for application data or controller configuration and
        /// project data; other content types leave it as it is, and Canceled or Failed runs are not
        /// overwritten.
        /// </summary>
        private void UpdateDownloadCompleteStatus(CommunicationEventArgs eventArgs)
        {
            switch (this._downloadProgressStatus)
            {
                case DownloadProgressStatus.DownloadFailed:
                case DownloadProgressStatus.DownloadCanceled:
                    break;

                default:

                    if (!string.Equals(eventArgs.Type, nameof(TransferContentTypes.ApplicationData), StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData), StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    this._downloadProgressStatus = DownloadProgressStatus.DownloadCompleted;
                    this.ProgressData.AssociatedCurrentProgress = ProgressValue;
                    this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOAD_SUCCESSFULLY");
                    this.ProgressData.AssociatedBuildProgress = ToLocalize("BUILD_SUCCESSFUL_30177");
                    this.OnNotifyUpdateProgress((int)this.ProgressData.AssociatedCurrentProgress, this.ProgressData.AssociatedInfo);
                    this.OnNotifyCancelAllowedChanged(true);

                    // USB cable transfers to targets whose name contains "+SP5B40", or "+HMIG5U"
                    // without "+HMIG5U2", also show a modal request to unplug the cable, worded by
                    // brand.
                    if (this.TargetTransferType == TransferTypes.USBCable)
                    {
                        if (this.TargetName.Contains("+SP5B40") || (this.TargetName.Contains("+HMIG5U") && !this.TargetName.Contains("+HMIG5U2")))
                        {
                            var brandName = this.GetConfigValue("BrandName");
                            var popUpMessage = !string.IsNullOrEmpty(brandName) && brandName.ToUpperInvariant() == "PRO-FACE"
                                                   ? ToLocalize("ASK_DISCONNECT_USB_CABLE_DISPLAY_UNIT")
                                                   : ToLocalize("ASK_DISCONNECT_USB_CABLE_PANEL");
                            this.GetMessageDialogResult(popUpMessage, MessageDialogImage.Error, MessageDialogResult.OK, MessageDialogButtonGroup.Ok);
                        }
                    }

                    break;
            }
        }

        private void OnNotifyUpdateProgress(int progressDataAssociatedCurrentProgress, string progressDataAssociatedInfo)
        {
            this._progressService.UpdateProgress(progressDataAssociatedCurrentProgress, progressDataAssociatedInfo);
        }

        /// <summary>
        /// Does nothing once Canceled or Completed, or without ProgressData. Otherwise it shows the
        /// failure, which is visible only if the status is Failed, then disconnects the target
        /// whatever the result and clears the connection flag.
        /// </summary>
        private void UpdateDownloadErrorStatus(string errorMessage)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCompleted
                || this.ProgressData == null)
            {
                return;
            }

            this.UpdateDownloadFailureProgress(errorMessage);
            this.DomainTransferService.DisconnectHmiTarget(this.TargetName);
            this._connectionSuccessful = false;
        }

        /// <summary>
        /// Does nothing unless the status is already Failed, so callers set Failed first. An empty
        /// message becomes the localized DOWNLOAD_FAILED, and localize says whether errorMessage is
        /// a key or finished text; e.g. Start passes ToLocalize(key) with false, ConnectHmiToTarget
        /// passes "TRANSFER_LOCATION_IS_INVALID" with true.
        /// </summary>
        private void UpdateDownloadFailureProgress(string errorMessage = "", bool localize = false)
        {
            if (this._downloadProgressStatus != DownloadProgressStatus.DownloadFailed)
            {
                return;
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "DOWNLOAD_FAILED";
                localize = true;
            }

            // Turns the bar determinate and red at 100, with the failure title and a usable close
            // button.
            this._progressService.UpdateProgressType(false);
            this._progressService.UpdateProgressBrush("Red");
            this._progressService.UpdateProgressTitle(ToLocalize("DOWNLOAD_FAILED"));
            this.ProgressData.AssociatedInfo = localize ? ToLocalize(errorMessage) : errorMessage;
            this._progressService.UpdateProgressMessage(this.ProgressData.AssociatedInfo);
            this._progressService.SetCloseButtonVisibility(true);
            this._progressService.EnableCloseButton(true);
            this._progressService.UpdateProgressValue(ProgressValue);
        }

        /// <summary>
        /// Applies a computed bar value unless the run has ended, putting any other status back to
        /// Default. The value is shown with the current AssociatedInfo text and only when it
        /// converts to int.
        /// </summary>
        private void UpdateDownloadOrDeploySuccessStatus(double progressPercentage)
        {
            switch (this._downloadProgressStatus)
            {
                case DownloadProgressStatus.DownloadCanceled:
                case DownloadProgressStatus.DownloadFailed:
                case DownloadProgressStatus.DownloadCompleted:
                    break;

                default:
                    this._downloadProgressStatus = DownloadProgressStatus.Default;
                    this.ProgressData.AssociatedCurrentProgress = progressPercentage;

                    if (PrimitiveValueConverter.TryConvert<int>(progressPercentage, out var currentProgress))
                    {
                        this._progressService.UpdateProgress(currentProgress, this.ProgressData.AssociatedInfo);
                    }

                    break;
            }
        }

        /// <summary>
        /// Deploy end handler, also queued by PerformActionOnSuccessAuthentication. A negative
        /// TransferProgress marks the run Failed with a deployment message and stops. Otherwise
        /// completion is queued, and for application or controller content a connected target is
        /// disconnected; only a successful disconnect shows the restart message, clears the flag
        /// and raises TransferForOnlineModeFinished.
        /// </summary>
        private void UpdateFinalizeTransfer(object sender, EventArgs e)
        {
            // The brand title here comes from IAppEnvService, not from the BrandName setting used
            // elsewhere.
            var brandTitle = this._domainServiceProvider.GetService<IAppEnvService>().IsPelteTro
                                 ? ProjectConfiguration.PeltetroApplicationBrandName
                                 : ProjectConfiguration.ZallanexApplicationBrandName;
            if ((e as CommunicationEventArgs) is not { } eventArgs)
            {
                return;
            }

            if (eventArgs.TargetName != this.TargetName)
            {
                return;
            }

            if (eventArgs.TransferProgress >= 0)
            {
                // Queued with InvokeAsync, so the disconnect below can run before
                // UpdateDownloadCompleteStatus does.
                Application.Current?.Dispatcher?.InvokeAsync(() => this.UpdateDownloadCompleteStatus(e as CommunicationEventArgs));
            }
            else
            {
                this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
                this.ProgressData.AssociatedInfo = ToLocalize("DEPLOYMENT_ON_TARGET_FAILED");
                return;
            }

            if (!string.Equals(eventArgs.Type, nameof(TransferContentTypes.ApplicationData), StringComparison.OrdinalIgnoreCase)
                && !string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (!this._connectionSuccessful || this.DomainTransferService.DisconnectHmiTarget(this.TargetName) != CommunicationReturnStatus.NORMAL_COMPLETION)
            {
                return;
            }

            this.UpdateProgressWithDeviceRestart(brandTitle);
            this._connectionSuccessful = false;
            this.TransferForOnlineModeFinished?.Invoke(this, e);
        }

        /// <summary>
        /// USB transfers skip the final message; other types show 100 with the brand's completion
        /// text and allow closing.
        /// </summary>
        private void UpdateProgressWithDeviceRestart(string brandTitle)
        {
            if (this.TargetTransferType == TransferTypes.USB)
            {
                return;
            }

            this.OnNotifyUpdateProgress(ProgressValue, string.Equals(brandTitle, ProjectConfiguration.PeltetroApplicationBrandName) ? ToLocalize("DOWNLOAD_COMPLETE_PELTETRO") : ToLocalize("DOWNLOAD_COMPLETE"));
            this.OnNotifyCancelAllowedChanged(true);
        }

        /// <summary>
        /// A lost connection fails the run unconditionally, even after completion or cancel.
        /// </summary>
        private void UpdateTransferConnectionLost(object sender, EventArgs e)
        {
            this.OnNotifyTargetDisconnect(e);
        }

        /// <summary>
        /// Marks Failed, stores the lost-connection text if ProgressData still exists, and raises
        /// ProgressCanceled with the original event args.
        /// </summary>
        private void OnNotifyTargetDisconnect(EventArgs e)
        {
            this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
            if (this.ProgressData != null)
            {
                this.ProgressData.AssociatedInfo = ToLocalize("CONNECTION_WITH_TARGET_HAS_BEEN_LOST_");
            }

            this.ProgressCanceled?.Invoke(this, e);
        }

        /// <summary>
        /// A percentage outside 0 to 100 is treated as a lost connection. Type is compared ignoring
        /// case, so the upper-cased names match any casing. The value uses the same ranges as
        /// UpdateDeployTransferProgress, e.g. 0% of application data gives 59, and it is posted at
        /// Send priority, ahead of other queued dispatcher work.
        /// </summary>
        private void UpdateTransferProgress(object sender, EventArgs e)
        {
            if (this._downloadProgressStatus is DownloadProgressStatus.DownloadFailed or DownloadProgressStatus.DownloadCanceled or DownloadProgressStatus.DownloadCompleted)
            {
                return;
            }

            if (e is not CommunicationEventArgs eventArgs)
            {
                return;
            }

            if (eventArgs.TargetName != this.TargetName)
            {
                return;
            }

            var serviceProgress = eventArgs.TransferProgress;
            if (!(serviceProgress >= 0 && serviceProgress <= 100))
            {
                this.OnNotifyTargetDisconnect(e);
                return;
            }

            double downloadProgressValue;
            if (string.Equals(eventArgs.Type, nameof(TransferContentTypes.ApplicationData).ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(eventArgs.Type, nameof(TransferContentTypes.ControllerConfigurationAndProjectData).ToUpperInvariant(), StringComparison.OrdinalIgnoreCase))
            {
                downloadProgressValue = 59 + Math.Floor((eventArgs.TransferProgress * PercentageOfWholeTransferReservedToDownloadSystem) / ProgressValue);
            }
            else
            {
                downloadProgressValue = PercentageOfWholeTransferReservedToSwitch + Math.Floor((eventArgs.TransferProgress * PercentageOfWholeTransferReservedToDownloadApp) / ProgressValue);
            }

            Application.Current.Dispatcher.InvokeAsync(() => this.UpdateDownloadOrDeploySuccessStatus(downloadProgressValue), DispatcherPriority.Send);
        }

        /// <summary>
        /// On transfer start, cancel becomes Hidden, which
        /// OnDownloadBusinessControllerCancelAllowedChanged treats as not visible (value 0, close
        /// disabled), and the message becomes DOWNLOADING___, all queued on the UI thread. While
        /// _isSynchronizing is set, one start event is swallowed and the flag cleared.
        /// </summary>
        private void UpdateTransferStarted(object sender, EventArgs e)
        {
            if (this.ProgressData == null)
            {
                return;
            }

            if (this._isSynchronizing)
            {
                this._isSynchronizing = false;
                return;
            }

            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                this.ProgressData.CancelButtonVisibility = Visibility.Hidden;
                this.CancelAllowedChanged?.Invoke(this, e);
                this.ProgressData.AssociatedInfo = ToLocalize("DOWNLOADING___");
                this._progressService.UpdateProgressMessage(this.ProgressData.AssociatedInfo);
            });
        }

        /// <summary>
        /// Any in-range percentage only shows the replacing message and sets the bar to 0; the
        /// percentage itself is not used. Out-of-range values are treated as a lost connection.
        /// </summary>
        private void UpdateTransferSwitchProgress(object sender, CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadFailed
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCompleted)
            {
                return;
            }

            if (eventArgs == null)
            {
                return;
            }

            if (eventArgs.TargetName != this.TargetName)
            {
                return;
            }

            var serviceProgress = eventArgs.TransferProgress;
            if (serviceProgress >= 0 && serviceProgress <= 100)
            {
                this.ProgressData.AssociatedInfo = ToLocalize("NOW_REPLACING_TARGET_SYSTEM___");
                this._progressService.UpdateProgressMessage(this.ProgressData.AssociatedInfo);

                Application.Current?.Dispatcher?.InvokeAsync(() => this.UpdateDownloadOrDeploySuccessStatus(0));
            }
            else
            {
                this.OnNotifyTargetDisconnect(eventArgs);
            }
        }

        /// <summary>
        /// eventArgs.ErrorMessage must be the name or numeric value of a SystemErrorsCodes member,
        /// or Enum.Parse throws. The code and brand choose the message key; the run becomes Failed
        /// and ProgressCanceled is raised.
        /// </summary>
        private void UpdateTransferSystemError(object sender, CommunicationEventArgs eventArgs)
        {
            if (this._downloadProgressStatus == DownloadProgressStatus.DownloadFailed
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCanceled
                || this._downloadProgressStatus == DownloadProgressStatus.DownloadCompleted)
            {
                return;
            }

            if (eventArgs == null)
            {
                return;
            }

            if (eventArgs.TargetName != this.TargetName)
            {
                return;
            }

            var messageId = SystemErrorsHelper.GetMessageIDforErrorCode((SystemErrorsHelper.SystemErrorsCodes)Enum.Parse(typeof(SystemErrorsHelper.SystemErrorsCodes), eventArgs.ErrorMessage), this.GetConfigValue("BrandName"));
            this._downloadProgressStatus = DownloadProgressStatus.DownloadFailed;
            if (this.ProgressData != null)
            {
                this.ProgressData.AssociatedInfo = ToLocalize(messageId);
            }

            this.ProgressCanceled?.Invoke(this, eventArgs);
        }

        #endregion on progress

        /// <summary>
        /// The suffix is appended to the key before the lookup, e.g. ("A", "_B") looks up "A_B"; a
        /// null or empty suffix looks up self alone.
        /// </summary>
        private static string ToLocalize(string self, string suffix = null)
        {
            return string.IsNullOrEmpty(suffix) ? GetLocalizedText(self) : GetLocalizedText(self + suffix);
        }

        /// <summary>
        /// Reads appSettings; a missing key gives null.
        /// </summary>
        private string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose pattern: the cleanup runs once, and the finalizer is suppressed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, drops ProgressData and the target name, detaches every transfer
        /// service handler, disposes the service and removes the self-subscription on
        /// CancelAllowedChanged. The finalizer path only marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposedValue)
            {
                return;
            }

            if (disposing)
            {
                this.ProgressData = null;
                this._targetName = null;
                if (this._transferService != null)
                {
                    this._transferService.TransferProgressEvent -= UpdateTransferProgress;
                    this._transferService.TransferDeployProgressEvent -= this.UpdateDeployTransferProgress;
                    this._transferService.TransferDeployStartedEvent -= UpdateBeginDeploy;
                    this._transferService.TransferDeployEndedEvent -= this.UpdateFinalizeTransfer;
                    this._transferService.TransferStartedEvent -= this.UpdateTransferStarted;
                    this._transferService.TransferConnectionLostEvent -= this.UpdateTransferConnectionLost;
                    this._transferService.TransferSwitchProgressEvent -= UpdateTransferSwitchProgress;
                    this.DomainTransferService.TransferErrorEvent -= UpdateTransferSystemError;
                    this._transferService.Dispose();
                    this._transferService = null;
                }

                this.CancelAllowedChanged -= this.OnDownloadBusinessControllerCancelAllowedChanged;
            }

            this._disposedValue = true;
        }

        /// <summary>
        /// Runs only when Dispose was not called, and touches no managed state.
        /// </summary>
        ~DownloadController()
        {
            this.Dispose(false);
        }

        #endregion

        /// <summary>
        /// Looks up keys in the Bellero.Download.Localization resource; Start and
        /// DownloadReportProgress use Bellero.Main.Localization for some messages instead.
        /// </summary>
        internal static string GetLocalizedText(string key)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Download.Localization", key);
        }
#pragma warning disable SA1600 // Elements should be documented
    }
}
#pragma warning restore SA1600 // Elements should be documented
