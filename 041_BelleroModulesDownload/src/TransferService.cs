/*
 * Wraps a shared transfer manager behind ITransferService: it connects to HMI and legacy targets,
 * starts updates and unprotect requests, and turns low-level statuses and installer codes into
 * CommunicationReturnStatus values. The constructor attaches private handlers to the manager's
 * events, and each handler re-raises a CommunicationEventArgs through this class's own events with
 * a fixed progress value: 0 at start, 100 on success and -100 on failure. A connect starts a
 * dispatcher timer that calls CheckEvents on the manager every 300 ms. The timer keeps running
 * until a failed connect or disconnect, or a client-disconnected or transfer-error event after a
 * requested disconnect, stops it. Deploy progress is estimated per target by a thread-pool timer
 * that compares elapsed time with the estimated duration. Dispose stops all timers, detaches the
 * handlers, releases the manager and clears the provider's shared instance.
 */
namespace Bellero.Modules.Download
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    using Bellero.Shared.Extensions;
    using Bellero.Shared.Helpers;

    using Domain.Core.Common;
    using Domain.Core.DownloadManagement;
    using Domain.Core.ProjectManagement;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;

    using TransferManagerInterface;

    /// <summary>
    /// TransferService class
    /// </summary>
    public class TransferService : ITransferService, IDisposable
    {
        /// <summary>
        /// Private data structure for modeling the deployment progress event data
        /// </summary>
        public struct DeployTargetInfo : IEquatable<DeployTargetInfo>
        {
            /// <summary>
            /// Gets or sets timer
            /// </summary>
            public Timer DeployTimer { get; set; }

            /// <summary>
            /// Gets or sets estimated value in seconds
            /// </summary>
            public int EstimatedDurationInSeconds { get; set; }

            /// <summary>
            /// Gets or sets start time
            /// </summary>
            public DateTime StartTime { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="DeployTargetInfo"/> struct
            /// </summary>
            /// <param name="deployTimer">timer</param>
            /// <param name="estimatedDurationInSeconds">estimation</param>
            /// <param name="startTime">start time</param>
            public DeployTargetInfo(Timer deployTimer, int estimatedDurationInSeconds, DateTime startTime)
            {
                // The struct is stored by value in the deploy dictionary, so a copy read from it
                // still holds the same Timer reference; disposing that reference stops the real
                // timer.
                this.DeployTimer = deployTimer;
                this.EstimatedDurationInSeconds = estimatedDurationInSeconds;
                this.StartTime = startTime;
            }

            /// <summary>
            /// Compares two objects for equality
            /// </summary>
            /// <param name="other">second object</param>
            /// <returns>true, if given object and current are equals</returns>
            public bool Equals(DeployTargetInfo other)
            {
                // Two entries are equal only when both timestamps and estimates match and both
                // refer to the very same Timer object, because Timer is compared by reference.
                return this.StartTime == other.StartTime && this.EstimatedDurationInSeconds == other.EstimatedDurationInSeconds
                    && this.DeployTimer == other.DeployTimer;
            }
        }

        /// <summary>
        /// Upper bound for the retry counter in PollConnectHmiTarget; since the loop runs while the
        /// counter is at most 15, up to 16 connect attempts are made.
        /// </summary>
        private const ushort PollNumTries = 15;
        /// <summary>
        /// Pause in milliseconds after each failed poll attempt; with 16 failed attempts the poll
        /// loop sleeps 16 × 1.5 s = 24 s in total.
        /// </summary>
        private const int PollWait = 1500;
        /// <summary>
        /// Delay in milliseconds applied by the deploy-ended handler before it reports completion;
        /// it blocks the thread that raised the event.
        /// </summary>
        private const int MillisecondsTimeout = 300;
        /// <summary>
        /// Scale of the estimated deploy progress: elapsed/estimated time is multiplied by this,
        /// and reaching it ends the progress timer.
        /// </summary>
        private const int ProgressCount = 100;
        private const int ConcurrencyLevel = 2;
        /// <summary>
        /// Progress value sent with deploy-started notifications; it is readonly and the
        /// constructor sets it to 0.
        /// </summary>
        private readonly double _deployStartValue;
        private readonly double _downloadStartValue;
        private const int _checkingTransferManagerEventsIntervalMiliSec = 300;

        /// <summary>
        /// Content type of the most recent deployment start. It is shared by all targets, so
        /// progress ticks for every target carry the type of the latest start, and a transfer end
        /// resets it to empty.
        /// </summary>
        private string _deployContentType;

        //// in seconds 
        //// dictionary where the key is target name and value is a 
        //// structure containing deploy start time, deploy timer and estimated deploy duration
        private const int _deployStepIntervalSec = 1;
        /// <summary>
        /// Progress reported when a deployment completes, on the same 0 to 100 scale as
        /// ProgressCount.
        /// </summary>
        private const double _deploySuccessValue = 100;

        /// <summary>
        /// Holds one entry per target that is currently deploying. It is read by thread-pool timer
        /// callbacks and changed by the deploy handlers and Dispose, which is why a concurrent
        /// dictionary is used (concurrency level 2, initial capacity 1).
        /// </summary>
        private readonly ConcurrentDictionary<string, DeployTargetInfo> _dictDeployInfoByTargetName;
        private readonly IDomainServiceProvider _domainServiceProvider;
        /// <summary>
        /// Drives the polling of transfer-manager events on the dispatcher thread; it is created
        /// here but only started by ConnectHmiTarget.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimerForCheckingTransferManagerEvents;
        /// <summary>
        /// Progress value that marks a failure in disconnect, connection-lost, socket-error and
        /// transfer-error notifications.
        /// </summary>
        private const double _downloadAndDeployFailureValue = -100;
        private const double _downloadSuccessValue = 100;
        /// <summary>
        /// Set after a successful disconnect so that the next client-disconnected or transfer-error
        /// event stops the polling timer; ConnectHmiTarget clears it again.
        /// </summary>
        private bool _waitForClientDisconnectedToStopTimer;
        private bool _disposedValue;

        /// <summary>
        /// Evaluated on each access; it yields an empty string when no project service is
        /// registered, and otherwise the runtime project id in text form.
        /// </summary>
        private string ProjectId => _domainServiceProvider.GetService<IProjectService>()?.GetProjectSettings().RuntimeProjectId.ToString() ?? string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferService"/> class. 
        /// TransferService class constructor
        /// </summary>
        /// <param name="domainServiceProvider">Domain service provider</param>
        public TransferService(IDomainServiceProvider domainServiceProvider)
        {
            // Only the provider is kept; services such as the target and project services are
            // looked up on each use, not cached.
            this._domainServiceProvider = domainServiceProvider;

            // Both static holders get the same configured brand name, so the transfer-manager
            // factory and the target-model lookups work with a matching brand.
            TransferManagerInstanceProvider.BrandName = ConfigurationManager.AppSettings["BrandName"];
            TargetModelsHelper.BrandName = ConfigurationManager.AppSettings["BrandName"];

            // The handlers are attached to whatever shared instance exists at construction time;
            // if it is null, none of this class's events will ever fire from the manager.
            ITransferManager transferManager = TransferManagerInstanceProvider.TransferManager;

            if (transferManager != null)
            {
                transferManager.DownloadProgressEvent += this._transferProgressEvent;
                transferManager.ConnectionLostEvent += this._transferConnectionLostEvent;
                transferManager.DeploymentStartedEvent += this._transferDeployStartedEvent;
                transferManager.DeploymentEndedEvent += this._transferDeployEndedEvent;
                transferManager.SocketErrorEvent += this._transferSocketFailureEvent;
                transferManager.TransferStartedEvent += this._transferStartedEvent;
                transferManager.TransferEndedEvent += this._transferEndedEvent;
                transferManager.ClientDisconnectedEvent += this._clientDisconnectedEvent;
                transferManager.TransferErrorEvent += this._transferErrorEvent;
            }

            // Concurrency level 2 with an initial capacity of 1, which suits a small number of
            // targets deploying at once.
            this._dictDeployInfoByTargetName = new ConcurrentDictionary<string, DeployTargetInfo>(ConcurrencyLevel, 1);

            // The timer is created stopped; Tick only begins after ConnectHmiTarget sets an
            // interval and starts it.
            this._dispatcherTimerForCheckingTransferManagerEvents = new DispatcherTimer();
            this._dispatcherTimerForCheckingTransferManagerEvents.Tick += this._transferManagerCheckEvents;

            // Starts empty so that progress ticks before any deploy-start event carry an empty
            // type.
            this._deployContentType = string.Empty;

            this._downloadStartValue = 0;
            this._deployStartValue = 0;
        }

        /// <inheritdoc/>
        public event EventHandler ClientDisconnectedEvent;

        /// <inheritdoc/>
        public event EventHandler TransferConnectionLostEvent;

        /// <inheritdoc/>
        public event EventHandler TransferDeployEndedEvent;

        /// <inheritdoc/>
        public event EventHandler TransferDeployProgressEvent;

        /// <inheritdoc/>
        public event EventHandler TransferDeployStartedEvent;

        /// <inheritdoc/>
        public event EventHandler TransferEndedEvent;

        /// <inheritdoc/>
        public event EventHandler<CommunicationEventArgs> TransferErrorEvent;

        /// <inheritdoc/>
        public event EventHandler TransferProgressEvent;

        /// <inheritdoc/>
        public event EventHandler TransferStartedEvent;

        /// <inheritdoc/>
        public event EventHandler<CommunicationEventArgs> TransferSwitchProgressEvent;

        /// <inheritdoc/>
        [CoverageExclude("Cant mock legacy installer.")]
        public CommunicationReturnStatus CancelSwitchLegacyTarget(string brandName, string targetName)
        {
            // Cancelling a legacy switch is the same as disconnecting the legacy target, which
            // also deletes the installer instance.
            return this.DisconnectLegacyTarget(brandName, targetName);
        }

        /// <inheritdoc/>
        public CommunicationReturnStatus CancelUpdateHmiTarget(string targetName)
        {
            // Unknown is returned when there is no transfer manager or CancelDownload returns
            // false; only a true result gives Success.
            var returnValue = CommunicationReturnStatus.Unknown;
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            // The null-conditional call yields null when no manager exists, and null == true is
            // false, so the cancel is simply skipped.
            if (tmInstance?.CancelDownload(targetName) == true)
            {
                returnValue = CommunicationReturnStatus.Success;
            }

            return returnValue;
        }

        /// <inheritdoc/>
        public CommunicationReturnStatus CancelUploadHmiProject(string targetName)
        {
            return CommunicationReturnStatus.Success;
        }

        /// <inheritdoc/>
        public CommunicationReturnStatus CheckProjectProtection(string targetName)
        {
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance == null)
            {
                throw new InvalidOperationException("TransferManager is not initialized");
            }

            CommunicationStatus returnValue = tmInstance.CheckProjectProtection(targetName);
            // Success maps to Success, a project-not-protected status maps to
            // TargetProtectionFeatureNotAllowed, and every other status maps to Failed.
            return returnValue == CommunicationStatus.Success ? CommunicationReturnStatus.Success : returnValue == CommunicationStatus.CommunicationProjectNotProtected ? CommunicationReturnStatus.TargetProtectionFeatureNotAllowed : CommunicationReturnStatus.Failed;
        }

        /// <inheritdoc/>
        public SecurityVersions CheckSecurityVersion(string targetName)
        {
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance == null)
            {
                throw new InvalidOperationException("TransferManager is not initialized");
            }

            // The manager's result is cast straight to SecurityVersions, so both enums must keep
            // the same numeric values.
            return (SecurityVersions)tmInstance.CheckSecurityVersion(targetName);
        }

        /// <inheritdoc/>
        public Task<CommunicationInformation> ConnectHmiTarget(IPAddress targetIpAddress, string targetName, string targetBuildPath, string brandName)
        {
            // Plain connect with isInstall set to false; PollConnectHmiTarget uses the overload
            // with true instead.
            return this.ConnectHmiTarget(targetIpAddress, targetName, targetBuildPath, brandName, false);
        }

        /// <inheritdoc/>
        public async Task<CommunicationInformation> ConnectHmiTarget(
            IPAddress targetIpAddress, string targetName, string targetBuildPath, string brandName, bool isInstall)
        {
            // Unlike most other methods here, a missing manager makes this method throw rather
            // than return a failure status.
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance == null)
            {
                throw new InvalidOperationException("TransferManager is not initialized");
            }

            string runtimeProjectPath = string.Empty;

            // ConfigureAwait(true) resumes on the captured context, so the DispatcherTimer calls
            // below run on the thread that began the connect.
            Target target = await this._domainServiceProvider.GetService<ITargetService>().GetCurrentTargetAsync().ConfigureAwait(true);
            var transferType = (TransferTypes)target.GetValue("Transfer.Type");

            if (transferType == TransferTypes.File)
            {
                // A runtime path is only read for file-based transfers; for other transfer types
                // it stays an empty string.
                runtimeProjectPath = (target.GetValue("Transfer.Path"))?.ToString();
            }

            var returnValue = new CommunicationInformation(CommunicationReturnStatus.Failure, null);

            // Model, operating system and memory block size all come from the target name through
            // the helper, so an unknown name affects all three.
            uint targetModel = TargetModelsHelper.GetTargetModel(targetName);
            TargetOS targetOs = (TargetOS)TargetModelsHelper.GetTargetOs(targetModel);
            uint targetMemoryBlockSize = TargetModelsHelper.GetTargetMemoryBlockSize(targetModel);

            // The estimated project size is the sum, over all files in the build folder and its
            // subfolders, of each file length rounded up to whole memory blocks. A file that is
            // already an exact multiple still gets one more block, because of integer division
            // plus one: with a 512-byte block, 1000 bytes count as (1 + 1) × 512 = 1024 and 1024
            // bytes count as (2 + 1) × 512 = 1536. A block size of 0 makes the long division throw
            // DivideByZeroException.
            var directoryInfo = new DirectoryInfo(targetBuildPath);

            long projectSize = 0;

            foreach (FileInfo fileInfo in directoryInfo.EnumerateFiles("*.*", SearchOption.AllDirectories))
            {
                // the size of a file is a multiple of the memory block size
                projectSize += ((fileInfo.Length / targetMemoryBlockSize) + 1) * targetMemoryBlockSize;
            }
            
            // A missing or unparsable MaxProjectSize setting becomes 0, so any build folder
            // holding at least one file is then rejected as too large; an empty folder (size 0)
            // passes.
            long maxProjectSize = ConfigurationManager.AppSettings["MaxProjectSize"].TryParseToInt64OrDefault(0L);

            // The size check runs before the IP check and before any connection attempt, so an
            // oversized project is reported even when no address was given.
            if (projectSize > maxProjectSize)
            {
                return new CommunicationInformation(CommunicationReturnStatus.MaximumProjectSizeExceeded, null);
            }

            // A null address returns the Failure value before the polling timer starts, so nothing
            // needs to be stopped.
            if (targetIpAddress == null)
            {
                return returnValue;
            }

            var connectionInformation = new ConnectionInformation(
                targetName,
                targetIpAddress.ToString(),
                this.ProjectId,
                DateTime.UtcNow.ToUniversalTime(),
                string.Empty,
                brandName,
                targetModel,
                transferType,
                runtimeProjectPath,
                targetOs,
                Path.Combine(targetBuildPath, "application"));

            // Polling starts before Connect so that events the manager queues while connecting are
            // already collected; the flag is cleared because a fresh connection should not be
            // stopped by an earlier disconnect request.
            this._dispatcherTimerForCheckingTransferManagerEvents.Interval = new TimeSpan(0, 0, 0, 0, _checkingTransferManagerEventsIntervalMiliSec);
            this._dispatcherTimerForCheckingTransferManagerEvents.Start();
            this._waitForClientDisconnectedToStopTimer = false;

            // The connect result decides the returned status below, but only the Error and
            // TCP/IP-verification cases stop the timer; with the other failure statuses it keeps
            // polling.
            CommunicationStatus result = tmInstance.Connect(connectionInformation, isInstall);

            switch (result)
            {
                case CommunicationStatus.Success:
                case CommunicationStatus.CommunicationConnecting:
                case CommunicationStatus.CommunicationConnectReady:
                case CommunicationStatus.CommunicationConnectionRequestAccepted:
                case CommunicationStatus.CommunicationConnectionUpdating:
                    // All five connecting and ready states count as success; for non-file
                    // transfers the system version is then checked, and that check may downgrade
                    // the result or disconnect.
                    returnValue.Status = CommunicationReturnStatus.Success;

                    // File transfers skip the system version check and return Success at once.
                    if (transferType == TransferTypes.File)
                    {
                        return returnValue;
                    }

                    // UpdateStatus may replace Status and Informations, or disconnect the target
                    // and set Failure.
                    TransferManagerInterface.CommunicationInformation communicationInformation = tmInstance.CheckSystemVersion(targetName);
                    this.UpdateStatus(targetName, communicationInformation, ref returnValue);
                    break;
                case CommunicationStatus.CommunicationMemoryFailed:
                    returnValue.Status = CommunicationReturnStatus.MemoryError;
                    break;
                case CommunicationStatus.CommunicationTransferExecutableNotFoundError:
                    returnValue.Status = CommunicationReturnStatus.TransferExecutableNotFound;
                    break;
                case CommunicationStatus.Error:
                    // A plain error keeps the initial Failure status, which lets
                    // PollConnectHmiTarget retry it.
                    this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
                    break;
                case CommunicationStatus.CommunicationTcpipVersionVerificationError:
                    this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
                    returnValue.Status = CommunicationReturnStatus.TcpIpVersionVerificationError;
                    break;
                case CommunicationStatus.CommunicationMultipleSelectedNetworkInterfacesError:
                    returnValue.Status = CommunicationReturnStatus.MultipleSelectedNetworkInterfacesError;
                    break;
                // For a file transfer the bootloader-ready state is reported as plain Success.
                // Otherwise the status is first set to ConnectReady, so that UpdateStatus keeps
                // ConnectReady, not Success, when the versions match.
                case CommunicationStatus.CommunicationBootloaderConnectReady: // should be considered as a success too 
                    if (transferType == TransferTypes.File)
                    {
                        returnValue.Status = CommunicationReturnStatus.Success;
                        return returnValue;
                    }

                    returnValue.Status = CommunicationReturnStatus.ConnectReady;
                    TransferManagerInterface.CommunicationInformation bootloaderVersionInfo = tmInstance.CheckSystemVersion(targetName);
                    this.UpdateStatus(targetName, bootloaderVersionInfo, ref returnValue);
                    break;
                // Any other connect status returns Failure and leaves the polling timer running.
                default:
                    return returnValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Update connection status.
        /// </summary>
        /// <param name="targetName">Target name.</param>
        /// <param name="connectInfo">Connection information.</param>
        /// <param name="returnValue">Connection status.</param>
        private void UpdateStatus(string targetName, TransferManagerInterface.CommunicationInformation connectInfo, ref CommunicationInformation returnValue)
        {
            // Three version errors copy the manager's details into Informations. Equal versions
            // and a core-version warning count as a usable connection. Unequal versions and any
            // other status disconnect and mark Failure.
            switch (connectInfo.Status)
            {
                case CommunicationStatus.CommunicationSystemUpdatingError:
                    returnValue.Status = CommunicationReturnStatus.UpdatingNotPossible;
                    returnValue.Informations = connectInfo.Informations;
                    break;
                case CommunicationStatus.CommunicationSystemVersionNotMatchingError:
                    returnValue.Status = CommunicationReturnStatus.SystemVersionsNotMatching;
                    returnValue.Informations = connectInfo.Informations;
                    break;
                case CommunicationStatus.CommunicationSystemUpgradeRequired:
                    returnValue.Status = CommunicationReturnStatus.SystemUpgradeRequired;
                    returnValue.Informations = connectInfo.Informations;
                    break;
                case CommunicationStatus.CommunicationSystemVersionsNotEqual:
                    this.UpdateStatusOnErrorCase(targetName, returnValue);
                    break;

                // The ternary keeps ConnectReady from the bootloader path; every other prior
                // status becomes Success.
                case CommunicationStatus.CommunicationSystemVersionsEqual:
                case CommunicationStatus.CommunicationCoreVersionWarning:
                    returnValue.Status = returnValue.Status == CommunicationReturnStatus.ConnectReady ? CommunicationReturnStatus.ConnectReady : CommunicationReturnStatus.Success;
                    break;

                default:
                    this.UpdateStatusOnErrorCase(targetName, returnValue);
                    break;
            }
        }

        private void UpdateStatusOnErrorCase(string targetName, CommunicationInformation returnValue)
        {
            // Disconnect runs before Status is set, so a failed version check never leaves an open
            // connection behind; the disconnect result itself is ignored.
            this.DisconnectHmiTarget(targetName);
            returnValue.Status = CommunicationReturnStatus.Failure;
        }

        /// <inheritdoc/>
        public async Task<CommunicationReturnStatus> ConnectLegacyTarget(IPAddress targetIpAddress, string targetName, string targetBuildPath, string brandName)
        {
            // Transfer type is read from the current target, while the OS is derived from the
            // target name; these two may come from different sources.
            ITargetService targetService = this._domainServiceProvider.GetService<ITargetService>();
            Target currentLegacyTarget = await targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            var transferType = (TransferTypes)currentLegacyTarget.GetValue("Transfer.Type");

            // A Windows target OS skips the installer entirely and returns Failure.
            TargetModelsHelper.TargetOS targetOs = TargetModelsHelper.GetTargetOs(TargetModelsHelper.GetTargetModel(targetName));

            CommunicationReturnStatus returnValue = CommunicationReturnStatus.Failure;

            // The switch-progress handler is added on every non-Windows connect and removed only
            // in DisconnectLegacyTarget, so connecting twice without disconnecting forwards each
            // progress event twice.
            if (targetOs != TargetModelsHelper.TargetOS.WIN)
            {
                LegacyInstaller legacyInstaller = TransferManagerInstanceProvider.GetLegacyInstaller(targetOs, targetName);
                legacyInstaller.TransferSwitchProgressEvent += this.OnInstallerTransferSwitchProgressEvent;
                uint retVal = legacyInstaller.ConnectTarget(transferType, targetIpAddress, targetName, targetOs);

                // Only OK gives Success and only NNSI gives TargetProtectionFeatureNotAllowed; the
                // listed codes and any unknown code all leave Failure.
                switch (retVal)
                {
                    case (uint)Installer.NBPVS:
                    case (uint)Installer.TPNOK:
                    case (uint)Installer.NDTSF:
                    case (uint)Installer.SNOK:
                        break;
                    case (uint)Installer.NNSI:
                        returnValue = CommunicationReturnStatus.TargetProtectionFeatureNotAllowed;
                        break;
                    case (uint)Installer.OK:
                        returnValue = CommunicationReturnStatus.Success;
                        break;
                    default:
                        return returnValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Disconnects from the target without checking the return code
        /// </summary>
        /// <param name="targetName">Target name</param>
        /// <returns>a communication return status value</returns>
        public CommunicationReturnStatus DisconnectHmiTarget(string targetName)
        {
            // No manager, or a target that is not connected, counts as Success, so calling this
            // twice is harmless.
            var returnValue = CommunicationReturnStatus.Success;
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            // The null-conditional check means a missing manager skips the disconnect without
            // throwing.
            if (tmInstance?.IsConnected(targetName) == true)
            {
                if (tmInstance.Disconnect(targetName))
                {
                    // The polling timer is kept running so that the client-disconnected event can
                    // still be collected; that handler, or the transfer-error handler, stops it.
                    this._waitForClientDisconnectedToStopTimer = true;
                }
                else
                {
                    returnValue = CommunicationReturnStatus.DisconnectFailure;

                    // So that if disconnect fails - we don't sit in transfer event checking loop
                    this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
                }
            }

            return returnValue;
        }

        /// <inheritdoc/>
        public bool CreateNetworkSettingsFile(IList<Dictionary<string, object>> settingList)
        {
            // A missing manager yields false, not an exception.
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance != null)
            {
                // The list is cast to List, so passing any other IList implementation throws
                // InvalidCastException.
                return tmInstance.CreateNetworkSettingsFile((List<Dictionary<string, object>>)settingList);
            }

            return false;
        }

        [CoverageExclude("Cant mock legacy installer.")]
        public CommunicationReturnStatus DisconnectLegacyTarget(string brandName, string targetName)
        {
            // The installer is fetched for the OS derived from the target name; the handler is
            // detached, the target disconnected and the shared installer deleted, in that order,
            // and Success is always returned.
            LegacyInstaller legacyInstaller = TransferManagerInstanceProvider.GetLegacyInstaller(TargetModelsHelper.GetTargetOs(TargetModelsHelper.GetTargetModel(targetName)), targetName);
            legacyInstaller.TransferSwitchProgressEvent -= this.OnInstallerTransferSwitchProgressEvent;
            legacyInstaller.DisconnectTarget();
            // After this call, a later legacy operation has to obtain a fresh installer from the
            // provider.
            TransferManagerInstanceProvider.DeleteLegacyInstaller();
            return CommunicationReturnStatus.Success;
        }

        /// <inheritdoc/>
        public IList<CommunicationInformation> ExportRuntimeData(string targetName)
        {
            // An empty list is returned when there is no manager or no notification entries.
            var result = new List<CommunicationInformation>();
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance != null)
            {
                foreach (TransferManagerInterface.CommunicationInformation resultInfo in tmInstance.ExportRuntimeData(targetName))
                {
                    // Only export notifications are kept; every other status the manager yields is
                    // dropped, and each kept one becomes an ExportProject entry with its details.
                    if (resultInfo.Status == CommunicationStatus.CommunicationExportRuntimeDataNotification)
                    {
                        result.Add(new CommunicationInformation(CommunicationReturnStatus.ExportProject, resultInfo.Informations));
                    }
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public CommunicationInformation PollConnectHmiTarget(IPAddress targetIpAddress, string targetName, string targetBuildPath, string brandName)
        {
            // Retries only while the result is exactly Failure. Statuses such as MemoryError or
            // MaximumProjectSizeExceeded end the loop at once and are returned as they are.
            ushort retryCount = 0;
            CommunicationInformation res = new CommunicationInformation(CommunicationReturnStatus.Failure, null);
            while (res.Status == CommunicationReturnStatus.Failure && retryCount <= PollNumTries)
            {
                // Without a WPF application there is no dispatcher to run the connect on, so the
                // initial Failure is returned.
                if (Application.Current == null)
                {
                    break;
                }

                // Dispatcher.Invoke runs ConnectHmiTarget with isInstall set to true on the UI
                // thread, which the DispatcherTimer calls inside it need. The resulting task is
                // then waited on synchronously by this thread.
                Task<CommunicationInformation> connectTask = Application.Current.Dispatcher.Invoke(() =>
                    this.ConnectHmiTarget(targetIpAddress, targetName, targetBuildPath, brandName, true));
                res = connectTask.GetAwaiter().GetResult();

                // Only failures are followed by a sleep; for example, three failures and then a
                // success take about 4.5 s in sleeps.
                if (res.Status == CommunicationReturnStatus.Failure)
                {
                    Thread.Sleep(PollWait);
                    retryCount++;
                }
            }

            return res;
        }

        /// <inheritdoc/>
        public IList<CommunicationInformation> PrepareUpdate(string targetName, bool updateSystem)
        {
            // An empty list is returned when there is no manager.
            var result = new List<CommunicationInformation>();
            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            if (tmInstance != null)
            {
                foreach (TransferManagerInterface.CommunicationInformation resultInfo in tmInstance.PrepareUpdate(targetName, updateSystem))
                {
                    // Each status is matched by its name, ignoring case. A name with no matching
                    // CommunicationReturnStatus member leaves status at the enum's default (value
                    // 0) because the TryParse result is ignored.
                    Enum.TryParse<CommunicationReturnStatus>(PrimitiveValueConverter.ConvertToString(resultInfo.Status), true, out CommunicationReturnStatus status);
                    result.Add(new CommunicationInformation(status, resultInfo.Informations));
                }
            }

            return result;
        }

        [CoverageExclude("Needs legacy installer.")]
        public CommunicationReturnStatus SwitchLegacyTarget(string targetBuildPath, string brandName, string targetName)
        {
            // Starts as FileTransferFailure, which is what an unknown installer code returns.
            LegacyInstaller legacyInstaller = TransferManagerInstanceProvider.GetLegacyInstaller(TargetModelsHelper.GetTargetOs(TargetModelsHelper.GetTargetModel(targetName)), targetName);

            CommunicationReturnStatus returnValue = CommunicationReturnStatus.FileTransferFailure;
            // Each known installer code maps to one return status. In every branch the transfer
            // core is cleared and the installer deleted, so a switch attempt always ends the
            // legacy session.
            switch (legacyInstaller.SwitchSystem())
            {
                case (uint)Installer.OK:
                    returnValue = CommunicationReturnStatus.Success;
                    break;
                case (uint)Installer.NBPVS:
                case (uint)Installer.TPNOK:
                    returnValue = CommunicationReturnStatus.Failed;
                    break;
                case (uint)Installer.NNNOK:
                    returnValue = CommunicationReturnStatus.ProcessCommandFailure;
                    break;
                case (uint)Installer.NDTSF:
                    returnValue = CommunicationReturnStatus.TransferExecutableNotFound;
                    break;
                case (uint)Installer.NNUOK:
                    returnValue = CommunicationReturnStatus.IncompleteUpdateRequiresResetOfTarget;
                    break;

                case (uint)Installer.ABC:
                    returnValue = CommunicationReturnStatus.SshTransferFailure;
                    break;
                default:
                    // The default branch does the same cleanup before returning
                    // FileTransferFailure.
                    TransferManagerInstanceProvider.TransferCore = null;
                    TransferManagerInstanceProvider.DeleteLegacyInstaller();
                    return returnValue;
            }

            // Clearing the core before deleting the installer matches the order used in the
            // default branch.
            TransferManagerInstanceProvider.TransferCore = null;
            TransferManagerInstanceProvider.DeleteLegacyInstaller();
            return returnValue;
        }

        /// <inheritdoc/>
        [CoverageExclude("Needs legacy installer, _core is null.")]
        public CommunicationReturnStatus UnprotectTarget(string userName, SecureString password, bool logOnRequired, string targetName, bool runningLegacy, SecurityVersions securityVersionCheck)
        {
            // ProcessCommandFailure is the result whenever no mapping below applies, including a
            // non-legacy target that is not connected.
            CommunicationReturnStatus status = CommunicationReturnStatus.ProcessCommandFailure;

            // An empty target name sends the request to the legacy installer even when
            // runningLegacy is false.
            if (!runningLegacy && !string.IsNullOrEmpty(targetName))
            {
                ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;
                status = GetStatusForConnectedTarget(userName, password, logOnRequired, targetName, securityVersionCheck, tmInstance, status);
            }
            else
            {
                // The legacy installer does its own logon check with the plain SecureString; no
                // hash is computed on this path.
                uint retVal = TransferManagerInstanceProvider.GetLegacyInstaller(TargetModelsHelper.GetTargetOs(TargetModelsHelper.GetTargetModel(targetName))
                    , targetName).UnprotectTarget(userName, password, logOnRequired);

                status = GetCommunicationReturnStatusForUnprotectedTarget(retVal, status);
            }

            return status;
        }

        private static CommunicationReturnStatus GetStatusForConnectedTarget(string userName, SecureString password, bool logOnRequired, string targetName, SecurityVersions securityVersionCheck, ITransferManager transferManager, CommunicationReturnStatus status)
        {
            // A missing manager or a disconnected target returns the incoming status unchanged.
            if (transferManager != null && transferManager.IsConnected(targetName))
            {
                // When logon is required, an empty user name is rejected before any hashing or
                // target contact.
                if (logOnRequired && string.IsNullOrEmpty(userName))
                {
                    status = CommunicationReturnStatus.LogonMachinePasswordRequired;
                }
                else
                {
                    string hashDec = string.Empty;

                    hashDec = GetHashCodeBasedOnSecurityVersion(password, securityVersionCheck, hashDec);

                    CommunicationStatus res = CommunicationStatus.CommunicationAuthenticationFailed;

                    // A hash result of "-" skips the target call, so res stays
                    // AuthenticationFailed and maps to ProcessCommandFailure.
                    if (hashDec != "-")
                    {
                        string brandName = TransferManagerInstanceProvider.BrandName;
                        res = transferManager.UnprotectTarget(userName, hashDec, logOnRequired, brandName, targetName);
                    }

                    // The manager's result is mapped to a return status; unmapped results keep the
                    // incoming status.
                    status = GetCommunicationReturnStatus(res, status);
                }
            }

            return status;
        }

        private static string GetHashCodeBasedOnSecurityVersion(SecureString password, SecurityVersions securityVersionCheck, string hashDec)
        {
            // V0 and V1 use the old hashing routine and V2 to V4 the current one; the incoming
            // hashDec value is overwritten in every branch that does not throw.
            switch (securityVersionCheck)
            {
                case SecurityVersions.V0:
                    hashDec = SecurityHelper.HashSecureStringOld(password);
                    break;
                case SecurityVersions.V1:
                    hashDec = SecurityHelper.HashSecureStringOld(password);
                    break;
                case SecurityVersions.V2:
                    hashDec = SecurityHelper.HashSecureString(password);
                    break;
                case SecurityVersions.V3:
                    hashDec = SecurityHelper.HashSecureString(password);
                    break;
                case SecurityVersions.V4:
                    hashDec = SecurityHelper.HashSecureString(password);
                    break;
                default:
                    // Any security version outside V0 to V4 throws instead of falling back to a
                    // hash.
                    throw new ArgumentOutOfRangeException(nameof(securityVersionCheck), securityVersionCheck, null);
            }

            return hashDec;
        }

        private static CommunicationReturnStatus GetCommunicationReturnStatusForUnprotectedTarget(uint retVal, CommunicationReturnStatus status)
        {
            // Maps installer codes for the legacy unprotect path; a code not listed returns the
            // status passed in unchanged.
            switch (retVal)
            {
                case (uint)Installer.NBPVS:
                case (uint)Installer.TPNOK:
                    status = CommunicationReturnStatus.ProcessCommandFailure;
                    break;
                case (uint)Installer.NNSI:
                    status = CommunicationReturnStatus.LogonMachinePasswordRequired;
                    break;
                case (uint)Installer.NNNOK:
                    status = CommunicationReturnStatus.LogonAttemptsExceeded;
                    break;
                case (uint)Installer.OK:
                    status = CommunicationReturnStatus.Success;
                    break;
                default:
                    return status;
            }

            return status;
        }

        private static CommunicationReturnStatus GetCommunicationReturnStatus(CommunicationStatus res, CommunicationReturnStatus status)
        {
            // Maps manager results for the connected-target unprotect path; note that an incorrect
            // CSRF token is reported as LogonAttemptsExceeded.
            switch (res)
            {
                case CommunicationStatus.CommunicationClaimsCsrfTokenIncorrect:
                    status = CommunicationReturnStatus.LogonAttemptsExceeded;
                    break;
                case CommunicationStatus.CommunicationClaimsMachinePasswordRequired:
                    status = CommunicationReturnStatus.LogonMachinePasswordRequired;
                    break;
                case CommunicationStatus.Success:
                    status = CommunicationReturnStatus.Success;
                    break;
                case CommunicationStatus.CommunicationClaimsAbcError:
                    status = CommunicationReturnStatus.BackupError;
                    break;
                case CommunicationStatus.CommunicationAuthenticationFailed:
                    status = CommunicationReturnStatus.ProcessCommandFailure;
                    break;
                // Unlisted results keep the caller's status, ProcessCommandFailure by default.
                default:
                    return status;
            }

            return status;
        }

        /// <inheritdoc/>
        public async Task<CommunicationReturnStatus> UpdateHmiTarget(string targetName, string applicationPath, IList<ActionResponse> response)
        {
            // The current target decides whether start and end notifications are raised here or
            // left to the manager's deployment events.
            var targetService = this._domainServiceProvider.GetService<ITargetService>();
            var currentTarget = await targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            var transferType = (TransferTypes)currentTarget.GetValue("Transfer.Type");

            // For file transfers this method itself raises deploy-started with progress 0 and type
            // "app" before calling Update.
            if (transferType == TransferTypes.File)
            {
                this.TransferDeployStartedEvent?.Invoke(
                    this,
                    new CommunicationEventArgs(
                        new Dictionary<string, string>())
                    {
                        TargetName = targetName,
                        TransferProgress = this._deployStartValue,
                        ErrorMessage = string.Empty,
                        Type = "app"
                    });
            }

            var actions = new List<KeyValuePair<RuntimeData, TransferAction>>();

            // A null or empty response list sends an empty action list to Update.
            if (response != null && response.Count > 0)
            {
                foreach (ActionResponse value in response)
                {
                    // Keys or values that do not parse fall back to each enum's default value (0),
                    // because the TryParse results are ignored.
                    Enum.TryParse(value.Key, true, out RuntimeData parsedAction);
                    Enum.TryParse(value.Value, true, out TransferAction parsedResult);

                    actions.Add(new KeyValuePair<RuntimeData, TransferAction>(parsedAction, parsedResult));
                }
            }

            ITransferManager tmInstance = TransferManagerInstanceProvider.TransferManager;

            // A missing manager or a false result from Update returns FileTransferFailure; in file
            // mode no deploy-ended event is then raised, so listeners see a start with no end.
            if (tmInstance?.Update(targetName, "HMI", applicationPath, actions) == true)
            {
                if (transferType == TransferTypes.File)
                {
                    this.TransferDeployEndedEvent?.Invoke(
                        this,
                        new CommunicationEventArgs(
                            new Dictionary<string, string>())
                        {
                            TargetName = targetName,
                            TransferProgress = _deploySuccessValue,
                            ErrorMessage = string.Empty,
                            Type = "app"
                        });
                }

                return CommunicationReturnStatus.Success;
            }

            return CommunicationReturnStatus.FileTransferFailure;
        }

        public CommunicationReturnStatus UploadHmiProject(string targetName)
        {
            return CommunicationReturnStatus.Success;
        }

        private void OnInstallerTransferSwitchProgressEvent(object sender, CommunicationEventArgs e)
        {
            // The installer's sender and arguments are passed on unchanged instead of being
            // rewrapped with this service as sender.
            TransferSwitchProgressEvent?.Invoke(sender, e);
        }

        private void _clientDisconnectedEvent(object sender, TargetEventArgs e)
        {
            // Stops polling only when a disconnect was requested; an unrequested client disconnect
            // leaves the timer running.
            if (this._waitForClientDisconnectedToStopTimer)
            {
                this._waitForClientDisconnectedToStopTimer = false;
                this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
            }

            // Listeners receive the failure value -100 with the fixed message "Disconnected".
            ClientDisconnectedEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = _downloadAndDeployFailureValue,
                ErrorMessage = "Disconnected",
                Type = e.Type
            });
        }

        private void _transferConnectionLostEvent(object sender, TargetEventArgs e)
        {
            // Connection loss is forwarded as a failure (-100) but does not stop the polling
            // timer.
            TransferConnectionLostEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = _downloadAndDeployFailureValue,
                ErrorMessage = "Connection lost",
                Type = e.Type
            });
        }

        /// <summary>
        /// Removes and disposes the target's progress timer so no more estimated ticks arrive,
        /// waits 300 ms, then reports 100 percent with the event's content type; a target with no
        /// entry is still reported as finished.
        /// </summary>
        private void _transferDeployEndedEvent(object sender, DeploymentEndedEventArgs e)
        {
            //// Get and Dispose timer
            if (this._dictDeployInfoByTargetName.TryRemove(e.TargetName, out DeployTargetInfo deployInfo))
            {
                deployInfo.DeployTimer.Dispose();
            }

            // Blocks the calling thread, which for events collected by CheckEvents is the
            // dispatcher thread.
            Thread.Sleep(MillisecondsTimeout);

            this.TransferDeployEndedEvent?.Invoke(
                this,
                    new CommunicationEventArgs(
                        new Dictionary<string, string>())
                    {
                        TargetName = e.TargetName,
                        TransferProgress = _deploySuccessValue,
                        ErrorMessage = string.Empty,
                        Type = e.Type
                    });
        }

        /// <summary>
        /// Runs on a thread-pool thread once per second for one target, whose name is passed as the
        /// timer state. It stops silently if the name is empty or the target has no entry in the
        /// deploy dictionary.
        /// </summary>
        private void _transferDeployProgressTimerEvent(object stateInfo)
        {
            //// stateInfo consist of target name
            string targetName = Convert.ToString(stateInfo, CultureInfo.InvariantCulture);

            // An empty name cannot be looked up in the dictionary, so the tick is ignored.
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }

            if (!this._dictDeployInfoByTargetName.TryGetValue(targetName, out DeployTargetInfo deployInfo))
            {
                return;
            }

            // Progress is the elapsed share of the estimate, rounded down: with an estimate of 40
            // s and 10.5 s elapsed, floor(10.5 / 40 × 100) = 26. An estimate of 0 gives infinity
            // after any elapsed time, which ends the timer on its first tick.
            double progressValue = Math.Floor(DateTime.Now.Subtract(deployInfo.StartTime).TotalSeconds / deployInfo.EstimatedDurationInSeconds * ProgressCount);

            // At 100 or more the timer is disposed but the entry stays in the dictionary until the
            // deploy-ended handler removes it, so 100 is never sent from here.
            if (progressValue >= ProgressCount)
            {
                deployInfo.DeployTimer.Dispose();

                return;
            }

            // The second lookup avoids reporting a target whose entry was removed between the
            // first read and now.
            if (this.TransferDeployProgressEvent != null && this._dictDeployInfoByTargetName.ContainsKey(targetName))
            {
                this.TransferDeployProgressEvent(
                    this,
                    new CommunicationEventArgs(
                        new Dictionary<string, string>())
                    {
                        TargetName = targetName,
                        TransferProgress = progressValue,
                        ErrorMessage = string.Empty,
                        Type = this._deployContentType
                    });
            }
        }

        /// <summary>
        /// Reports the start at progress 0, records the content type for later progress ticks,
        /// replaces any earlier timer for the same target, and then starts a new one-second
        /// progress timer.
        /// </summary>
        private void _transferDeployStartedEvent(object sender, DeploymentStartedEventArgs e)
        {
            this.TransferDeployStartedEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = this._deployStartValue,
                ErrorMessage = string.Empty,
                Type = e.Type
            });

            // Overwrites the type for all targets, because the field is shared.
            this._deployContentType = e.Type;

            //// Get and Dispose timer
            if (this._dictDeployInfoByTargetName.TryRemove(e.TargetName, out DeployTargetInfo deployInfo))
            {
                // Disposing the earlier timer before TryAdd keeps two timers from reporting the
                // same target when a deployment restarts.
                deployInfo.DeployTimer.Dispose();
            }

            // Both the first delay and the period are one second, so the first estimated tick
            // comes one second after the start.
            var deployStepInterval = new TimeSpan(0, 0, _deployStepIntervalSec);

            // TryAdd cannot meet an existing key here, since the entry was just removed, unless
            // another thread adds the same target in between.
            this._dictDeployInfoByTargetName.TryAdd(e.TargetName, new DeployTargetInfo
            {
                DeployTimer = new Timer(
                    this._transferDeployProgressTimerEvent,
                    e.TargetName,
                    deployStepInterval,
                    deployStepInterval),
                EstimatedDurationInSeconds = e.DeploymentEstimatedDurationInSeconds,
                StartTime = DateTime.Now
            });
        }

        /// <summary>
        /// A finished transfer is reported at 100, and the shared deploy content type is cleared
        /// afterwards.
        /// </summary>
        private void _transferEndedEvent(object sender, TargetEventArgs e)
        {
            this.TransferEndedEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = _downloadSuccessValue,
                ErrorMessage = string.Empty,
                Type = e.Type
            });

            // Clearing happens after listeners are notified, so they can still see the type in
            // progress ticks sent during the notification.
            this._deployContentType = string.Empty;
        }

        /// <summary>
        /// Transfer error event handler
        /// </summary>
        /// <param name="sender">caller instance</param>
        /// <param name="e">additional info</param>
        private void _transferErrorEvent(object sender, TransferErrorEventArgs e)
        {
            // Like the client-disconnected handler, this stops polling only after a requested
            // disconnect; other transfer errors leave it running.
            if (this._waitForClientDisconnectedToStopTimer)
            {
                this._waitForClientDisconnectedToStopTimer = false;
                this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
            }

            // The manager's error arguments become the event's dictionary, and the error text and
            // description are passed through with the failure value -100.
            this.TransferErrorEvent?.Invoke(this, new CommunicationEventArgs(e.ErrorArgs)
            {
                TargetName = e.TargetName,
                TransferProgress = _downloadAndDeployFailureValue,
                ErrorMessage = e.Error,
                Type = e.Type,
                Description = e.Description
            });
        }

        /// <summary>
        /// Each tick stops the timer, polls the manager once, then restarts it with the 300 ms
        /// interval, so a slow CheckEvents call cannot cause overlapping ticks.
        /// </summary>
        private void _transferManagerCheckEvents(object sender, EventArgs e)
        {
            this._dispatcherTimerForCheckingTransferManagerEvents.Stop();

            // A missing manager skips the poll but the timer is still restarted.
            TransferManagerInstanceProvider.TransferManager?.CheckEvents();

            this._dispatcherTimerForCheckingTransferManagerEvents.Interval = new TimeSpan(0, 0, 0, 0, _checkingTransferManagerEventsIntervalMiliSec);
            this._dispatcherTimerForCheckingTransferManagerEvents.Start();
        }

        private void _transferProgressEvent(object sender, DownloadProgressEventArgs e)
        {
            // The manager's own progress value is passed through unchanged, unlike the fixed
            // values used by the other handlers.
            this.TransferProgressEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = e.Progress,
                ErrorMessage = string.Empty,
                Type = e.Type
            });
        }

        private void _transferSocketFailureEvent(object sender, SocketErrorEventArgs e)
        {
            // With no download-progress listeners the socket error is dropped even if
            // deploy-progress listeners exist.
            if (this.TransferProgressEvent == null)
            {
                return;
            }

            EventHandler eventHandler = this.TransferProgressEvent;
            // A target with a deploy entry gets the error on the deploy-progress event; otherwise
            // it goes to the download-progress event.
            if (this._dictDeployInfoByTargetName.ContainsKey(e.TargetName))
            {
                eventHandler = this.TransferDeployProgressEvent;
            }

            // No Type is set, so listeners get the args' default type for socket errors.
            eventHandler?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = _downloadAndDeployFailureValue,
                ErrorMessage = e.Error
            });
        }

        private void _transferStartedEvent(object sender, TargetEventArgs e)
        {
            // Transfer start is always reported with progress 0 from the readonly start value.
            this.TransferStartedEvent?.Invoke(this, new CommunicationEventArgs(new Dictionary<string, string>())
            {
                TargetName = e.TargetName,
                TransferProgress = this._downloadStartValue,
                ErrorMessage = string.Empty,
                Type = e.Type
            });
        }

        /// <summary>
        /// Managed cleanup happens only when disposing is true; the finalizer path just marks the
        /// instance as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposedValue)
            {
                if (disposing)
                {
                    // Stopping and detaching Tick keeps a queued tick from calling CheckEvents on
                    // a released manager.
                    if(this._dispatcherTimerForCheckingTransferManagerEvents != null)
                    {
                        this._dispatcherTimerForCheckingTransferManagerEvents.Stop();
                        this._dispatcherTimerForCheckingTransferManagerEvents.Tick -= this._transferManagerCheckEvents;
                    }
                    // Each deploy timer is removed and disposed so no thread-pool callback keeps
                    // running after disposal.
                    foreach (var key in this._dictDeployInfoByTargetName.Keys)
                    {
                        //// Get and Dispose timer
                        if (this._dictDeployInfoByTargetName.TryRemove(key, out DeployTargetInfo deployInfo))
                        {
                            deployInfo.DeployTimer.Dispose();
                        }
                    }

                    // The shared manager is released for everyone, not just for this service.
                    ITransferManager transferManager = TransferManagerInstanceProvider.TransferManager;
                    this.DisposeEvents(transferManager);
                }

                this._disposedValue = true;
            }
        }

        private void DisposeEvents(ITransferManager transferManager)
        {
            if (transferManager != null)
            {
                transferManager.DownloadProgressEvent -= this._transferProgressEvent;
                transferManager.ConnectionLostEvent -= this._transferConnectionLostEvent;
                transferManager.DeploymentStartedEvent -= this._transferDeployStartedEvent;
                transferManager.DeploymentEndedEvent -= this._transferDeployEndedEvent;
                transferManager.SocketErrorEvent -= this._transferSocketFailureEvent;
                transferManager.TransferStartedEvent -= this._transferStartedEvent;
                transferManager.TransferEndedEvent -= this._transferEndedEvent;
                transferManager.ClientDisconnectedEvent -= this._clientDisconnectedEvent;
                transferManager.TransferErrorEvent -= this._transferErrorEvent;

                // Handlers are detached before Release, so no event raised during release reaches
                // this disposed instance.
                transferManager.Release();

                // Clearing the provider's instance makes later calls here, and elsewhere, see no
                // manager: most methods then return a failure status, and a few throw
                // InvalidOperationException.
                TransferManagerInstanceProvider.TransferManager = null;
            }
        }

        /// <summary>
        /// Runs the full managed cleanup once; later calls do nothing because of the disposed flag.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so it neither touches timers nor the shared manager.
        /// </summary>
        ~TransferService()
        {
            this.Dispose(disposing: false);
        }
    }
}
