using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// A step whose undo or redo brings objects back from a backup folder: <see cref="CreateBackup"/> writes the objects
    /// of its <see cref="BackupData"/> into a new folder, which <see cref="BackupFolderPath"/> names until the next backup.
    /// </summary>
    public abstract class UndoCommandByBackup : UndoCommand
    {
        protected UndoCommandByBackup(IServiceBase serviceBase, BackupData backupData, UndoableAction undoActionType = UndoableAction.Add)
            : base(serviceBase, undoActionType)
        {
            BackupData = backupData ?? throw new ArgumentNullException(nameof(backupData));
        }

        protected BackupData BackupData { get; }

        /// <summary>The folder of the last backup; null before the first.</summary>
        protected string BackupFolderPath { get; private set; }

        protected virtual string ModuleDescriptionSingular => string.Empty;

        protected virtual string ModuleDescriptionPlural => string.Empty;

        /// <summary>Writes the objects of the backup data into a new folder and returns its path.</summary>
        protected async Task<string> CreateBackup()
        {
            var customBackupData = BackupData as CustomBackupData
                ?? throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "{0} does not write its objects to a folder.", BackupData.GetType().Name));

            var folderPath = Path.Combine(Path.GetTempPath(), "Bellero", "Backup", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folderPath);
            await customBackupData.TakeBackUpAsync(folderPath).ConfigureAwait(true);
            BackupFolderPath = folderPath;
            return folderPath;
        }
    }
}
