
/*
 * Names four download progress states, numbered 0 to 3 by their order.
 */
namespace Bellero.Modules.Download.Controllers
{
    public enum DownloadProgressStatus
    {
        Success,
        Error,
        Canceled,
        Complete
    };
}
