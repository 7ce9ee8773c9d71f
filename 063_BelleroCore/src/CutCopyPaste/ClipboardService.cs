using System;
using System.Threading.Tasks;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>
    /// The designer's own clipboard: it keeps the data copied last, within this process, until something else is copied.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        private readonly object _sync = new object();
        private ClipboardInfo _clipboardInfo;

        public ClipboardInfo GetClipboardInfo()
        {
            lock (_sync)
            {
                return _clipboardInfo;
            }
        }

        public Task Copy(BackupData backupData) => Store(backupData ?? throw new ArgumentNullException(nameof(backupData)));

        public Task Copy(IManifoldBackupData backupData) => Store(backupData ?? throw new ArgumentNullException(nameof(backupData)));

        private Task Store(object data)
        {
            lock (_sync)
            {
                _clipboardInfo = new ClipboardInfo(data);
            }

            return Task.CompletedTask;
        }
    }
}
