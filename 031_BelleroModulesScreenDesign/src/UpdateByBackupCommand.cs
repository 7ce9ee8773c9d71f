/*
 * Applies property patches to local variables as an undoable edit, using serialized snapshots in
 * temporary folders to move between old and new values. Each redo first snapshots the current
 * state as the undo backup. The first redo applies the patches through the service and then
 * snapshots the patched state as the redo backup; later redos restore that snapshot instead of
 * applying the patches again. Undo deserializes the undo snapshot and writes it back with
 * UpdateRangeAsync. Both folders are deleted on cleanup, and each undo or redo ends by selecting
 * the modified objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    internal class UpdateByBackupCommand : UndoCommandByBackup
    {
        private readonly IPropertyObjectSerializer _deSerializer;
        private readonly string _variableName;
        private readonly string _propertyName;
        private string _bkpFolderForRedo;
        private string _bkpFolderForUndo;
        private bool _isPatchApplied;
        private readonly Guid _screenId;
        private readonly IList<Guid> _variableIds;

        public List<IPatch<LocalVariable>> Patches { get; }

        public UpdateByBackupCommand(ApplyPatchParams setValueParams, List<IPatch<LocalVariable>> patches, IServiceBase serviceBase,
            BackupData backupData, IPropertyObjectSerializer serializer, Guid screenId) : base(serviceBase, backupData, UndoableAction.Edit)
        {
            // Only the first object's name is kept, for the single-object description, so
            // setValueParams.Objects must not be empty.
            _variableName = setValueParams.Objects[0].Name;
            _propertyName = setValueParams.PropertyFullName;
            Patches = patches;
            _deSerializer = serializer;
            _screenId = screenId;
            // The ids come from the patches, one per patch, and are exposed as ChangedIds.
            _variableIds = patches.Select(x => x.ObjectId).ToList();
        }
        public override string CommandDescription
        {
            get
            {
                // With exactly 1 patch the single format gets the variable name and property name;
                // with 0 or 2 and more patches the multi format gets the patch count and property
                // name.
                return Patches.Count != 1 ?
                    string.Format(CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "Variable_UNDO_REDO_MULTI_MSGFORMAT"), Patches.Count, _propertyName) :
                    string.Format(CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"), _variableName, _propertyName);
            }
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Reads the snapshot written by the latest redo, so undo relies on a redo having set
            // _bkpFolderForUndo first.
            var oldValues = await Core.SerializationHelper.DeserializeAllNonBlockingAsync<LocalVariable>(_deSerializer, Path.Combine(_bkpFolderForUndo, UndoRedoConstants.UndoRedoDataTempFileName)).ToListAsync(cancellationToken).ConfigureAwait(true);

            // The changes returned by the update drive the selection of the modified objects.
            var changes = await ServiceBase.UpdateRangeAsync(oldValues, null, cancellationToken).ConfigureAwait(true);
            await PerformObjectSelectionAsync(ChangeType.Modified, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return LocalVariableHelper.HandleApplicationLimitAsync(async () =>
            {
                return await RedoAsyncImpl(cancellationToken).ConfigureAwait(true);
            });
        }

        private async Task<bool> RedoAsyncImpl(CancellationToken cancellationToken = default)
        {
            // The previous undo snapshot is deleted before a new one is taken, so at most one undo
            // folder exists at a time.
            CleanupFolder(_bkpFolderForUndo);
            // The snapshot is taken before anything changes, so undo restores the values from just
            // before this redo.
            _bkpFolderForUndo = await CreateBackup().ConfigureAwait(true);

            ChangeInfoCollection changes;
            // The patches go to the service only on the first redo; after that the flag routes
            // each redo to the stored patched snapshot.
            if (!_isPatchApplied)
            {
                changes = await ServiceBase.ApplyPatchesAsync(Patches, cancellationToken).ConfigureAwait(true);
                _isPatchApplied = true;

                // Taken after the patches are applied, so it holds the patched values that later
                // redos write back.
                _bkpFolderForRedo = await CreateBackup().ConfigureAwait(true);
            }
            else
            {
                // Replays the patched values from the redo snapshot, for example on redo after an
                // undo.
                var newValues = await Core.SerializationHelper.DeserializeAllNonBlockingAsync<LocalVariable>(_deSerializer, Path.Combine(_bkpFolderForRedo, UndoRedoConstants.UndoRedoDataTempFileName)).ToListAsync(cancellationToken).ConfigureAwait(true);

                changes = await ServiceBase.UpdateRangeAsync(newValues, null, cancellationToken).ConfigureAwait(true);
            }

            await PerformObjectSelectionAsync(ChangeType.Modified, changes, cancellationToken).ConfigureAwait(true);
            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigates to every patched object and focuses the key of the last replacement in the
            // last patch; Last requires at least one patch with at least one replacement.
            return NavigationHelper.GetLocalVariableNavigationArgs(_screenId, Patches.Select(x => x.ObjectId).ToList(), Patches.Last().Replacements.Last().Key);
        }

        protected override ObjectType ObjectType => ObjectType.LocalVariable;

        /// <summary>
        /// Each folder is deleted and its field set to null, so later cleanup calls find nothing to
        /// delete.
        /// </summary>
        protected override void InternalCleanUp()
        {
            CleanupFolder(_bkpFolderForUndo);
            _bkpFolderForUndo = null;

            CleanupFolder(_bkpFolderForRedo);
            _bkpFolderForRedo = null;
        }

        /// <summary>
        /// A null, empty or missing path is ignored; otherwise the folder and everything in it are
        /// deleted.
        /// </summary>
        private void CleanupFolder(string folderName)
        {
            if (!string.IsNullOrEmpty(folderName) && Directory.Exists(folderName))
            {
                Directory.Delete(folderName, true);
            }
        }

        protected override string ModuleDescriptionSingular => LocalVariableHelper.GetModuleDescriptionSingular();

        protected override string ModuleDescriptionPlural => LocalVariableHelper.GetModuleDescriptionPlural();
        protected override ICollection<Guid> ChangedIds => _variableIds;
    }
}
