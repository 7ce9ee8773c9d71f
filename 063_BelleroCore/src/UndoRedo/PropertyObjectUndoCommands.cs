using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Localization;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// An add or a delete of property objects whose undo brings the objects back from a backup:
    /// "Add Variable Motor1" for one object, "Add 3 Variables" for several.
    /// </summary>
    public abstract class PropertyObjectUndoCommandByBackup<T> : UndoCommand where T : PropertyObject
    {
        private readonly BackupProvider _backupProvider;

        protected PropertyObjectUndoCommandByBackup(IServiceBase serviceBase, PropertyObjectBackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, undoActionType)
        {
            PropertyObjectBackupData = backupData ?? throw new ArgumentNullException(nameof(backupData));
            _backupProvider = new BackupProvider(backupData);
        }

        public override string CommandDescription
        {
            get
            {
                var action = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", ActionLabelKey);
                return Count == 1
                    ? string.Join(" ", new[] { action, ModuleDescriptionSingular, ItemDescription }.Where(s => !string.IsNullOrEmpty(s)))
                    : string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", action, Count, ModuleDescriptionPlural);
            }
        }

        protected PropertyObjectBackupData PropertyObjectBackupData { get; }

        /// <summary>The same backup data as <see cref="PropertyObjectBackupData"/>.</summary>
        protected PropertyObjectBackupData BackupData => PropertyObjectBackupData;

        protected virtual int Count => PropertyObjectBackupData.Ids?.Count ?? 0;

        protected virtual string ModuleDescriptionSingular => string.Empty;

        protected virtual string ModuleDescriptionPlural => string.Empty;

        /// <summary>The name of the object when the step has one.</summary>
        protected virtual string ObjectName => string.Empty;

        protected virtual string ItemDescription => ObjectName;

        protected override ICollection<Guid> ChangedIds => PropertyObjectBackupData.Ids ?? new List<Guid>();

        protected BackupProvider BackupProvider => _backupProvider;

        private string ActionLabelKey
        {
            get
            {
                switch (UndoActionType)
                {
                    case UndoableAction.Paste:
                    case UndoableAction.ActionPaste:
                        return "BTN_PASTE_LABEL";
                    case UndoableAction.Cut:
                    case UndoableAction.ActionCut:
                        return "BTN_CUT_LABEL";
                    case UndoableAction.Delete:
                    case UndoableAction.Remove:
                        return "BTN_REMOVE_LABEL";
                    default:
                        return "BTN_ADD_LABEL";
                }
            }
        }

        public override void CleanUp()
        {
            _backupProvider.CleanUp();
            base.CleanUp();
        }

        /// <summary>Adds <paramref name="models"/> through the service.</summary>
        protected virtual Task<ChangeInfoCollection> AddAsync(IList<T> models, CancellationToken cancellationToken = default) =>
            ServiceBase.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.BackupAndKeepIds) { IgnoreLimits = true }, cancellationToken);

        /// <summary>Deletes the objects with <paramref name="ids"/> through the service.</summary>
        protected virtual Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default) =>
            ServiceBase.DeleteRangeAsync(ids, cancellationToken);

        /// <summary>New copies of the objects of the backup.</summary>
        protected IAsyncEnumerable<TObject> DeserializePropertyObjectsAsync<TObject>(CancellationToken cancellationToken = default) where TObject : PropertyObject =>
            _backupProvider.DeserializePropertyObjectsAsync<TObject>(cancellationToken);

        /// <summary>Backs the objects up, then deletes them.</summary>
        protected async Task<bool> BackupAndDeleteAsync(CancellationToken cancellationToken)
        {
            await _backupProvider.CreateBackup(cancellationToken).ConfigureAwait(true);
            var changes = await DeleteAsync(PropertyObjectBackupData.Ids, cancellationToken).ConfigureAwait(true);
            await PerformObjectSelectionAsync(ChangeType.Delete, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }

        /// <summary>Adds the objects of the backup again, with their ids.</summary>
        protected async Task<bool> RestoreAsync(CancellationToken cancellationToken)
        {
            var models = await DeserializePropertyObjectsAsync<T>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
            var changes = await AddAsync(models, cancellationToken).ConfigureAwait(true);
            await PerformObjectSelectionAsync(ChangeType.New, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }
    }

    /// <summary>
    /// Adds new objects; the first redo adds the given models and learns their ids from the service, the undo backs them up and
    /// deletes them, and a later redo adds the backup again.
    /// </summary>
    public abstract class AddPropertyObjectUndoCommandByBackup<T> : PropertyObjectUndoCommandByBackup<T> where T : PropertyObject
    {
        private IList<T> _models;

        protected AddPropertyObjectUndoCommandByBackup(IServiceBase serviceBase, IList<T> models, PropertyObjectBackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, backupData, undoActionType)
        {
            _models = models ?? throw new ArgumentNullException(nameof(models));
        }

        protected override int Count => _models?.Count ?? _descriptionCount ?? base.Count;

        protected override string ObjectName => _models?.Count == 1 ? GetObjectName(_models[0]) : _descriptionName ?? base.ObjectName;

        /// <summary>True until the first redo (the step done for the first time) has finished.</summary>
        protected bool IsInitialExecution => _models != null;

        /// <summary>The name the description shows for <paramref name="model"/>.</summary>
        protected virtual string GetObjectName(T model) => model?.Name;

        /// <summary>Adds <paramref name="models"/> through the service, which reports its progress to <see cref="OnProgressChanged"/>.</summary>
        protected override Task<ChangeInfoCollection> AddAsync(IList<T> models, CancellationToken cancellationToken = default) =>
            ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(IsInitialExecution ? AddOperationOption : AddOperationOption.BackupAndKeepIds)
                {
                    IgnoreLimits = !IsInitialExecution,
                    ProgressReporter = new ProgressReporter(OnProgressChanged),
                },
                cancellationToken);

        /// <summary>Shows the progress of the add in the application's progress window.</summary>
        protected virtual void OnProgressChanged(ProgressEventArgs progressEventArgs)
        {
            var progressService = UIServiceProvider.Instance?.Resolve<IApplicationService>()?.ProgressService;
            progressService?.UpdateProgress(progressEventArgs.Value, progressEventArgs.Message);
        }

        /// <summary>The ids of the objects of this step's kind that the service reports as new.</summary>
        protected virtual IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes) =>
            changes?.GetChanges(ChangeType.New)?.Where(c => c.ObjectType == ObjectType).Select(c => c.ObjectId).ToList();

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) => RedoCoreAsync(cancellationToken);

        protected virtual async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            if (_models == null)
            {
                return await RestoreAsync(cancellationToken).ConfigureAwait(true);
            }

            var changes = await AddAsync(_models, cancellationToken).ConfigureAwait(true);
            // An add that the service or a limit refused changes nothing, and is kept as no step.
            if (changes?.Any() != true)
            {
                return false;
            }

            var ids = GetAddedIdsFromChangeCollection(changes);
            if (ids != null && ids.Count > 0)
            {
                PropertyObjectBackupData.Ids = ids;
            }
            else if (PropertyObjectBackupData.Ids == null || PropertyObjectBackupData.Ids.Count == 0)
            {
                PropertyObjectBackupData.Ids = _models.Select(m => m.UniqueId).ToList();
            }

            // From now on the objects come back from the backup the undo takes.
            _models = null;
            await PerformObjectSelectionAsync(ChangeType.New, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => BackupAndDeleteAsync(cancellationToken);

        /// <summary>How the service adds the given models the first time.</summary>
        protected AddOperationOption AddOperationOption { get; set; } = AddOperationOption.None;

        private int? _descriptionCount;

        private string _descriptionName;

        /// <summary>The models of the first execution; null once the objects come back from the backup.</summary>
        protected IList<T> Models => _models;

        /// <summary>Adds <paramref name="models"/> through the service; a restore (<paramref name="ignoreLimits"/>) keeps their ids and passes the limits.</summary>
        protected Task<ChangeInfoCollection> AddAsync(IList<T> models, bool ignoreLimits, CancellationToken cancellationToken = default) =>
            ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(ignoreLimits ? AddOperationOption.BackupAndKeepIds : AddOperationOption)
                {
                    IgnoreLimits = ignoreLimits,
                    ProgressReporter = new ProgressReporter(OnProgressChanged),
                },
                cancellationToken);

        /// <summary>Writes the ids the service gave the added objects into the backup; from then on the objects come back from it.</summary>
        protected virtual void UpdateBackupIdsFromChangeInfo(ChangeInfoCollection changes)
        {
            var ids = GetAddedIdsFromChangeCollection(changes);
            if (ids != null && ids.Count > 0)
            {
                PropertyObjectBackupData.Ids = ids;
            }

            _models = null;
        }

        /// <summary>Keeps the count and, for one model, the name that the description shows.</summary>
        protected void SetDescriptionCountAndName(IList<T> models)
        {
            _descriptionCount = models?.Count;
            _descriptionName = models?.Count == 1 ? GetObjectName(models[0]) : null;
        }
    }

    /// <summary>
    /// Inserts new objects at a place of their list (from an order on) instead of at its end; the undo backs them up and deletes
    /// them, a later redo inserts the backup at the same place again.
    /// </summary>
    public abstract class InsertPropertyObjectUndoCommandByBackup<T> : AddPropertyObjectUndoCommandByBackup<T> where T : PropertyObject
    {
        private readonly long _startingOrderForInsert;

        protected InsertPropertyObjectUndoCommandByBackup(IServiceBase serviceBase, IList<T> models, long startingOrderForInsert, PropertyObjectBackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, models, backupData, undoActionType)
        {
            _startingOrderForInsert = startingOrderForInsert;
        }

        /// <summary>Inserts <paramref name="models"/> from <paramref name="startingOrderForInsert"/> on through the service.</summary>
        protected abstract Task<ChangeInfoCollection> InsertAsync(IList<T> models, long startingOrderForInsert, AddOperationOption operationOption = AddOperationOption.None, CancellationToken cancellationToken = default);

        protected override Task<ChangeInfoCollection> AddAsync(IList<T> models, CancellationToken cancellationToken = default) =>
            InsertAsync(models, _startingOrderForInsert, IsInitialExecution ? AddOperationOption : AddOperationOption.BackupAndKeepIds, cancellationToken);
    }

    /// <summary>Deletes objects; the redo backs them up and deletes them, the undo adds the backup again.</summary>
    public abstract class DeletePropertyObjectUndoCommandByBackup<T> : PropertyObjectUndoCommandByBackup<T> where T : PropertyObject
    {
        protected DeletePropertyObjectUndoCommandByBackup(IServiceBase serviceBase, PropertyObjectBackupData backupData, UndoableAction undoActionType)
            : base(serviceBase, backupData, undoActionType)
        {
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) => RedoCoreAsync(cancellationToken);

        protected virtual Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default) => BackupAndDeleteAsync(cancellationToken);

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => Add(cancellationToken);

        /// <summary>The undo: adds the deleted objects again from the backup.</summary>
        protected virtual Task<bool> Add(CancellationToken cancellationToken) => RestoreAsync(cancellationToken);
    }

    /// <summary>The object and property an update by patch names in its description.</summary>
    public class UpdateByPatchDescriptionInfo
    {
        public UpdateByPatchDescriptionInfo(string objectName, string propertyName)
        {
            ObjectName = objectName;
            PropertyName = propertyName;
        }

        public string ObjectName { get; }

        public string PropertyName { get; }
    }

    /// <summary>Changes properties of objects by patches: the redo sets the new values, the undo the old ones.</summary>
    public abstract partial class UpdateByPatchUndoCommand<T> : UndoCommand where T : class
    {
        private readonly UpdateByPatchDescriptionInfo _descriptionInfo;

        protected UpdateByPatchUndoCommand(IServiceBase serviceBase, IList<PatchInfo> patchesInfo, UpdateByPatchDescriptionInfo descriptionInfo, UndoableAction undoActionType)
            : base(serviceBase, undoActionType)
        {
            PatchesInfo = patchesInfo ?? throw new ArgumentNullException(nameof(patchesInfo));
            _descriptionInfo = descriptionInfo;
        }

        /// <summary>"Motor1: Data type" (the format is the localized UNDO_REDO_MSGFORMAT).</summary>
        public override string CommandDescription =>
            string.Format(
                CultureInfo.InvariantCulture,
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"),
                ObjectName,
                _descriptionInfo?.PropertyName);

        protected IList<PatchInfo> PatchesInfo { get; }

        /// <summary>Builds the patches; a command that builds its own patches needs none.</summary>
        protected virtual IPatchFactory PatchFactory => null;

        protected virtual string ObjectName => _descriptionInfo?.ObjectName;

        protected override ICollection<Guid> ChangedIds => PatchesInfo.Select(p => p.ObjectInfo.UniqueId).ToList();

        protected virtual IList<IPatch<T>> GetPatchesToApplyForUndo(IList<PatchInfo> patchInfos) => PatchInfo.ConvertToPatches<T>(patchInfos, PatchFactory, true);

        protected virtual IList<IPatch<T>> GetPatchesToApplyForRedo(IList<PatchInfo> patchInfos) => PatchInfo.ConvertToPatches<T>(patchInfos, PatchFactory);

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) =>
            ConcreteUndoAsync(cancellationToken);

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) =>
            ConcreteRedoAsync(cancellationToken);

        private async Task<bool> ApplyAsync(IList<IPatch<T>> patches, CancellationToken cancellationToken)
        {
            var changes = await ServiceBase.ApplyPatchesAsync(patches, cancellationToken).ConfigureAwait(true);
            await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }

        /// <summary>The module's name of one object the step changes ("Local variable").</summary>
        protected virtual string ModuleDescriptionSingular => string.Empty;

        /// <summary>The module's name of several objects the step changes ("Local variables").</summary>
        protected virtual string ModuleDescriptionPlural => string.Empty;
    }
}
