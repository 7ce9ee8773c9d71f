/*
 * Deletes or cuts a set of screen-explorer items grouped by parent id, with undo restoring them
 * from a backup. RedoOverrideAsync writes a fresh backup and removes every listed item in one
 * service call. For the Screens root, it also records each parent's initial id as returned by the
 * delete helper. UndoOverrideAsync reads the backup metadata and re-adds each item under its
 * recorded parent. Again only for Screens, it then hands each parent's recorded initial id back to
 * the add helper, so _folderWithInitialId is the state carried from redo to undo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.ScreenDesign.Localization;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class DeleteCommand : UndoCommandByBackup
    {
        private readonly IScreenDesignService _service;
        /// <summary>
        /// Each redo fills this with one entry per non-root parent, and the next undo reads it.
        /// Re-running redo overwrites the entries.
        /// </summary>
        private readonly Dictionary<Guid, int> _folderWithInitialId = new Dictionary<Guid, int>();

        /// <summary>
        /// Maps each parent id to the ids deleted under it, with Guid.Empty standing for the root.
        /// For example, {P: [a, b], Guid.Empty: [c]} removes a, b and c and updates only P.
        /// </summary>
        private readonly MultiValueDictionary<Guid, Guid> _itemsToDeleteWithParentId;
        private readonly NavigationRootFolderType _rootFolderType;
        private readonly IPatchFactory _patchFactory;
        private readonly string _localizedKeyForMultipleItems;
        private readonly string _objectNameIfSingleDelete;

        private readonly SelectScreenDesignExplorerItemInfo _itemInfoToSelectOnDelete;

        public DeleteCommand([NotNull] DeleteCommandArgs args)
            : base(null, args.ScreenExplorerBackupData, args.UndoableAction ?? Bellero.Core.UndoRedo.UndoableAction.Delete)
        {
            _service = args.Service ?? throw new System.ArgumentException(nameof(DeleteCommandArgs.Service));
            _itemsToDeleteWithParentId = args.ItemsToDeleteWithParentId ?? throw new System.ArgumentException(nameof(DeleteCommandArgs.ItemsToDeleteWithParentId));
            _rootFolderType = args.RootFolderType;
            _patchFactory = args.PatchFactory;
            _objectNameIfSingleDelete = args.ObjectNameIfSingleDelete;
            _localizedKeyForMultipleItems = args.LocalizedKeyForMultipleItems;
            _itemInfoToSelectOnDelete = args.SelectScreenDesignExplorerItemInfo;
        }

        public sealed override string CommandDescription => GetDefaultDescription();

        private string GetDefaultDescription()
        {
            // A non-empty localized key means a multi-item description looked up from the screen
            // design texts. Otherwise the action label is followed by the single object's name.
            if (!string.IsNullOrEmpty(_localizedKeyForMultipleItems))
            {
                return LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.ScreenDesign.Localization",
                    _localizedKeyForMultipleItems ?? (this.UndoActionType == UndoableAction.Cut ? LocalizedStrings.CMB_UNDOSTACK_CUTOBJECTS : LocalizedStrings.CMB_UNDOSTACK_DELETEPANELS));
            }
            else
            {
                return LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.Main.Localization",
                    this.UndoActionType == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL") +
                    " " + _objectNameIfSingleDelete;
            }
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            var itemsToAdd = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();

            var screenObjectsInfo = ScreenObjectInfoLoader.LoadItemsFromMetaData(
                                            BackupFolderPath,
                                            _rootFolderType);

            foreach (var parentAndItems in _itemsToDeleteWithParentId)
            {
                foreach (var id in parentAndItems.Value)
                {
                    // Each item is looked up in the backup metadata by id and queued under the
                    // same parent it was removed from, so the tree shape comes back.
                    itemsToAdd.Add(parentAndItems.Key, screenObjectsInfo[id]);
                }
            }

            await _service.RestoreDataFromBackUpAsync(itemsToAdd, _rootFolderType, BackupFolderPath, cancellationToken).ConfigureAwait(true);
            ScreenExplorerCommandHelper.SetScreenToOpenInPreview(screenObjectsInfo?.Values);

            // Other roots have no parent initial-id bookkeeping, so undo ends right after the
            // restore.
            if (_rootFolderType != NavigationRootFolderType.Screens)
            {
                return true;
            }

            foreach (var folderId in _itemsToDeleteWithParentId.Keys)
            {
                if (folderId == Guid.Empty)
                {
                    continue;
                }

                // A parent with no entry in the map is given -1 as its old initial id.
                int oldInitialId = _folderWithInitialId.TryGetValue(folderId, out var jInitialId) ? jInitialId : -1;
                await ScreenExplorerCommandHelper.UpdateParentFolderInitialIdOnChildrenAddAsync(folderId, oldInitialId, _service, _patchFactory, cancellationToken)
                    .ConfigureAwait(true);
            }

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            if (_itemsToDeleteWithParentId == null)
            {
                throw Shared.Exceptions.InvalidOperation("Object Id can not be null while performing Redo");
            }

            // The old backup is cleared and a new one written before anything is removed, so the
            // following undo can read the items back from BackupFolderPath.
            CleanupFolder(BackupFolderPath);
            await CreateBackup().ConfigureAwait(true);

            // Ids from every parent are flattened into one list and removed in a single call.
            await _service.RemoveNavigationItemsAsync(_itemsToDeleteWithParentId.Values.SelectMany(x => x).ToList(), cancellationToken).ConfigureAwait(true);

            if (_rootFolderType == NavigationRootFolderType.Screens)
            {
                foreach (var folderId in _itemsToDeleteWithParentId.Keys)
                {
                    if (folderId == Guid.Empty)
                    {
                        continue;
                    }

                    // This runs once per distinct non-root parent after the removal. It stores the
                    // initial id the helper returns, for use by the next undo.
                    _folderWithInitialId[folderId] = await ScreenExplorerCommandHelper.UpdateParentFolderInitialIdOnChildrenDeletesAsync(
                                                                 folderId,
                                                                 _service,
                                                                 _patchFactory,
                                                                 cancellationToken)
                                                             .ConfigureAwait(true);
                }
            }

            ScreenExplorerCommandHelper.SelectExplorerItemAndOpenInPreview(_itemInfoToSelectOnDelete);

            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return null;
        }

        protected override ObjectType ObjectType => ObjectType.ScreenExplorerUIData;

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Recursive delete; a null, empty or missing path leaves the file system untouched.
        /// </summary>
        private static void CleanupFolder(string folderName)
        {
            if (!string.IsNullOrEmpty(folderName) && System.IO.Directory.Exists(folderName))
            {
                System.IO.Directory.Delete(folderName, true);
            }
        }
    }
}
