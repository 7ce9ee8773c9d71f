/*
 * Keeps the data copied last so a later paste can read it back. Copy rejects null. Store wraps the
 * data in a ClipboardInfo and, when a property-object serializer can be resolved and the data
 * holds property-object backup data, writes the copied objects to JSON files in a fresh temporary
 * folder. Each property-object backup of a manifold copy goes to a file of its own. Only after all
 * writes finish is the new info published under the lock, where GetClipboardInfo reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.Serialization;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>
    /// The designer's own clipboard: it keeps the data copied last, within this process, until something else is copied. The copied
    /// property objects are written to a file a paste reads them from; objects copied with them (the variables their bindings name)
    /// go to a file of their own kind each.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        /// <summary>
        /// Guards _clipboardInfo, which Store replaces and GetClipboardInfo reads from any thread.
        /// </summary>
        private readonly object _sync = new object();
        private readonly IUIServiceProvider _uiServiceProvider;
        private ClipboardInfo _clipboardInfo;

        public ClipboardService(IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider;
        }

        public ClipboardInfo GetClipboardInfo()
        {
            lock (_sync)
            {
                return _clipboardInfo;
            }
        }

        public Task Copy(BackupData backupData) => Store(backupData ?? throw new ArgumentNullException(nameof(backupData)));

        public Task Copy(IManifoldBackupData backupData) => Store(backupData ?? throw new ArgumentNullException(nameof(backupData)));

        private async Task Store(object data)
        {
            var clipboardInfo = new ClipboardInfo(data);
            // A new GUID per copy keeps each copy's files apart from those of earlier copies.
            var folder = Path.Combine(Path.GetTempPath(), "Bellero", "Clipboard", Guid.NewGuid().ToString("N"));
            var serializer = _uiServiceProvider?.Resolve<IDomainServiceProvider>()?.GetService<IPropertyObjectSerializer>();
            // Without a serializer or property-object data, the info is still stored, but
            // ClipboardFilePath stays null and no paths are added.
            if (serializer != null && clipboardInfo.ClipboardData != null)
            {
                Directory.CreateDirectory(folder);
                clipboardInfo.ClipboardFilePath = await WriteAsync(serializer, clipboardInfo.ClipboardData, folder).ConfigureAwait(true);
                foreach (var backup in ((data as ManifoldBackupData)?.BackupDataList ?? Enumerable.Empty<BackupData>()).OfType<PropertyObjectBackupData>())
                {
                    clipboardInfo.ManifoldClipboardFilePaths[backup.ObjectType] = await WriteAsync(serializer, backup, folder).ConfigureAwait(true);
                }
            }

            // Publishing last means a reader never sees paths whose files are not yet written.
            lock (_sync)
            {
                _clipboardInfo = clipboardInfo;
            }
        }

        private static async Task<string> WriteAsync(IPropertyObjectSerializer serializer, PropertyObjectBackupData backupData, string folder)
        {
            // Each file is named by the kind of its objects.
            var filePath = Path.Combine(folder, backupData.ObjectType + ".json");
            var objects = await backupData.GetPropertyObjectsAsync().ToListAsync().ConfigureAwait(true);
            await serializer.SerializeAllAsync(objects, filePath).ConfigureAwait(true);
            return filePath;
        }
    }
}
