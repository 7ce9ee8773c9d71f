using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.PropertySystem;
using Newtonsoft.Json;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>
    /// A snapshot of the objects a backup names, written to a file of its own folder so that later changes of the objects
    /// do not reach it; an undo reads the objects back from it.
    /// </summary>
    public class BackupProvider
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        private readonly PropertyObjectBackupData _backupData;

        public BackupProvider(BackupData backupData)
        {
            _backupData = backupData as PropertyObjectBackupData
                ?? throw new ArgumentException("The backup of property objects needs their backup data.", nameof(backupData));
            BackupFolderPath = Path.Combine(Path.GetTempPath(), "Bellero", "Backup", Guid.NewGuid().ToString("N"));
        }

        /// <summary>The folder that holds this snapshot.</summary>
        public string BackupFolderPath { get; }

        private string BackupFilePath => Path.Combine(BackupFolderPath, "objects.json");

        /// <summary>Reads the objects from their service and writes them, replacing an earlier snapshot.</summary>
        public async Task CreateBackup(CancellationToken cancellationToken = default)
        {
            var objects = await _backupData.GetPropertyObjectsAsync(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);
            Directory.CreateDirectory(BackupFolderPath);
            File.WriteAllText(BackupFilePath, JsonConvert.SerializeObject(objects, Settings));
        }

        /// <summary>New copies of the objects of the snapshot; none when no snapshot was taken.</summary>
        public async IAsyncEnumerable<T> DeserializePropertyObjectsAsync<T>([EnumeratorCancellation] CancellationToken cancellationToken = default)
            where T : PropertyObject
        {
            if (!File.Exists(BackupFilePath))
            {
                yield break;
            }

            var objects = JsonConvert.DeserializeObject<List<PropertyObject>>(File.ReadAllText(BackupFilePath), Settings);
            foreach (var item in objects.OfType<T>())
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return item;
            }

            await Task.CompletedTask.ConfigureAwait(false);
        }

        /// <summary>Deletes the snapshot.</summary>
        public void CleanUp()
        {
            if (Directory.Exists(BackupFolderPath))
            {
                Directory.Delete(BackupFolderPath, true);
            }
        }
    }
}
