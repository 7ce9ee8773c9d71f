/*
 * Pastes copied screen-design items (screens or contents and their folders) into a navigation tree
 * as an undoable command. The first redo backs up any existing items that pasted items will
 * overwrite (matched by a nonzero numeric Id), adds the pasted items through the service, and
 * records their unique ids in the base backup data. Undo refreshes the base backup of the pasted
 * items, then removes them and puts the overwritten items back from the overwrite backup. Later
 * redos either replace the restored items with the backed-up pasted ones or restore the pasted
 * items from that backup. Editable system switches of popup and external-window master screens are
 * backed up separately for undo and for redo, and reapplied after each removal.
 */
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Views;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands;

/// <summary>
/// The base backup data starts with Ids set to null, and RedoOverrideAsync treats that null as the
/// sign of its first run.
/// </summary>
internal class PasteCommand : UndoCommandByBackup
{
    private readonly IScreenDesignService _service;
    /// <summary>
    /// Items to paste; those with a nonzero Id are looked up among existing objects to find what
    /// the paste overwrites.
    /// </summary>
    private readonly ICollection<UniqueObjectInfoBase> _objectsInfo;
    private readonly string _copyBackUpDirectory;
    private readonly Guid? _destinationParentId;
    private readonly int _startingOrderForPaste;
    private readonly IPatchFactory _patchFactory;
    /// <summary>
    /// Holds the overwritten items; its Ids stay unset unless CreateBackupForOverwrite finds
    /// matches, and a non-empty Ids sends later redos down the replace path.
    /// </summary>
    private readonly ScreenExplorerBackupData _backupForOverwrite;
    private readonly NavigationRootFolderType _navigationRootFolderType;
    /// <summary>
    /// Created only when the paste overwrites something; while it is null, undo loads nothing to
    /// put back and passes a null backup folder to the service.
    /// </summary>
    private Bellero.Core.UndoRedo.BackupProvider? _backupProviderFoOverwrite;
    /// <summary>
    /// This counter and the next are incremented only during the first redo and feed the command
    /// description.
    /// </summary>
    private int _addedFolderCount;
    private int _addedScreenCount;
    /// <summary>
    /// Unique ids of content folders created by the paste; undo removes these outright, and only
    /// these content folders are restored on a later redo.
    /// </summary>
    private readonly HashSet<Guid> _addedContentFolders;
    private readonly bool _removeScriptModeErrorBlocks;
    private readonly SelectScreenDesignExplorerItemInfo _itemInfoToSelectOnDelete;
    /// <summary>
    /// Taken once, on the first undo that restores overwritten screen folders, and reapplied after
    /// each later redo replacement.
    /// </summary>
    [CanBeNull] private Dictionary<Guid, Bellero.Core.UndoRedo.BackupProvider> _redoEditableSystemObjectBackupProviders;
    /// <summary>
    /// Taken before the first paste, from overwritten screen folders, and reapplied after each
    /// undo.
    /// </summary>
    [CanBeNull] private Dictionary<Guid, Bellero.Core.UndoRedo.BackupProvider> _undoEditableSystemObjectBackupProviders;
    private readonly StoreInfo _storeInfo;
    private readonly IServiceClientFactory _serviceFactory;

    public PasteCommand(PasteCommandArgs args, UndoableAction undoableAction)
        : base(null, new ScreenExplorerBackupData(args.Service) { ObjectType = BackupObjectType(args.NavigationRootFolderType), Ids = null }, undoableAction)
    {
        _service = args.Service;
        _objectsInfo = args.ObjectsInfo;
        _copyBackUpDirectory = args.CopyBackUpDirectory;
        _destinationParentId = args.DestinationParentId;
        _startingOrderForPaste = args.StartingOrderForPaste;
        _patchFactory = args.PatchFactory;
        _navigationRootFolderType = args.NavigationRootFolderType;
        // Kept apart from the base backup so the pasted items and the items they overwrite live in
        // separate backup folders.
        _backupForOverwrite = new ScreenExplorerBackupData(args.Service) { ObjectType = BackupObjectType(args.NavigationRootFolderType) };
        _addedContentFolders = new HashSet<Guid>();
        _removeScriptModeErrorBlocks = args.RemoveScriptModeErrorBlocks;
        _itemInfoToSelectOnDelete = args.SelectScreenDesignExplorerItemInfo;
        _storeInfo = args.StoreInfo;
        _serviceFactory = args.ServiceFactory;
    }

    // The backup data reads the Screens root for a panel and the Contents root for any other kind.
    private static ObjectType BackupObjectType(NavigationRootFolderType rootFolderType) =>
        rootFolderType == NavigationRootFolderType.Screens ? ObjectType.Panel : ObjectType.Content;

    public override string CommandDescription => GetPasteDescription();

    /// <summary>
    /// Only a count of exactly 1 picks the singular text, so zero counts use the plural keys. For
    /// example, 1 screen and 2 folders give the paste label, then "1", the screen text, "/", "2"
    /// and the plural folders label.
    /// </summary>
    private string GetPasteDescription()
    {
        var undoVerb = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_PASTE_LABEL");
        string objectsText;
        if (_addedScreenCount == 1)
        {
            objectsText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                _navigationRootFolderType == NavigationRootFolderType.Screens
                    ? "SCREEN"
                    : "MSG_CONTENT");
        }
        else
        {
            objectsText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                _navigationRootFolderType == NavigationRootFolderType.Screens
                    ? "FOLDER_SCREENS"
                    : "FOLDER_CONTENTS");
        }

        string foldersText;
        if (_addedFolderCount == 1)
        {
            foldersText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                "FOLDER_NAME");
        }
        else
        {
            foldersText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization",
                "DCLM_FOLDERS_LABEL");
        }

        return $"{undoVerb} {_addedScreenCount} {objectsText}/{_addedFolderCount} {foldersText}";
    }

    protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
    {
        // Deleting the old base backup folder first means the new backup holds only the current
        // state of the pasted items, with no stale files from an earlier cycle.
        CleanupFolder(BackupFolderPath);
        await CreateBackup().ConfigureAwait(true);
        var itemsToReplaceBy = new Dictionary<Guid, UniqueObjectInfoBase>();
        // When nothing was overwritten, the dictionary stays empty and every pasted item is simply
        // removed.
        if (_backupProviderFoOverwrite?.BackupData is ScreenExplorerBackupData { Ids: not null } backupData)
        {
            itemsToReplaceBy = ScreenObjectInfoLoader.LoadItemsFromMetaData(_backupProviderFoOverwrite.BackupFolderPath, _navigationRootFolderType);
        }

        // Overwritten items are indexed by numeric Id so pasted objects that replaced them can be
        // matched; overwritten screen folders are also noted for the switch backup.
        var contentFoldersId = new Dictionary<Guid, int>();
        var replaceItemsById = new Dictionary<int, UniqueObjectInfoBase>();
        foreach (var item in itemsToReplaceBy.Values)
        {
            if (item is IIdSupportedObjectInfo { Id: not 0 } idSupportedObjectInfo)
            {
                if (item is ScreenFolderInfo folderInfo)
                {
                    contentFoldersId.Add(folderInfo.UniqueId, folderInfo.Id);
                }
                replaceItemsById.Add(idSupportedObjectInfo.Id, item);
            }
        }

        // The null check means this backup is taken only on the first undo; later undos reuse the
        // same providers.
        if (_redoEditableSystemObjectBackupProviders == null && contentFoldersId.Any())
        {
            var backupProvider = await TakeBackForSystemEditableObjectsAsync(_service, contentFoldersId.Keys, contentFoldersId.Values).ConfigureAwait(true);
            _redoEditableSystemObjectBackupProviders = backupProvider;
        }

        var backup = (ScreenExplorerBackupData)BackupData;
        var objectsToRemove = backup.Ids;
        var screenObjectsInfo = _service.GetNavigationObjects(objectsToRemove);
        var ignorePastedScreenFolders = new Dictionary<Guid, UniqueObjectInfoBase>();
        // Builds the removal map: a null value means remove only, while a non-null value is the
        // overwritten item to put back. A pasted object whose nonzero Id matches an overwritten
        // one gets that item back. Content folders created by the paste are removed. An existing
        // content folder is restored from the overwrite backup under the same unique id when any
        // child content matches, and is otherwise left out of the map. Any other unmatched object
        // is removed.
        foreach (var entry in screenObjectsInfo)
        {
            var objectInfo = entry.Value;
                if (objectInfo is not IIdSupportedObjectInfo {Id: not 0} idSupportedObjectInfo || !replaceItemsById.TryGetValue(idSupportedObjectInfo.Id, out var uniqueObjectInfoBase))
                {
                    if (objectInfo is ContentFolderInfo contentFolderInfo)
                    {
                        if (_addedContentFolders.Contains(entry.Key))
                        {
                            ignorePastedScreenFolders.Add(entry.Key, null);
                        }
                        else if (contentFolderInfo.GetChildrenObjects().OfType<ContentInfo>().Any(x => replaceItemsById.ContainsKey(x.Id)))
                        {
                            ignorePastedScreenFolders.Add(entry.Key, itemsToReplaceBy[entry.Key]);
                        }
                    }
                    else
                    {
                        ignorePastedScreenFolders.Add(entry.Key, null);
                    }

                    continue;
                }

            ignorePastedScreenFolders.Add(entry.Key, uniqueObjectInfoBase);
        }

        // The overwritten items come from the overwrite backup folder, so that folder must still
        // hold what CreateBackupForOverwrite wrote.
        await _service.RemoveItemsWithReplaceAsync(ignorePastedScreenFolders, _navigationRootFolderType, _backupProviderFoOverwrite?.BackupFolderPath, cancellationToken).ConfigureAwait(true);
        // Switches are reapplied only after removal and replacement, because they belong to master
        // screens in the restored folders.
        if (_undoEditableSystemObjectBackupProviders != null && _undoEditableSystemObjectBackupProviders.Any())
        {
            var propertyObjects = await FolderNavigationTypeChangeCommand.GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(_undoEditableSystemObjectBackupProviders, cancellationToken).ConfigureAwait(true);
            await FolderNavigationTypeChangeCommand.ReplaceEditableSwitchesAsync(_service,
                _serviceFactory, _storeInfo, propertyObjects, cancellationToken).ConfigureAwait(true);
        }

        ScreenExplorerCommandHelper.SelectExplorerItemAndOpenInPreview(_itemInfoToSelectOnDelete);

        return true;
    }

    protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
    {
        var backup = (ScreenExplorerBackupData)BackupData;

        ICollection<UniqueObjectInfoBase> itemsToOpen;

        // if backup.Ids is null it is the first call, so all the items are pasted from the copy folder.
        // all subsequent calls are with backup.Ids and will be reverted from restored data.
        if (backup.Ids == null)
        {
            // Must run before AddWithOverwriteAsync, which replaces the existing items this backup
            // has to capture.
            await CreateBackupForOverwrite().ConfigureAwait(true);
            var pastedObjectsInfo = await _service.AddWithOverwriteAsync(_objectsInfo, _destinationParentId, _startingOrderForPaste, _navigationRootFolderType, _copyBackUpDirectory, _removeScriptModeErrorBlocks, cancellationToken).ConfigureAwait(true);
            var ids = new HashSet<Guid>();
            foreach (var screenObjectInfo in pastedObjectsInfo)
            {
                // Decides which unique ids the base backup tracks. A master screen adds only its
                // parent folder and is not counted. Message content counts as a screen and adds
                // itself plus any parent folder. Content and screen folders count as folders, and
                // content folders are also remembered as created. Message content folders, and any
                // type not listed, add nothing.
                switch (screenObjectInfo.ObjectType)
                {
                    case ObjectType.MasterScreen:
                        ids.Add(screenObjectInfo.GetParentFolder().UniqueId);
                        break;
                    case ObjectType.MessageContent:
                        _addedScreenCount++;
                        var activeFolder = screenObjectInfo.GetParentFolder();
                        if (activeFolder is not null)
                        {
                            ids.Add(activeFolder.UniqueId);
                        }
                        ids.Add(screenObjectInfo.UniqueId);
                        break;
                    case ObjectType.ContentFolder:
                        _addedContentFolders.Add(screenObjectInfo.UniqueId);
                        _addedFolderCount++;
                        ids.Add(screenObjectInfo.UniqueId);
                        break;
                    case ObjectType.ScreenFolder:
                        _addedFolderCount++;
                        ids.Add(screenObjectInfo.UniqueId);
                        break;
                    case ObjectType.Screen:
                        _addedScreenCount++;
                        ids.Add(screenObjectInfo.UniqueId);
                        break;
                    case ObjectType.MessageContentFolder:
                        break;
                }
            }

            itemsToOpen = pastedObjectsInfo;
            // Setting Ids ends the first-run path; every later redo works from the base backup
            // folder.
            backup.Ids = ids;
        }
        else
        {
            // The pasted items are read from the base backup written during the preceding undo.
            var screenObjectsInfo =
                ScreenObjectInfoLoader.LoadItemsFromMetaData(BackupFolderPath, _navigationRootFolderType);

            // A non-empty overwrite set means the paste replaced existing items, so those must be
            // swapped out again rather than the pasted items simply being re-added.
            if (_backupForOverwrite.Ids is not null && _backupForOverwrite.Ids.Count > 0)
            {
                var ignorePastedScreenFolders = await RemoveItemsWithReplaceAsync(cancellationToken, screenObjectsInfo).ConfigureAwait(true);
                itemsToOpen = ignorePastedScreenFolders.Values;
            }
            else
            {
                itemsToOpen = await PasteFromBackUpAsync(cancellationToken, backup, screenObjectsInfo).ConfigureAwait(true);
            }
        }

        // Skipped when no destination parent id was given; otherwise it runs after both the first
        // and the later redo paths.
        if (_destinationParentId != null)
        {
            await ScreenExplorerCommandHelper.UpdateParentFolderInitialIdOnChildrenAddAsync(_destinationParentId.Value, -1, _service, _patchFactory, cancellationToken).ConfigureAwait(true);
        }

        ScreenExplorerCommandHelper.SetScreenToOpenInPreview(itemsToOpen);
        return true;
    }

    /// <summary>
    /// Mirrors the undo mapping in reverse. It looks up the overwritten items now present again,
    /// keys the backed-up pasted items by numeric Id, and maps each present item to its pasted
    /// replacement or to null for plain removal. Unlike undo, an unmatched content folder is always
    /// included: it is replaced by its backed-up version when a child content matches, and removed
    /// otherwise. It then applies the redo switch backups and returns the map so its values can be
    /// opened in preview.
    /// </summary>
    private async Task<Dictionary<Guid, UniqueObjectInfoBase>> RemoveItemsWithReplaceAsync(CancellationToken cancellationToken, Dictionary<Guid, UniqueObjectInfoBase> screenObjectsInfo)
    {
        var replaceItemsById = new Dictionary<int, UniqueObjectInfoBase>();
        foreach (var item in screenObjectsInfo.Values)
        {
            if (item is IIdSupportedObjectInfo { Id: not 0 } idSupportedObjectInfo)
            {
                replaceItemsById.Add(idSupportedObjectInfo.Id, item);
            }
        }

        var navigationObjects = _service.GetNavigationObjects(_backupForOverwrite.Ids);
        var replaceByInfo = new Dictionary<Guid, UniqueObjectInfoBase>();
        foreach (var item in navigationObjects)
        {
            var objectInfo = item.Value;
            if (objectInfo is not IIdSupportedObjectInfo { Id: not 0 } idSupportedObjectInfo || !replaceItemsById.TryGetValue(idSupportedObjectInfo.Id, out var uniqueObjectInfoBase))
            {
                if (objectInfo is ContentFolderInfo contentFolderInfo)
                {
                    if (contentFolderInfo.GetChildrenObjects().OfType<ContentInfo>().Any(x => replaceItemsById.ContainsKey(x.Id)))
                    {
                        replaceByInfo.Add(item.Key, screenObjectsInfo[item.Key]);
                    }
                    else
                    {
                        replaceByInfo.Add(item.Key, null);
                    }
                }
                else
                {
                    replaceByInfo.Add(item.Key, null);
                }

                continue;
            }

            replaceByInfo.Add(item.Key, uniqueObjectInfoBase);
        }

        await _service.RemoveItemsWithReplaceAsync(replaceByInfo, _navigationRootFolderType, BackupFolderPath, cancellationToken).ConfigureAwait(true);
        if (_redoEditableSystemObjectBackupProviders != null && _redoEditableSystemObjectBackupProviders.Any())
        {
            var propertyObjects = await FolderNavigationTypeChangeCommand.GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(_redoEditableSystemObjectBackupProviders, cancellationToken).ConfigureAwait(true);
            await FolderNavigationTypeChangeCommand.ReplaceEditableSwitchesAsync(_service,
                _serviceFactory, _storeInfo, propertyObjects, cancellationToken).ConfigureAwait(true);
        }

        return replaceByInfo;
    }

    /// <summary>
    /// Groups each tracked item under its parent folder's unique id, falling back to the
    /// destination parent and then to Guid.Empty. Content folders that existed before the paste are
    /// skipped, since the first redo tracked them only as parents of pasted contents. The indexer
    /// throws if a tracked id is missing from the backup metadata. The result is the flattened list
    /// of restored items.
    /// </summary>
    private async Task<ICollection<UniqueObjectInfoBase>> PasteFromBackUpAsync(CancellationToken cancellationToken, ScreenExplorerBackupData backup, IDictionary<Guid, UniqueObjectInfoBase> screenObjectsInfo)
    {
        var parentWithRestoredObjectInfo = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();
        foreach (var idToRestore in backup.Ids)
        {
            var screenObjectInfo = screenObjectsInfo[idToRestore];
            if (screenObjectInfo.ObjectType != ObjectType.ContentFolder || _addedContentFolders.Contains(idToRestore))
            {
                parentWithRestoredObjectInfo.Add(screenObjectInfo.GetParentFolder()?.UniqueId ?? _destinationParentId ?? Guid.Empty, screenObjectInfo);
            }
        }

        await _service.RestoreDataFromBackUpAsync(parentWithRestoredObjectInfo, _navigationRootFolderType, BackupFolderPath, cancellationToken).ConfigureAwait(true);
        return parentWithRestoredObjectInfo.Values.SelectMany(x => x).ToList();
    }

    /// <summary>
    /// Finds existing objects sharing a nonzero Id with a pasted item. Their unique ids, plus the
    /// parent of each such content, become the overwrite backup's Ids; overwritten screen folders
    /// are scanned for switches. Ids are assigned before CreateBackup because the provider wraps
    /// the same data object. When nothing matches, nothing is backed up and the provider stays
    /// null.
    /// </summary>
    private async Task CreateBackupForOverwrite()
    {
        // Items whose Id is 0 are excluded, so they never overwrite anything.
        var replaceableItems = _service.GetNavigationObjectByIds(_objectsInfo.OfType<IIdSupportedObjectInfo>().Where(x => x.Id != 0).Select(x => x.Id).ToList(),
            _navigationRootFolderType);
        if (replaceableItems.Any())
        {
            _backupProviderFoOverwrite = new Bellero.Core.UndoRedo.BackupProvider(_backupForOverwrite);
            var ids = new HashSet<Guid>(replaceableItems.Count);

            var scannables = new HashSet<Guid>();
            foreach (var replaceableItem in replaceableItems.Values)
            {
                ids.Add(replaceableItem.UniqueId);
                if (replaceableItem is ContentInfo {Parent: not null} contentInfo)
                {
                    ids.Add(contentInfo.Parent.UniqueId);
                }

                if (replaceableItem is ScreenFolderInfo screenFolderInfo)
                {
                    scannables.Add(screenFolderInfo.UniqueId);
                }
            }

            if (scannables.Any())
            {
                var backupProvider = await TakeBackForSystemEditableObjectsAsync(_service, scannables, replaceableItems.Keys).ConfigureAwait(true);
                _undoEditableSystemObjectBackupProviders = backupProvider;

            }
            
            _backupForOverwrite.Ids = ids;
            await _backupProviderFoOverwrite.CreateBackup(default).ConfigureAwait(true);
        }
    }
    
    /// <summary>
    /// Each folder id is cast to a screen folder, so a different object type makes the cast throw.
    /// For every master screen below it whose parent is a popup or external-window folder whose Id
    /// is not in the given set, it loads the screen's property object. When the screen has editable
    /// system switches, it backs them up, keyed by the master screen's unique id. Screens without
    /// such switches are left out.
    /// </summary>
    private async Task<Dictionary<Guid, Bellero.Core.UndoRedo.BackupProvider>> TakeBackForSystemEditableObjectsAsync(IScreenDesignService service, ICollection<Guid> folderIds, ICollection<int> existingFolderIdsToOverWrite)
    {
        var backupProviders = new Dictionary<Guid, Bellero.Core.UndoRedo.BackupProvider>();
        foreach (var folderId in folderIds)
        {
            var folderInfo = (ScreenFolderInfo)service.GetNavigationObject(folderId);
            var screens = ScreenObjectInfoLoader.EnumerateAllChildren(folderInfo).OfType<Domain.Core.ScreenDesign.ScreenInfo>().Where(x => x.ObjectType == ObjectType.MasterScreen);
            foreach (var screen in screens)
            {
                if (screen.Parent is {NavigationType: NavigationType.Popup or NavigationType.ExternalWindow})
                {
                    if (!existingFolderIdsToOverWrite.Contains(screen.Parent.Id))
                    {
                        var masterScreen = (MasterScreen)await service.GetPropertyObjectAsync(screen.UniqueId, screen.ObjectType).ConfigureAwait(true);
                        var ids = ScreenExplorerCommandHelper.GetEditableSystemSwitches(masterScreen).Select(x => x.UniqueId).ToList();
                        if (ids.Count > 0)
                        {
                            backupProviders.Add(masterScreen.UniqueId, await ScreenExplorerCommandHelper.CreateBackupAsync(StoreInfo, masterScreen.UniqueId, ids).ConfigureAwait(true));
                        }
                    }
                }
            }
        }

        return backupProviders;
    }

    /// <summary>
    /// A null, empty or missing path does nothing; otherwise the folder and everything in it are
    /// deleted.
    /// </summary>
    private static void CleanupFolder(string folderName)
    {
        if (!string.IsNullOrEmpty(folderName) &&
            Directory.Exists(folderName))
        {
            Directory.Delete(folderName, true);
        }
    }

    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
        return null;
    }

    protected override ObjectType ObjectType => ObjectType.Screen;

    protected override void InternalCleanUp()
    {
    }
}
