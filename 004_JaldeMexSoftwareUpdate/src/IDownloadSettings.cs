/*
 * Exposes one read-only flag that tells whether automatic download is enabled.
 */
namespace JaldeMex.SoftwareUpdate
{
    public interface IDownloadSettings
    {
        bool IsCheckedAutomaticDownload { get; }
    }
}
