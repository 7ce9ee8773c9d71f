/*
 * Undo/redo command for a patch change to one or more variables that stores state snapshots rather
 * than reversing patches. The first redo backs up the current state, applies the patches through
 * the service, and then backs up the resulting state. Undo writes back the first snapshot, and
 * every later redo writes back the second, so the patches themselves are applied only once. Both
 * snapshots come from BackupProvider instances built over the same BackupData, and CleanUp
 * releases both before the base cleanup. The second constructor reads names and parent chains from
 * ApplyPatchParams and leaves the root parent id null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class VariableUpdateByBackupCommand : UndoCommand
    {
        private readonly FolderIdentifier _folder;
        private readonly Guid? _rootParentId;
        private readonly List<IList<Guid>> _rootParentIds;  // Store individual parent chains for each variable
        private readonly IPropertyDefinitionStore _propertyDefinitionStore;
        private readonly string _variableName;
        private readonly string _propertyName;
        private readonly IPatchFactory _patchFactory;
        private readonly IList<PatchInfo> _patchInfos;
        /// <summary>
        /// Set at the start of the first redo; from then on redo restores the after-update snapshot
        /// instead of applying patches.
        /// </summary>
        private bool _isBackupCreated;
        private readonly BackupProvider _undoBackupProvider;
        private readonly BackupProvider _redoBackupProvider;
        private readonly IList<Guid> _variableIds; // Store affected variable IDs
        protected override ObjectType ObjectType => ObjectType.Variable;
        public VariableUpdateByBackupCommand(
            string variableName,
            string propertyName,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos,
            IServiceBase serviceBase,
            BackupData backupData,
            FolderIdentifier folder,
            Guid? rootParentId,
            IPropertyDefinitionStore propertyDefinitionStore,
            List<IList<Guid>> rootParentIds)
            : base(serviceBase, UndoableAction.UpdateByPatch)
        {
            _variableName = variableName;
            _propertyName = propertyName;
            _patchFactory = patchFactory;
            _patchInfos = patchInfos;
            _folder = folder;
            _rootParentId = rootParentId;
            _propertyDefinitionStore = propertyDefinitionStore;
            _rootParentIds = rootParentIds;
            // Both providers wrap the same BackupData; each holds the snapshot taken when
            // CreateBackup is called on it, before or after the patches are applied.
            _undoBackupProvider = new BackupProvider(backupData);
            _redoBackupProvider = new BackupProvider(backupData);
            // Ids of the patched objects in patch order, reported as ChangedIds.
            _variableIds = patchInfos.Select(x => x.ObjectInfo.UniqueId).ToList();
        }

        public VariableUpdateByBackupCommand(
            ApplyPatchParams setValueParams,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos,
            IServiceBase serviceBase,
            BackupData backupData,
            FolderIdentifier folder,
            IPropertyDefinitionStore propertyDefinitionStore)
            : base(serviceBase, UndoableAction.UpdateByPatch)
        {
            // The first object's name becomes the description name, so an empty Objects list
            // throws here; _rootParentId is never assigned by this constructor and stays null.
            _variableName = setValueParams.Objects[0].Name;
            _propertyName = setValueParams.PropertyFullName;
            _patchFactory = patchFactory;
            _patchInfos = patchInfos;
            _folder = folder;
            // One parent id chain per object, in the order of Objects.
            _rootParentIds = setValueParams.Objects.Select(x => x.ParentIds).ToList();
            _propertyDefinitionStore = propertyDefinitionStore;
            _undoBackupProvider = new BackupProvider(backupData);
            _redoBackupProvider = new BackupProvider(backupData);
            _variableIds = patchInfos.Select(x => x.ObjectInfo.UniqueId).ToList();
        }

        public sealed override string CommandDescription
        {
            get
            {
                // A single patch info names the variable; any other count, zero included, uses the
                // multi format with that count.
                if (_patchInfos.Count != 1)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        LocalizationTextProvider.Default.GetLocalizedText(
                            "Bellero.Main.Localization",
                            "Variable_UNDO_REDO_MULTI_MSGFORMAT"),
                        _patchInfos.Count, GetLocalizedPropertyName());
                }
                return string.Format(
                    CultureInfo.InvariantCulture,
                    LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.Main.Localization",
                        "UNDO_REDO_MSGFORMAT"), _variableName, GetLocalizedPropertyName());
            }
        }

        private string GetLocalizedPropertyName()
        {
            var propertyDefinition = _propertyDefinitionStore.GetPropertyDefinition(
                ObjectType.Variable,
                null,
                _propertyName,
                StoreInfo);

            // The raw property name is used when no definition, no localization key or no
            // localized text is found.
            if (propertyDefinition == null || string.IsNullOrEmpty(propertyDefinition.LocalizationKey))
            {
                return _propertyName;
            }

            return VariableUiHelper.GetLocalizedText(propertyDefinition.LocalizationKey, "Bellero.PropertyInspector.Localization") ?? _propertyName;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Restore from backup data
            var undoRecords = await _undoBackupProvider.DeserializePropertyObjectsAsync<Variable>(cancellationToken)
                .ToListAsync(cancellationToken).ConfigureAwait(true);

            // The before-update snapshot is written back with UpdateRangeAsync, and the returned
            // info drives selection of the restored objects.
            var restoreInfo = await ServiceBase.UpdateRangeAsync(undoRecords, null, cancellationToken).ConfigureAwait(true);

            await PerformObjectSelectionAsync(ChangeType.Update, restoreInfo, cancellationToken).ConfigureAwait(true);
            // Undo reports true whatever the restore changed.
            return true;
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return VariableUiHelper.HandleApplicationLimitAsync(
                async () => await RedoAsyncImpl(cancellationToken).ConfigureAwait(true));
        }

        private async Task<bool> RedoAsyncImpl(CancellationToken cancellationToken = default)
        {
            // Only the first redo takes this branch; the flag is set before any await, so no later
            // redo applies the patches again.
            if (!_isBackupCreated)
            {
                _isBackupCreated = true;
                // Backup current state before update
                await _undoBackupProvider.CreateBackup().ConfigureAwait(true);

                // Apply patches
                var patches = PatchInfo.ConvertToPatches<Variable>(_patchInfos, _patchFactory);
                // The patches are applied between the two CreateBackup calls, so the undo provider
                // holds the old state and the redo provider the new one.
                var changes = await ServiceBase.ApplyPatchesAsync(patches, cancellationToken).ConfigureAwait(true);

                // Create backup after update for redo
                await _redoBackupProvider.CreateBackup().ConfigureAwait(true);

                await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
                // Only this first redo returns false, when the patches produced no change.
                return changes.Any();
            }

            // Later redos write back the after-update snapshot instead of reapplying the patches.
            var rollbackRecords = await _redoBackupProvider.DeserializePropertyObjectsAsync<Variable>(cancellationToken)
                .ToListAsync(cancellationToken).ConfigureAwait(true);

            var rollbackInfo = await ServiceBase.UpdateRangeAsync(rollbackRecords, null, cancellationToken).ConfigureAwait(true);

            await PerformObjectSelectionAsync(ChangeType.Update, rollbackInfo, cancellationToken).ConfigureAwait(true);
            // Like undo, a replayed redo always reports true.
            return true;
        }

        protected override ICollection<Guid> ChangedIds => _variableIds;

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The root parent id is null when built from ApplyPatchParams, and the folder id is
            // null when no folder was given.
            return VariableUiHelper.GetVariablePatchNavigationArgs(_patchInfos, _rootParentId, _folder?.FolderId);
        }

        public override void CleanUp()
        {
            // Both snapshots are released before the base cleanup runs.
            _undoBackupProvider.CleanUp();
            _redoBackupProvider.CleanUp();
            base.CleanUp();
        }
    }
}
