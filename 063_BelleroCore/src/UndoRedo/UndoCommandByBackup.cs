using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Newtonsoft.Json;

namespace Bellero.Core.UndoRedo
{
    /// <summary>The names of the files an undo step keeps in its backup folder.</summary>
    public static class UndoRedoConstants
    {
        /// <summary>The backed-up objects of a step.</summary>
        public const string UndoRedoDataTempFileName = "UndoRedoData.json";
    }

    /// <summary>Writes and reads the objects of a backup as JSON text, with the types of the objects.</summary>
    public static class JsonTextParser
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ContractResolver = new TypedObjectValueContractResolver(),
        };

        public static void SerializeToFile<T>(T value, string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath) ?? ".");
            File.WriteAllText(filePath, JsonConvert.SerializeObject(value, typeof(T), Settings));
        }

        public static T DeserializeFromFile<T>(this string filePath) => JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath), Settings);
    }

    /// <summary>
    /// An add or delete of objects of type <typeparamref name="TModel"/> whose opposite brings them back from a backup: before
    /// the objects are deleted they are written to <see cref="UndoRedoConstants.UndoRedoDataTempFileName"/> in
    /// <see cref="BackupFolderPath"/>, from which <see cref="Add"/> adds them again.
    /// </summary>
    public abstract class UndoCommandByBackup<TModel> : UndoCommand where TModel : class
    {
        protected UndoCommandByBackup(IServiceBase serviceBase, BackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, undoActionType)
        {
            Backup = backupData ?? throw new ArgumentNullException(nameof(backupData));
            BackupFolderPath = Path.Combine(Path.GetTempPath(), "Bellero", "Backup", Guid.NewGuid().ToString("N"));
        }

        /// <summary>The folder of this step's backup.</summary>
        protected string BackupFolderPath { get; }

        protected BackupData Backup { get; }

        protected override ICollection<Guid> ChangedIds => (Backup as BackupDataWithIds)?.Ids ?? new List<Guid>();

        /// <summary>Adds the objects (the first time the given ones, later those of the backup).</summary>
        protected abstract Task<bool> Add(CancellationToken cancellationToken);

        /// <summary>Deletes the objects.</summary>
        protected abstract Task<bool> Delete(CancellationToken cancellationToken);

        /// <summary>Writes the objects of the backup data to the backup folder, then deletes them.</summary>
        protected async Task<bool> BackupAndDeleteAsync(CancellationToken cancellationToken)
        {
            if (Backup is NonPropertyObjectBackupData backupData)
            {
                var objects = await backupData.GetPropertyObjectsAsync(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                JsonTextParser.SerializeToFile(objects.OfType<TModel>().ToList(), Path.Combine(BackupFolderPath, UndoRedoConstants.UndoRedoDataTempFileName));
            }

            return await Delete(cancellationToken).ConfigureAwait(true);
        }

        protected override void InternalCleanUp()
        {
            if (Directory.Exists(BackupFolderPath))
            {
                Directory.Delete(BackupFolderPath, true);
            }
        }
    }

    /// <summary>Adds objects: redo adds them, undo backs them up and deletes them.</summary>
    public abstract class AddUndoCommandByBackup<TModel> : UndoCommandByBackup<TModel> where TModel : class
    {
        protected AddUndoCommandByBackup(IServiceBase serviceBase, BackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, backupData, undoActionType)
        {
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) => Add(cancellationToken);

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => BackupAndDeleteAsync(cancellationToken);
    }

    /// <summary>Deletes objects: redo backs them up and deletes them, undo adds them again from the backup.</summary>
    public abstract class DeleteUndoCommandByBackup<TModel> : UndoCommandByBackup<TModel> where TModel : class
    {
        protected DeleteUndoCommandByBackup(IServiceBase serviceBase, BackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, backupData, undoActionType)
        {
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) => BackupAndDeleteAsync(cancellationToken);

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => Add(cancellationToken);
    }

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

        /// <summary>Deletes the folder of the last backup.</summary>
        protected override void InternalCleanUp()
        {
            if (BackupFolderPath != null && Directory.Exists(BackupFolderPath))
            {
                Directory.Delete(BackupFolderPath, true);
            }
        }
    }
}
