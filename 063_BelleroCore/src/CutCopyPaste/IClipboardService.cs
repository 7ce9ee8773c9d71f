using System.Threading.Tasks;

namespace Bellero.Core.CutCopyPaste
{
    public interface IClipboardService
    {
        /// <summary>What the clipboard holds, or null when it holds nothing the editors know.</summary>
        ClipboardInfo GetClipboardInfo();

        Task Copy(BackupData backupData);

        Task Copy(IManifoldBackupData backupData);
    }
}
