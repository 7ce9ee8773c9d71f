namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// A file dialog of an export or import, which tells afterwards whether the file could not be used.
    /// </summary>
    public interface IExportDialog
    {
        bool IsFailed { get; set; }
    }
}
