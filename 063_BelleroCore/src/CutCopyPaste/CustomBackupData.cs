using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Backup data that writes its objects to a backup folder itself (as the service that holds them stores them).</summary>
    public abstract class CustomBackupData : BackupData
    {
        /// <summary>The kind of the objects backed up.</summary>
        public virtual ObjectType ObjectType { get; set; }

        /// <summary>Writes the objects into <paramref name="backUpFolderPath"/>.</summary>
        public abstract Task TakeBackUpAsync(string backUpFolderPath, CancellationToken cancellationToken = default);

        /// <summary>What the backup tells of its objects beside them (the backup data of the other kinds keep it too).</summary>
        public virtual Dictionary<string, string> Metadata { get; set; }
    }
}
