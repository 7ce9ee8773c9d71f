// Stand-in for TransferManagerInterface (see TransferTypes.cs): the transfer manager, which the
// download module loads from the application folder, and the data of one connection.
using System;
using System.Collections.Generic;

namespace TransferManagerInterface
{
    /// <summary>The panel to connect to and the project to send it.</summary>
    public class ConnectionInformation
    {
        public ConnectionInformation(string targetName, string ipAddress, string projectId, DateTime connectionTime, string userName, string brandName,
            uint targetModel, TransferTypes transferType, string transferPath, TargetOS targetOs, string applicationPath)
        {
            TargetName = targetName;
            IpAddress = ipAddress;
            ProjectId = projectId;
            ConnectionTime = connectionTime;
            UserName = userName;
            BrandName = brandName;
            TargetModel = targetModel;
            TransferType = transferType;
            TransferPath = transferPath;
            TargetOs = targetOs;
            ApplicationPath = applicationPath;
        }

        public string TargetName { get; }
        public string IpAddress { get; }
        public string ProjectId { get; }
        public DateTime ConnectionTime { get; }
        public string UserName { get; }
        public string BrandName { get; }
        public uint TargetModel { get; }
        public TransferTypes TransferType { get; }

        /// <summary>The folder a file transfer writes to.</summary>
        public string TransferPath { get; }
        public TargetOS TargetOs { get; }

        /// <summary>The built application to send.</summary>
        public string ApplicationPath { get; }
    }

    /// <summary>Connects to panels, sends them projects and reports what happens through its events (raised by CheckEvents).</summary>
    public interface ITransferManager
    {
        event EventHandler<DownloadProgressEventArgs> DownloadProgressEvent;
        event EventHandler<TargetEventArgs> ConnectionLostEvent;
        event EventHandler<DeploymentStartedEventArgs> DeploymentStartedEvent;
        event EventHandler<DeploymentEndedEventArgs> DeploymentEndedEvent;
        event EventHandler<SocketErrorEventArgs> SocketErrorEvent;
        event EventHandler<TargetEventArgs> TransferStartedEvent;
        event EventHandler<TargetEventArgs> TransferEndedEvent;
        event EventHandler<TargetEventArgs> ClientDisconnectedEvent;
        event EventHandler<TransferErrorEventArgs> TransferErrorEvent;

        void Initialize(List<string> logPaths);
        void CheckEvents();
        void Release();
        CommunicationStatus Connect(ConnectionInformation connectionInformation, bool isInstall);
        bool IsConnected(string targetName);
        bool Disconnect(string targetName);
        CommunicationInformation CheckSystemVersion(string targetName);
        CommunicationStatus CheckProjectProtection(string targetName);
        int CheckSecurityVersion(string targetName);
        CommunicationStatus UnprotectTarget(string userName, string passwordHash, bool logOnRequired, string brandName, string targetName);
        bool CreateNetworkSettingsFile(List<Dictionary<string, object>> settingList);
        IList<CommunicationInformation> PrepareUpdate(string targetName, bool updateSystem);
        IList<CommunicationInformation> ExportRuntimeData(string targetName);
        bool Update(string targetName, string contentType, string applicationPath, List<KeyValuePair<RuntimeData, TransferAction>> actions);
        bool CancelDownload(string targetName);
    }
}
