/*
 * Adds a screen folder, optionally under a parent folder, as an undoable command backed by a
 * backup. The first redo creates the folder with the given navigation type, order and parent, and
 * records its id and name. Undo backs the folder up and removes it, after which redos restore that
 * same folder from the backup. Around both steps the parent's initial id is kept in step: undo
 * stores the value returned when the child is removed, and redo hands it back when the child
 * returns.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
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
    internal class AddFolderCommand : UndoCommandByBackup
    {
        private readonly Domain.Core.ScreenDesign.IScreenDesignService _service;
        private readonly Domain.Core.ScreenDesign.NavigationType _navigationType;
        private readonly Guid? _parentId;
        private readonly IPatchFactory _patchFactory;
        private Guid _objectId;
        private string _name;
        /// <summary>
        /// Holds the parent's initial id captured on undo. It is still 0 on the first redo, so that
        /// call passes 0 to the add helper.
        /// </summary>
        private int _oldParentInitialId;
        private readonly int _order;

        private readonly SelectScreenDesignExplorerItemInfo _itemInfoToSelectOnDelete;

        public AddFolderCommand(AddFolderCommandArgs args)
            : base(null, new ScreenExplorerBackupData(args.Service) { ObjectType = ObjectType.Panel, Ids = null })
        {
            _service = args.Service;
            _navigationType = args.NavigationType;
            _parentId = args.ParentId;
            _order = args.Order;
            _patchFactory = args.PatchFactory;
            _itemInfoToSelectOnDelete = args.SelectScreenDesignExplorerItemInfo;
        }

        public override string CommandDescription => GetDefaultDescription();

        protected override ObjectType ObjectType => ObjectType.ScreenFolder;

        protected override string ModuleDescriptionSingular
            => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_NAME");

        protected string GetDefaultDescription()
        {
            string title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            return title + " " + ModuleDescriptionSingular + " " + _name;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // The id must be in the backup data before CreateBackup runs. Once set, it turns every
            // later redo into a restore rather than a new creation.
            var ids = new[] { _objectId };
            ((ScreenExplorerBackupData)BackupData).Ids = ids;
            CleanupFolder(BackupFolderPath);
            await CreateBackup().ConfigureAwait(true);

            await _service.RemoveNavigationItemsAsync(ids, cancellationToken).ConfigureAwait(true);

            // Root-level folders (no parent) skip the parent bookkeeping. Otherwise the value
            // returned here is kept for the matching redo.
            if (_parentId != null)
            {
                int parentInitialId = await ScreenExplorerCommandHelper.UpdateParentFolderInitialIdOnChildrenDeletesAsync((Guid)_parentId, _service, _patchFactory, cancellationToken)
                    .ConfigureAwait(true);

                _oldParentInitialId = parentInitialId;
            }

            ScreenExplorerCommandHelper.SelectExplorerItemAndOpenInPreview(_itemInfoToSelectOnDelete);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            if (((ScreenExplorerBackupData)BackupData).Ids is null)
            {
                // The service may return several items. Only the first ScreenFolder is taken as
                // the new folder, while the whole list goes to the preview helper.
                var result = (await _service.AddNavigationFolderAsync(_navigationType, _order, _parentId, cancellationToken).ConfigureAwait(true)).ToList();
                var added = result.First(x => x.ObjectType == ObjectType.ScreenFolder);
                _objectId = added.UniqueId;
                _name = added.Name;
                ScreenExplorerCommandHelper.SetScreenToOpenInPreview(result);
            }
            else
            {
                var itemsToAdd = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();

                var screenObjectsInfo = ScreenObjectInfoLoader.LoadItemsFromMetaData(BackupFolderPath, NavigationRootFolderType.Screens);
                // The restored folder goes back under its original parent, or under Guid.Empty
                // when it was created at the root.
                itemsToAdd.Add(_parentId ?? Guid.Empty, screenObjectsInfo[_objectId]);
                ScreenExplorerCommandHelper.SetScreenToOpenInPreview(screenObjectsInfo.Values);
                await _service.RestoreDataFromBackUpAsync(itemsToAdd, NavigationRootFolderType.Screens, BackupFolderPath, cancellationToken).ConfigureAwait(true);
            }

            // This runs after both branches, so the parent is updated whether the folder was just
            // created or restored.
            if (_parentId != null)
            {
                await ScreenExplorerCommandHelper.UpdateParentFolderInitialIdOnChildrenAddAsync((Guid)_parentId, _oldParentInitialId, _service, _patchFactory, cancellationToken)
                    .ConfigureAwait(true);
            }

            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return null;
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Recursive delete, guarded so that a null, empty or missing path does nothing.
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
