/*
 * Adds a content folder as an undoable command backed by a folder backup. The first
 * RedoOverrideAsync call creates the folder through the service and records its id and name.
 * UndoOverrideAsync then writes that id into the backup data, makes a fresh backup and removes the
 * folder. From then on Ids is no longer null, so each later redo restores the same folder from the
 * backup instead of creating a new one.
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
    internal class AddContentFolderCommand : UndoCommandByBackup
    {
        private readonly Domain.Core.ScreenDesign.IScreenDesignService _service;
        /// <summary>
        /// _objectId and _name stay unset until the first redo. Before then the description ends in
        /// a trailing space, because concatenating a null string adds nothing.
        /// </summary>
        private Guid _objectId;
        private string _name;
        private readonly int _order;

        private readonly SelectScreenDesignExplorerItemInfo _itemInfoToSelectOnDelete;

        public AddContentFolderCommand(AddContentFolderCommandArgs args)
            : base(null, new ScreenExplorerBackupData(args.Service) { Ids = null })
        {
            _service = args.Service;
            _order = args.Order;
            _itemInfoToSelectOnDelete = args.SelectScreenDesignExplorerItemInfo;
        }

        public override string CommandDescription => GetDefaultDescription();

        protected override ObjectType ObjectType => ObjectType.ContentFolder;

        protected override string ModuleDescriptionSingular
            => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_NAME");

        protected string GetDefaultDescription()
        {
            string title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            return title + " " + ModuleDescriptionSingular + " " + _name;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Ids is filled in before CreateBackup so the backup data names this folder. Its being
            // non-null is also what switches later redos to the restore branch.
            var ids = new[] { _objectId };
            ((ScreenExplorerBackupData)BackupData).Ids = ids;
            // Any earlier backup is deleted first so the new one starts from an empty folder.
            // Removal from the service happens only after the backup exists, so the folder can be
            // brought back.
            CleanupFolder(BackupFolderPath);
            await CreateBackup().ConfigureAwait(true);

            await _service.RemoveNavigationItemsAsync(ids, cancellationToken).ConfigureAwait(true);

            ScreenExplorerCommandHelper.SelectExplorerItemAndOpenInPreview(_itemInfoToSelectOnDelete);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            if (((ScreenExplorerBackupData)BackupData).Ids is null)
            {
                // First throws if no content folder is among the returned items; any other
                // returned items are ignored.
                var result = (await _service.AddContentFolderAsync(_order, cancellationToken).ConfigureAwait(true)).ToList();
                var added = result.First(x => x.ObjectType == ObjectType);
                _objectId = added.UniqueId;
                _name = added.Name;
            }
            else
            {
                var itemsToAdd = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();

                var screenObjectsInfo = ScreenObjectInfoLoader.LoadItemsFromMetaData(BackupFolderPath, NavigationRootFolderType.Contents);
                // Content folders are restored at the root, so the entry is keyed by Guid.Empty
                // rather than by a parent id.
                itemsToAdd.Add(Guid.Empty, screenObjectsInfo[_objectId]);
                await _service.RestoreDataFromBackUpAsync(itemsToAdd, NavigationRootFolderType.Contents, BackupFolderPath, cancellationToken).ConfigureAwait(true);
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
        /// Deletes the folder and its contents recursively; a null, empty or missing path is a
        /// no-op.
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
