// Stand-in for the panel-transfer library's transfer manager (TransferManager_x64.dll, which the
// download module loads from the application folder; it implements TransferManagerInterface).
// No panel is reached: the folder named by the appSetting "PanelTransferFolder" (relative to the
// application folder) plays the panels, one subfolder per panel name. A panel answers only when
// that folder exists; an update copies what the code sends into the panel's subfolder (a file
// transfer into the transfer path the code gives), and the transfer events follow on CheckEvents.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace TransferManagerInterface
{
    public class TransferManager : ITransferManager
    {
        /// <summary>The appSetting that names the folder standing for the panels.</summary>
        public const string PanelFolderSetting = "PanelTransferFolder";

        private readonly Dictionary<string, ConnectionInformation> _connections = new Dictionary<string, ConnectionInformation>();
        private readonly Queue<Action> _pendingEvents = new Queue<Action>();

        public event EventHandler<DownloadProgressEventArgs> DownloadProgressEvent;
        public event EventHandler<TargetEventArgs> ConnectionLostEvent;
        public event EventHandler<DeploymentStartedEventArgs> DeploymentStartedEvent;
        public event EventHandler<DeploymentEndedEventArgs> DeploymentEndedEvent;
        public event EventHandler<SocketErrorEventArgs> SocketErrorEvent;
        public event EventHandler<TargetEventArgs> TransferStartedEvent;
        public event EventHandler<TargetEventArgs> TransferEndedEvent;
        public event EventHandler<TargetEventArgs> ClientDisconnectedEvent;
        public event EventHandler<TransferErrorEventArgs> TransferErrorEvent;

        public void Initialize(List<string> logPaths)
        {
        }

        /// <summary>Raises the events queued since the last call, on the caller's thread.</summary>
        public void CheckEvents()
        {
            while (_pendingEvents.Count > 0)
            {
                _pendingEvents.Dequeue()();
            }
        }

        public void Release()
        {
            _connections.Clear();
            _pendingEvents.Clear();
        }

        public CommunicationStatus Connect(ConnectionInformation connectionInformation, bool isInstall)
        {
            string panelFolder = PanelFolder;
            if (panelFolder == null || !Directory.Exists(panelFolder))
            {
                _pendingEvents.Enqueue(() => SocketErrorEvent?.Invoke(this, new SocketErrorEventArgs { TargetName = connectionInformation.TargetName, Error = "No answer" }));
                return CommunicationStatus.Error;
            }

            _connections[connectionInformation.TargetName] = connectionInformation;
            return CommunicationStatus.Success;
        }

        public bool IsConnected(string targetName) => targetName != null && _connections.ContainsKey(targetName);

        public bool Disconnect(string targetName)
        {
            if (!_connections.Remove(targetName))
            {
                return false;
            }

            _pendingEvents.Enqueue(() => ClientDisconnectedEvent?.Invoke(this, new TargetEventArgs { TargetName = targetName }));
            return true;
        }

        public CommunicationInformation CheckSystemVersion(string targetName) =>
            new CommunicationInformation(IsConnected(targetName) ? CommunicationStatus.CommunicationSystemVersionsEqual : CommunicationStatus.Error, new List<string>());

        /// <summary>The panel holds no protected project: the check passes once connected.</summary>
        public CommunicationStatus CheckProjectProtection(string targetName) =>
            IsConnected(targetName) ? CommunicationStatus.Success : CommunicationStatus.Error;

        /// <summary>The panel holds no security data: the lowest version.</summary>
        public int CheckSecurityVersion(string targetName) => 0;

        /// <summary>The panel is not protected: any user is let in once connected.</summary>
        public CommunicationStatus UnprotectTarget(string userName, string passwordHash, bool logOnRequired, string brandName, string targetName) =>
            IsConnected(targetName) ? CommunicationStatus.Success : CommunicationStatus.CommunicationAuthenticationFailed;

        public bool CreateNetworkSettingsFile(List<Dictionary<string, object>> settingList) => settingList != null;

        /// <summary>The panel keeps no runtime data, so no decision is asked for.</summary>
        public IList<CommunicationInformation> PrepareUpdate(string targetName, bool updateSystem) => new List<CommunicationInformation>();

        public IList<CommunicationInformation> ExportRuntimeData(string targetName) => new List<CommunicationInformation>();

        /// <summary>Copies the application (a folder or a file) to the panel; false when the panel is not connected or the copy fails.</summary>
        public bool Update(string targetName, string contentType, string applicationPath, List<KeyValuePair<RuntimeData, TransferAction>> actions)
        {
            if (!_connections.TryGetValue(targetName ?? string.Empty, out ConnectionInformation connection))
            {
                return false;
            }

            string destination = connection.TransferType == TransferTypes.File
                ? connection.TransferPath
                : Path.Combine(PanelFolder, targetName);
            try
            {
                Copy(applicationPath, destination);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
            {
                _pendingEvents.Enqueue(() => TransferErrorEvent?.Invoke(this, new TransferErrorEventArgs
                {
                    TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData), Error = exception.Message, ErrorArgs = new Dictionary<string, string>()
                }));
                return false;
            }

            if (connection.TransferType != TransferTypes.File)
            {
                _pendingEvents.Enqueue(() => TransferStartedEvent?.Invoke(this, new TargetEventArgs { TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData) }));
                _pendingEvents.Enqueue(() => DownloadProgressEvent?.Invoke(this, new DownloadProgressEventArgs { TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData), Progress = 100 }));
                _pendingEvents.Enqueue(() => TransferEndedEvent?.Invoke(this, new TargetEventArgs { TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData) }));
                _pendingEvents.Enqueue(() => DeploymentStartedEvent?.Invoke(this, new DeploymentStartedEventArgs { TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData), DeploymentEstimatedDurationInSeconds = 1 }));
                _pendingEvents.Enqueue(() => DeploymentEndedEvent?.Invoke(this, new DeploymentEndedEventArgs { TargetName = targetName, Type = nameof(TransferContentTypes.ApplicationData) }));
            }

            return true;
        }

        public bool CancelDownload(string targetName) => IsConnected(targetName);

        /// <summary>The folder the setting names, relative to the application folder; null when the setting is missing.</summary>
        private static string PanelFolder
        {
            get
            {
                string setting = ConfigurationManager.AppSettings[PanelFolderSetting];
                return string.IsNullOrEmpty(setting) ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting);
            }
        }

        private static void Copy(string source, string destination)
        {
            if (File.Exists(source))
            {
                Directory.CreateDirectory(destination);
                File.Copy(source, Path.Combine(destination, Path.GetFileName(source)), true);
                return;
            }

            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(destination, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
