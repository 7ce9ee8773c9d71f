namespace Bellero.Modules.Download
{
    /// <summary>The state of one download run as the download controller follows it.</summary>
    public enum DownloadProgressStatus
    {
        Default,
        DownloadFailed,
        DownloadCanceled,
        DownloadCompleted,
    }
}
