using System;

namespace JaldeMex.SesuBrick
{
    /// <summary>
    /// Which update server a query goes to; FromRegistry reads the ServerURL value.
    /// </summary>
    public enum NotificationServer
    {
        Production,
        Preproduction,
        FromRegistry,
    }

    public enum Platform
    {
        DetectAutomatically,
        Windows32Bit,
        Windows64Bit,
    }

    public enum StartDownloadResult
    {
        Succeeded,
        UpdateIsCurrentlyDownloaded,
        MaxDownloadsInParallelReached,
        NoWorkerFree,
        LastWasAborted,
    }

    /// <summary>
    /// Stages of a download. The FNC_ stages have the values of the client's NotificationUpdateStage
    /// in the same order, so a client stage converts by a cast; the WORKER_ stages are the
    /// background worker's own.
    /// </summary>
    public enum DownloadStage
    {
        FNC_DOWNLOAD_START,
        FNC_DOWNLOAD_PROGRESS,
        FNC_DOWNLOAD_COMPLETE,
        FNC_DOWNLOAD_FAIL,
        FNC_EXECUTE_START,
        FNC_EXECUTE_COMPLETE,
        FNC_EXECUTE_FAIL,
        WORKER_EXCEPTION = 100,
        WORKER_ENDING,
        WORKER_DOWNLOAD_CANCELLED,
    }

    public enum UpdateType
    {
        Unknown,
        SingleFile,
        FileSync,
        Manifest,
        WebUpdate,
        Virtual,
    }

    public enum SecurityType
    {
        NotSigned,
        Signed,
    }

    /// <summary>
    /// High is the update windows' name for Critical: both stand for the same severity.
    /// </summary>
    public enum SeverityType
    {
        Normal,
        Critical,
        High = Critical,
    }

    /// <summary>
    /// Asked on each download progress callback; true slows the transfer down.
    /// </summary>
    public delegate bool DownloadThrottleCallback();

    /// <summary>
    /// What the user is told about one notification from the update server.
    /// </summary>
    public interface ISesuNotification
    {
        string Id { get; }
        string Title { get; }
        string Description { get; }
        SeverityType Severity { get; }
    }

    /// <summary>
    /// One update of a product as the update windows show and download it.
    /// </summary>
    public interface ISesuUpdate : ISesuNotification
    {
        string ProductName { get; }
        string ProductVersion { get; }
        UpdateType UpdateType { get; }
        long DownloadSize { get; }
    }
}
