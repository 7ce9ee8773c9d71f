// Stand-in for the FlxDotNetClient library, the update/licence server's .NET client: the update
// notifications a product gets from the server. Written from the callers in JaldeMex.SesuBrick;
// the stand-in server never has an update, so no notification is ever created.
using System;
using System.Collections.Generic;

namespace FlxDotNetClient
{
    public enum NotificationSeverity
    {
        Normal,
        Critical,
    }

    public enum NotificationPackageType
    {
        Unknown,
        Single,
        FileSync,
        Manifest,
        WebUpdate,
    }

    public enum NotificationUpdateStage
    {
        DOWNLOAD_START,
        DOWNLOAD_PROGRESS,
        DOWNLOAD_COMPLETE,
        DOWNLOAD_FAIL,
        EXECUTE_START,
        EXECUTE_COMPLETE,
        EXECUTE_FAIL,
    }

    public enum NotificationUpdateStatus
    {
        Continue,
        Abort,
    }

    public delegate NotificationUpdateStatus NotificationUpdateCallback(NotificationUpdateStage stage,
        long currentSize, long totalSize, INotificationUpdate update, Exception exc);

    public interface INotification
    {
        string ID { get; }
        string Title { get; }
        string Description { get; }
    }

    public interface INotificationUpdate : INotification
    {
        string ProductCode { get; }
        string ProductName { get; }
        string ProductDisplayName { get; }
        string ProductVersion { get; }
        string SecurityType { get; }
        string AvailabilityDate { get; }
        string AdditionalInfoURL { get; }
        NotificationSeverity Severity { get; }
        string DownloadURL { get; }
        long DownloadSize { get; }
        string AdditionalInstallInstructions { get; }
        NotificationPackageType PackageType { get; }

        void Download(string targetFolderPath, string targetFileName, NotificationUpdateCallback callback, IComm comm);
        void DownloadAndExecute(string targetFolderPath, string targetFileName, NotificationUpdateCallback callback, IComm comm);
    }

    /// <summary>A downloaded file whose signature did not verify.</summary>
    public class InvalidSignatureException : Exception
    {
        public InvalidSignatureException(string message) : base(message) { }
    }
}
