/*
 * Shared helpers for explorer commands. They keep a folder's InitialScreenID in step with its
 * children when items are added, deleted or moved, create backups, pick the system switches of a
 * master screen, and choose which explorer item to select after a delete. Folder updates read the
 * navigation object from the screen design service, build a single replace patch with
 * CreateInitialIdPatches and apply it through the service. The delete helper returns the folder's
 * previous initial id so that the add helper can restore it later, and -1 is treated as unset
 * throughout. View-model calls resolve the explorer item view model from UIServiceProvider and
 * skip the call when the lookup gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal static class ScreenExplorerCommandHelper
    {
        /// <summary>
        /// Child names that GetEditableSystemSwitches looks up on a master screen.
        /// </summary>
        private const string SlideScreenPrevSwitch = "_MainScreen.S_Prev";
        private const string SlideScreenNextSwitch = "_MainScreen.S_Next";
        private const string IconScreenSHomeSwitch = "_MainScreen.S_Home";

        internal static async Task UpdateFolderScreenInitialIdAsync(Guid objectId, ObjectType objectType, int currentId,
            int idToSet, IScreenDesignService service, IPatchFactory patchFactory, CancellationToken cancellationToken = default)
        {
            // Only content and screen objects affect a folder's initial id, so every other type
            // returns without change.
            if (objectType != ObjectType.Content && objectType != ObjectType.Screen)
            {
                return;
            }

            var navObj = (ScreenObjectInfoBase)service.GetNavigationObject(objectId);

            // The parent is repointed only when it currently names currentId. For example, parent
            // initial 5, currentId 5 and idToSet 8 give 8, while currentId 4 leaves it unchanged;
            // a null parent skips the update.
            if (navObj.Parent?.InitialScreenId == currentId)
            {
                var patches = CreateInitialIdPatches(navObj.Parent!.UniqueId, idToSet, patchFactory);
                await service.ApplyPatchesAsync(patches, navObj.Parent.ObjectType, cancellationToken: cancellationToken)
                    .ConfigureAwait(true);
            }
        }

        internal static async Task<int> UpdateParentFolderInitialIdOnChildrenDeletesAsync(Guid folderId,
            IScreenDesignService service, IPatchFactory patchFactory, CancellationToken cancellationToken = default)
        {
            // Stays -1 and is returned as is when the id is not a folder, when the folder has no
            // initial screen, or when the computed id matches the current one.
            var oldInitialId = -1;
            if (service.GetNavigationObject(folderId) is not ScreenFolderInfo folder)
            {
                return oldInitialId;
            }

            if (folder.InitialScreenId == -1)
            {
                return oldInitialId;
            }

            var newInitialId = -1;
            // Children are visited in order after skipping the first. The current initial id wins
            // if it is still among them; otherwise the first visited child's id is used, or -1
            // when none remain. For example, ids 10, 11 and 12 with initial 20 give 11, and with
            // initial 12 give 12.
            foreach (var child in folder.Children.OrderBy(x => x.Order).Skip(1))
            {
                if (child.Id == folder.InitialScreenId)
                {
                    newInitialId = folder.InitialScreenId;
                    break;
                }

                if (newInitialId == -1)
                {
                    newInitialId = child.Id;
                }
            }

            // Nothing changes, so no patch is applied and -1 is returned, which tells the add path
            // there is nothing to restore.
            if (newInitialId == folder.InitialScreenId)
            {
                return oldInitialId;
            }

            oldInitialId = folder.InitialScreenId;

            var patches = CreateInitialIdPatches(folder.UniqueId, newInitialId, patchFactory);
            await service.ApplyPatchesAsync(patches, folder.ObjectType, cancellationToken: cancellationToken)
                .ConfigureAwait(true);

            return oldInitialId;
        }

        internal static async Task UpdateParentFolderInitialIdOnChildrenAddAsync(Guid folderId, int oldInitialId,
            IScreenDesignService service, IPatchFactory patchFactory, CancellationToken cancellationToken = default)
        {
            if (service.GetNavigationObject(folderId) is not ScreenFolderInfo folder)
            {
                return;
            }

            // A folder without an initial screen takes the child second by order, skipping the
            // first just as the delete path does.
            if (folder.InitialScreenId == -1)
            {
                var newInitial = folder.Children.OrderBy(x => x.Order).Skip(1).FirstOrDefault();

                // No child after the first, so the folder stays at -1.
                if (newInitial == default)
                {
                    return;
                }

                var patches = CreateInitialIdPatches(folder.UniqueId, newInitial.Id, patchFactory);
                await service.ApplyPatchesAsync(patches, folder.ObjectType, cancellationToken: cancellationToken)
                    .ConfigureAwait(true);
            }
            else if (oldInitialId != -1 && folder.InitialScreenId != oldInitialId)
            {
                var patches = CreateInitialIdPatches(folder.UniqueId, oldInitialId, patchFactory);
                await service.ApplyPatchesAsync(patches, folder.ObjectType, cancellationToken: cancellationToken)
                    .ConfigureAwait(true);
            }
        }

        internal static List<IPatch<PropertyObject>> CreateInitialIdPatches(Guid folderId, int initialId,
            IPatchFactory patchFactory)
        {
            var patchList = new List<IPatch<PropertyObject>>();
            // One patch on the folder's UniqueId replaces the "InitialScreenID" property; it is
            // wrapped in a list because ApplyPatchesAsync is called with the list.
            IPatch<PropertyObject> patch = patchFactory.CreatePatch<PropertyObject>(folderId);
            patch.Replace("InitialScreenID", initialId);
            patchList.Add(patch);
            return patchList;
        }

        internal static async Task<BackupProvider> CreateBackupAsync(StoreInfo storeinfo, Guid masterScreenId, IList<Guid> objectIds)
        {
            // The backup is created and awaited with a default token before the provider is
            // returned, so the caller receives a provider whose backup has completed.
            var backupProvider = new BackupProvider(new GraphicObjectBackupData(storeinfo, masterScreenId,
                objectIds, true));
            await backupProvider.CreateBackup(default).ConfigureAwait(true);
            return backupProvider;
        }

        internal static ICollection<PropertyObject> GetEditableSystemSwitches(MasterScreen masterScreen)
        {
            if (masterScreen == null)
            {
                throw new ArgumentNullException(nameof(masterScreen));
            }

            // Icon screens yield their home switch, and slide screens yield the previous and next
            // switches only when both exist. Any other type, or a missing child, yields an empty
            // array.
            switch (masterScreen.MasterScreenType)
            {
                case NavigationType.Icon:
                    if (masterScreen.GetChild(IconScreenSHomeSwitch) is { } prop)
                    {
                        return new[] { prop };
                    }

                    break;
                case NavigationType.Slide:
                    if (masterScreen.GetChild(SlideScreenPrevSwitch) is { } propPrev &&
                        masterScreen.GetChild(SlideScreenNextSwitch) is { } propNext)
                    {
                        return new[] { propPrev, propNext };
                    }

                    break;
            }

            return Array.Empty<PropertyObject>();
        }

        internal static void SetScreenToOpenInPreview(ICollection<UniqueObjectInfoBase>? screenObjectInfo)
        {
            // Prefers the last content, content folder or master screen entry, and falls back to
            // the last entry of any type; null or empty input does nothing.
            var objectInfo = screenObjectInfo?.LastOrDefault(a => a.ObjectType is ObjectType.Content or ObjectType.ContentFolder or ObjectType.MasterScreen) ??
                             screenObjectInfo?.LastOrDefault();

            if (objectInfo != null)
            {
                GetScreenDesignExplorerItemViewModel()?.SetScreenToOpenInPreview(objectInfo.ObjectType, objectInfo.UniqueId);
            }
        }

        internal static void SetScreenToOpenInPreview(ObjectType objectType, Guid uniqueId)
        {
            GetScreenDesignExplorerItemViewModel()?.SetScreenToOpenInPreview(objectType, uniqueId);
        }

        internal static void SelectExplorerItemAndOpenInPreview(SelectScreenDesignExplorerItemInfo? selectScreenDesignExplorerItemInfo)
        {
            GetScreenDesignExplorerItemViewModel()?.SelectExplorerItemAndOpenInPreview(selectScreenDesignExplorerItemInfo);
        }

        private static ScreenDesignExplorerItemViewModel? GetScreenDesignExplorerItemViewModel()
        {
            // Looked up by name on each call rather than cached; the callers' null-conditional
            // calls do nothing when this returns null.
            return (ScreenDesignExplorerItemViewModel?)UIServiceProvider.Instance.Resolve(typeof(object), "ScreenDesignExplorerItemViewModel");
        }

        internal static SelectScreenDesignExplorerItemInfo? GetExplorerItemToSelectOnDeletionOfAddItem(IScreenDesignExplorerItem currentItem)
        {
            IScreenDesignExplorerItem child;
            int currentObjNextIndex;
            IScreenDesignExplorerItem parent;

            switch (currentItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.ScreensFolder:
                case ScreenDesignExplorerItemType.ContentsFolder:
                case ScreenDesignExplorerItemType.Folder:
                case ScreenDesignExplorerItemType.ContentFolder:

                    // A folder selects its last child, or the folder itself when it has no
                    // children.
                    var lastChild = currentItem.Children.LastOrDefault() as IScreenDesignExplorerItem;

                    return lastChild != null
                        ? new SelectScreenDesignExplorerItemInfo()
                        {
                            ScreenDesignExplorerItemType = lastChild.ScreenDesignExplorerItemType,
                            ObjectId = lastChild.ObjectId
                        }
                        : new SelectScreenDesignExplorerItemInfo()
                        {
                            ScreenDesignExplorerItemType = currentItem.ScreenDesignExplorerItemType,
                            ObjectId = currentItem.ObjectId
                        };
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Content:

                    // A leaf item selects its next sibling, or stays on itself when it is the last
                    // child. For example, index 0 of 3 selects index 1, and index 2 of 3 keeps the
                    // item.
                    parent = (IScreenDesignExplorerItem)currentItem.Parent!;
                    var currentObjIndex = parent.Children.OfType<IScreenDesignExplorerItem>()
                        .FindIndex(x => x == currentItem);

                    if (currentObjIndex + 1 == parent.Children.Count)
                    {
                        return new SelectScreenDesignExplorerItemInfo()
                        {
                            ScreenDesignExplorerItemType = currentItem.ScreenDesignExplorerItemType,
                            ObjectId = currentItem.ObjectId
                        };
                    }

                    currentObjNextIndex = currentObjIndex + 1;
                    child = (IScreenDesignExplorerItem)parent.Children[currentObjNextIndex];
                    return new SelectScreenDesignExplorerItemInfo()
                    {
                        ScreenDesignExplorerItemType = child.ScreenDesignExplorerItemType,
                        ObjectId = child.ObjectId
                    };
            }

            // Any other item type gives null, meaning no selection info is produced.
            return null;
        }

        internal static SelectScreenDesignExplorerItemInfo? GetExplorerItemToSelectOnDeletion(IScreenDesignExplorerItem lastItemToDelete,
            ICollection<Guid> idsToDelete)
        {
            // An item without a parent gives null.
            if (lastItemToDelete.Parent == null)
            {
                return null;
            }

            var parent = (IScreenDesignExplorerItem)lastItemToDelete.Parent;
            var lastItemToDeleteIndex = parent.Children.OfType<IScreenDesignExplorerItem>().FindIndex(x => x == lastItemToDelete);

            //Find next object after last item to select in parent else go back to find and select on in list
            foreach (var item in parent.Children.Skip(lastItemToDeleteIndex + 1).OfType<IScreenDesignExplorerItem>())
            {
                // Items without an ObjectId are passed over, as are items that are also being
                // deleted.
                if (item.ObjectId != null && !idsToDelete.Contains((Guid)item.ObjectId))
                {
                    return new SelectScreenDesignExplorerItemInfo()
                    {
                        ScreenDesignExplorerItemType = item.ScreenDesignExplorerItemType,
                        ObjectId = item.ObjectId
                    };
                }
            }

            // Then earlier siblings are scanned, from the nearest one back to the first.
            for (var i = lastItemToDeleteIndex - 1; i >= 0; i--)
            {
                var screenDesignExplorerItem = (IScreenDesignExplorerItem)parent.Children[i];

                if (screenDesignExplorerItem.ObjectId != null && !idsToDelete.Contains((Guid)screenDesignExplorerItem.ObjectId))
                {
                    return new SelectScreenDesignExplorerItemInfo()
                    {
                        ScreenDesignExplorerItemType = screenDesignExplorerItem.ScreenDesignExplorerItemType,
                        ObjectId = screenDesignExplorerItem.ObjectId
                    };
                }
            }

            //If no more items left select folder
            if (parent.ObjectId != null && idsToDelete.Contains((Guid)parent.ObjectId))
            {
                // A parent that is itself being deleted yields no selection; a parent with a null
                // ObjectId is still returned.
                return null;
            }

            return new SelectScreenDesignExplorerItemInfo()
            {
                ScreenDesignExplorerItemType = parent.ScreenDesignExplorerItemType,
                ObjectId = parent.ObjectId
            };
        }
    }

    /// <summary>
    /// Item type and optional object id naming the explorer row to select.
    /// </summary>
    internal class SelectScreenDesignExplorerItemInfo
    {
        public ScreenDesignExplorerItemType ScreenDesignExplorerItemType { get; set; }

        public Guid? ObjectId { get; set; }
    }
}
