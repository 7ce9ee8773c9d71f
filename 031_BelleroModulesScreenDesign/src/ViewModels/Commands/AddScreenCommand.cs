/*
 * Undoable command that adds a screen or message content item to the navigation explorer, built on
 * a backup-based undo base class. The first redo creates the item through the service and keeps
 * its id and name. Undo then saves the item's metadata to the backup folder, removes it and
 * selects a fallback explorer item, and later redos restore it from that backup. For a screen
 * inside a parent folder, undo and redo both update the folder's initial id, and the value
 * returned by undo is handed back on the next redo. Undo uses the id captured by an earlier redo.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Views;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class AddScreenCommand : UndoCommandByBackup
    {
        private readonly IScreenDesignService _service;
        private readonly ObjectType _objectType;
        private readonly LayoutType _layoutType;
        private readonly int _id;
        private readonly Guid? _parentId;
        private readonly NavigationRootFolderType _rootFolderType;
        private readonly IPatchFactory _patchFactory;
        private readonly int _order;
        /// <summary>
        /// Stays -1 until an undo records the parent folder's previous initial id, so a redo that
        /// runs before any undo passes -1 to the parent-folder update.
        /// </summary>
        private int _oldParentInitialId = -1;

        /// <summary>
        /// Set only on the first redo, from the created item; undo and every later redo identify
        /// the item by this id.
        /// </summary>
        private Guid _objectId;
        /// <summary>
        /// Null until the first redo, so a description built before then ends with an empty name,
        /// since interpolating null yields an empty string.
        /// </summary>
        private string _name;
        private readonly SelectScreenDesignExplorerItemInfo _itemInfoToSelectOnDelete;

        public AddScreenCommand([NotNull] AddScreenCommandArgs args) : base(null, args.BackupData)
        {
            _service = args.Service;
            _objectType = args.ObjectType;
            _layoutType = args.LayoutType;
            _id = args.Id;
            _parentId = args.ParentId;
            _rootFolderType = args.RootFolderType;
            _patchFactory = args.PatchFactory;
            _order = args.Order;
            _itemInfoToSelectOnDelete = args.SelectScreenDesignExplorerItemInfo;
        }

        public override string CommandDescription { get { return GetDefaultDescription(); } }

        /// <summary>
        /// Picks the localization key by object type: screens use SCREEN, and every other type uses
        /// MSG_CONTENT.
        /// </summary>
        protected override string ModuleDescriptionSingular =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                                                              _objectType == ObjectType.Screen
                                                                  ? "SCREEN"
                                                                  : "MSG_CONTENT");

        protected string GetDefaultDescription()
        {
            var btnAdd = LocalizationTextProvider.Default.GetLocalizedText(LocalizationModuleNames.MM, LocalizationKeys.MM.BtnAdd);
            return $"{btnAdd} {ModuleDescriptionSingular} {_name}";
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Filling Ids marks the backup data as populated; redo checks it to tell a first redo
            // from a restore.
            var ids = new[] { _objectId };
            ((ScreenExplorerBackupData)BackupData).Ids = ids;

            // Backup the metadata for redo
            CleanupFolder(BackupFolderPath);
            // The old backup folder is deleted first so that the folder holds only this item's
            // current metadata when the backup is written.
            await CreateBackup().ConfigureAwait(true);

            // Remove the element
            await _service.RemoveNavigationItemsAsync(ids, cancellationToken).ConfigureAwait(true);

            // Update the initialId if a parent folder exists
            if (_objectType == ObjectType.Screen && _parentId.HasValue)
            {
                // The returned value is the folder's initial id from before the removal; it is
                // kept so that the next redo can pass it back.
                var oldParentInitialId = await ScreenExplorerCommandHelper
                    .UpdateParentFolderInitialIdOnChildrenDeletesAsync(
                        _parentId.Value, _service, _patchFactory, cancellationToken).ConfigureAwait(true);

                _oldParentInitialId = oldParentInitialId;
            }

            // To avoid error dialog with non existent screen/message, for the case when, after Redo->Undo, tab of such element is open in preview, we should open preview of the element that we select
            ScreenExplorerCommandHelper.SelectExplorerItemAndOpenInPreview(_itemInfoToSelectOnDelete);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Ids stays null until the first undo, so this branch separates the initial creation
            // from a restore after an undo.
            if (((ScreenExplorerBackupData)BackupData).Ids == null)
            {
                // First redo after add command
                var addResult = await _service.AddNavigationScreenItemAsync(_objectType, _layoutType,
                    _id, _order, _parentId, cancellationToken).ConfigureAwait(true);

                // Only the first returned entry is used, and First throws if the service returns
                // nothing.
                UniqueObjectInfoBase screenInfo = addResult.First();
                _objectId = screenInfo.UniqueId;
                _name = screenInfo.Name;
            }
            else
            {
                var loadedScreens = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();

                // Load the screen info for the screen which need to be reverted back
                var loadItemsFromMetaData = ScreenObjectInfoLoader.LoadItemsFromMetaData(BackupFolderPath, _rootFolderType);

                // Restored items are grouped by parent id, and Guid.Empty is the key when the item
                // has no parent folder.
                loadedScreens.Add(_parentId ?? Guid.Empty, loadItemsFromMetaData[_objectId]);

                // Revert the changes
                await _service.RestoreDataFromBackUpAsync(loadedScreens, _rootFolderType, BackupFolderPath, cancellationToken).ConfigureAwait(true);
            }

            // Update the initialId if a parent folder exists
            if (_objectType == ObjectType.Screen && _parentId.HasValue)
            {
                await ScreenExplorerCommandHelper
                    .UpdateParentFolderInitialIdOnChildrenAddAsync(
                        _parentId.Value, _oldParentInitialId, _service, _patchFactory, cancellationToken).ConfigureAwait(true);
            }

            // Marks the added or restored item to be opened in preview.
            ScreenExplorerCommandHelper.SetScreenToOpenInPreview(_objectType, _objectId);
            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return null;
        }

        /// <summary>
        /// Reports Screen even when _objectType is message content.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Screen;

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Deletes the folder recursively; a null, empty or missing path is ignored.
        /// </summary>
        private static void CleanupFolder(string folderName)
        {
            if (!string.IsNullOrEmpty(folderName) && Directory.Exists(folderName))
            {
                Directory.Delete(folderName, true);
            }
        }
    }
}
