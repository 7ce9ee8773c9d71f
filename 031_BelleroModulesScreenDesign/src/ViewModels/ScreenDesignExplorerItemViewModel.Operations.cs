/*
 * Keeps the screen-design explorer tree in step with the model and turns explorer actions into
 * undoable commands. Cut, copy, delete and paste checks read the current selection. Copy and cut
 * pack the selected ids plus metadata (folder flag, lowest panel id, folder depth, script mode)
 * into backup data, and paste reads that metadata back. Model change notifications add, remove or
 * refresh single tree nodes, and property edits become typed undo commands. The root children are
 * loaded at fixed positions (0 screens, 1 contents, 2 keypads), and several lookups here index
 * `_children` by those positions. BeforePaste stores the chosen start id in `_startPasteId` for
 * the Paste call that follows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.TextScripting;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public partial class ScreenDesignExplorerItemViewModel
    {
        #region Delete

        /// <summary>
        /// Enabled when no text script is being processed and at least one selected item qualifies,
        /// so a mixed selection passes as long as any single item can be deleted.
        /// </summary>
        public override bool CanDelete()
        {
            return !TextScriptProcessingStatus.IsProcessingScript &&
                   Parent.SelectedItems.OfType<IScreenDesignExplorerItem>().Any(CanCutOrDelete);
        }

        #endregion

        #region Cut

        public override bool CanCut()
        {
            return !TextScriptProcessingStatus.IsProcessingScript &&
                   Parent.SelectedItems.OfType<IScreenDesignExplorerItem>().Any(CanCutOrDelete);
        }

        /// <summary>
        /// Screens and contents always qualify. A screen folder qualifies only when it has no
        /// direct ScreenExplorerItem child, and a content folder only when it is empty. Root
        /// folders, keypads and every other type return false.
        /// </summary>
        private static bool CanCutOrDelete(IScreenDesignExplorerItem item)
        {
            return item.ScreenDesignExplorerItemType switch
            {
                ScreenDesignExplorerItemType.Screen => true,
                ScreenDesignExplorerItemType.Content => true,
                ScreenDesignExplorerItemType.Folder => !item.Children.OfType<ScreenExplorerItem>().Any(),
                ScreenDesignExplorerItemType.ContentFolder => item.Children.Count == 0,
                _ => false
            };
        }

        #endregion

        #region Copy

        /// <summary>
        /// Reduces the selection to its distinct item types. With no selection the set is empty and
        /// All() returns true.
        /// </summary>
        private bool CanCopyItem()
        {
            var types = new HashSet<ScreenDesignExplorerItemType>();
            foreach (var item in Parent.SelectedItems.OfType<IScreenDesignExplorerItem>())
            {
                types.Add(item.ScreenDesignExplorerItemType);
            }

            // Example: {Screen, Folder} passes here. {MasterScreen, Screen} fails here, because
            // MasterScreen is not copyable on its own, and is then accepted by the pair check
            // below. {MasterScreen} alone is rejected.
            if (types.All(CanCopy))
            {
                return true;
            }

            return types.Contains(ScreenDesignExplorerItemType.MasterScreen) &&
                   types.Contains(ScreenDesignExplorerItemType.Screen);
        }

        private static bool CanCopy(ScreenDesignExplorerItemType screenDesignExplorerItemType)
        {
            return screenDesignExplorerItemType switch
            {
                ScreenDesignExplorerItemType.Screen => true,
                ScreenDesignExplorerItemType.Content => true,
                ScreenDesignExplorerItemType.Folder => true,
                ScreenDesignExplorerItemType.ContentFolder => true,
                _ => false
            };
        }

        /// <summary>
        /// Handler for the layout-type event subscribed in the constructor. It searches the whole
        /// tree for the screen id and raises a property change so the node's bindings re-read their
        /// values. Ids that match no screen or content node are ignored.
        /// </summary>
        private void OnRootLayoutTypeChanged(LayoutTypeChangedEventArgs e)
        {
            var screenExplorerItem = GetExplorerItem(_children, e.ScreenUniqueId);
            switch (screenExplorerItem)
            {
                case ScreenExplorerItem screen:
                    screen.NotifyPropertyChanged();
                    break;
                case ContentExplorerItem content:
                    content.NotifyPropertyChanged();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Replays a move event on the tree. The source node is first detached from its old parent,
        /// then inserted at the target position, then reopened.
        /// </summary>
        private void OnScreenExplorerItemMoved(ScreenExplorerMovedEventArgs e)
        {
            var screenExplorerItem = GetExplorerItem(_children, e.SourceId);
            if (screenExplorerItem is not IScreenDesignExplorerItem sourceExplorerItem)
            {
                return;
            }

            if (screenExplorerItem.Parent is not IScreenDesignExplorerItem sourceParentExplorerItem)
            {
                return;
            }

            // Selection and expansion are cleared before the node is removed from the old parent's
            // children, and its parent link is reset with null.
            screenExplorerItem.IsSelected = false;
            screenExplorerItem.IsExpanded = false;
            sourceParentExplorerItem.Children.Remove(screenExplorerItem);
            sourceExplorerItem.UpdateParentOnMove(null);

            ExplorerItemBase? targetParent;
            int insertIndex;
            // A null target id means the start of the root the item came from: the screens root
            // when its navigation root is Screens, and the contents root otherwise.
            if (e.TargetId == null)
            {
                targetParent = sourceParentExplorerItem.NavigationRootFolderType == NavigationRootFolderType.Screens
                    ? _children[0] : _children[1];
                insertIndex = 0;
            }
            else if (e.IsMoveAfterTarget)
            {
                // The target must be in the tree here. The result is dereferenced without a null
                // check.
                var target = GetExplorerItem(_children, e.TargetId.Value);
                if (target!.Parent is null)
                {
                    return;
                }

                targetParent = (ExplorerItemBase)target.Parent;
                var targetIndex = targetParent.Children.IndexOf(target);
                if (targetIndex == -1)
                {
                    return;
                }

                insertIndex = targetIndex + 1;
            }
            else
            {
                targetParent = GetExplorerItem(_children, e.TargetId.Value);
                insertIndex = 0;
            }

            if (targetParent is null)
            {
                return;
            }

            // The parent link is set only after the insert, which mirrors the detach order above.
            targetParent.Children.Insert(insertIndex, screenExplorerItem);
            sourceExplorerItem.UpdateParentOnMove(targetParent);
            // Opens the moved item without selecting a child and without preview. The mediator is
            // then sent the new selection.
            OpenExplorerItem(screenExplorerItem, false, false);
            ScreenDesignConcreteMediator.Send(this, Parent.SelectedItems);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. For each change it finds the node by
        /// ObjectId and refreshes it only when the node's class matches the change's ObjectType.
        /// Mismatches and unknown ids are skipped.
        /// </summary>
        private Task UpdateOnPropertyChangeAsync(IReadOnlyCollection<ChangeInfo> propertyChanges)
        {
            propertyChanges.ForEach(x =>
            {
                var explorerItem = GetExplorerItem(_children, x.ObjectId);
                switch (x.ObjectType)
                {
                    case ObjectType.Panel:
                        if (explorerItem is ScreenExplorerItem panelItem)
                        {
                            panelItem.NotifyPropertyChanged();
                        }

                        break;
                    case ObjectType.Content:
                        if (explorerItem is ContentExplorerItem contentItem)
                        {
                            contentItem.NotifyPropertyChanged();
                        }

                        break;
                    case ObjectType.Folder:
                        if (explorerItem is FolderExplorerItem folder)
                        {
                            folder.NotifyPropertyChanged();

                            // When a folder's InitialScreenID changes, the icons of that folder's
                            // direct screen children are recalculated.
                            if (x.PropertyFullNames.Contains("InitialScreenID"))
                            {
                                folder.Children.OfType<ScreenExplorerItem>().ForEach(child => child.UpdateIcon());
                            }
                        }

                        break;
                    case ObjectType.ContentFolder:
                        if (explorerItem is ContentFolderExplorerItem contentFolder)
                        {
                            contentFolder.NotifyPropertyChanged();
                        }

                        break;
                }
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Resolves a selection descriptor to a node. Root folders and the two system keypads come
        /// from their fixed positions in the tree. Screen-side types are searched only under the
        /// screens root, and content types only under the contents root. A null descriptor, a
        /// missing ObjectId or an unknown type gives null.
        /// </summary>
        internal ExplorerItemBase GetExplorerItemByItemTypeAndObjectId(
            SelectScreenDesignExplorerItemInfo selectScreenDesignExplorerItemInfo)
        {
            if (selectScreenDesignExplorerItemInfo is null)
            {
                return null;
            }

            switch (selectScreenDesignExplorerItemInfo.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.ScreensFolder:
                    return _children[0];
                case ScreenDesignExplorerItemType.ContentsFolder:
                    return _children[1];
                case ScreenDesignExplorerItemType.KeypadFolder:
                    return _children[2];
                case ScreenDesignExplorerItemType.SystemNumericKeypad:
                    return _children[2].Children[0];
                case ScreenDesignExplorerItemType.SystemStringKeypad:
                    return _children[2].Children[1];
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Folder:
                    return selectScreenDesignExplorerItemInfo.ObjectId.HasValue
                        ? GetExplorerItem(_children[0].Children, selectScreenDesignExplorerItemInfo.ObjectId.Value)
                        : null;
                case ScreenDesignExplorerItemType.Content:
                case ScreenDesignExplorerItemType.ContentFolder:
                    return selectScreenDesignExplorerItemInfo.ObjectId.HasValue ? GetExplorerItem(_children[1].Children,
                        selectScreenDesignExplorerItemInfo.ObjectId.Value) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Handles delete notifications and expects at most one distinct id of a supported type.
        /// Zero ids means nothing to do, and more than one throws.
        /// </summary>
        private void UpdateOnDelete(IReadOnlyCollection<ChangeInfo> deleteChanges)
        {
            var deletedIds = deleteChanges
                             .Where(x => AddDeleteSupportedTypes.Contains(x.ObjectType))
                             .Select(x => x.ObjectId).ToHashSet();

            if (deletedIds.Count == 0)
            {
                return;
            }

            if (deletedIds.Count > 1)
            {
                throw Exceptions.InvalidOperation(
                    "ChangeInfoCollection should have one Item only for screen navigation");
            }

            var deletedId = deletedIds.First();

            // The document is closed in the screen controller before the tree lookup, so it is
            // closed even when no node matches.
            ScreenDesignScreenController.Instance.RemoveDocument(deletedId);
            var explorerItem = GetExplorerItem(_children, deletedId);
            if (explorerItem is null)
            {
                return;
            }

            var parentItem = (ExplorerItemBase)explorerItem.Parent;

            // The node and all of its descendants are deselected before removal so the selection
            // holds no detached nodes.
            explorerItem.IsSelected = false;
            if (explorerItem.Children?.Count > 0)
            {
                FlattenChildrenOfType<ExplorerItemBase>(new[] { explorerItem })
                    .ForEach(x => x.IsSelected = false);
            }

            parentItem.Children.Remove(explorerItem);

            // Refreshes the child count of the root (screens or contents) the removed item
            // belonged to.
            UpdateCount(((IScreenDesignExplorerItem)explorerItem).NavigationRootFolderType);

            ScreenDesignConcreteMediator.Send(this, Parent.SelectedItems);
            // With nothing left selected the global selection context is cleared. Otherwise a
            // surviving item is reopened.
            if (Parent.SelectedItems.Count == 0)
            {
                AppContextProvider.SelectionContext.Clear();
                return;
            }

            SelectItemsOnDelete();
        }

        /// <summary>
        /// Works on a snapshot of the selection. Items of removable types are dropped when they
        /// have no ObjectId or the service no longer knows their object. Root folders and keypads
        /// are kept as they are, and items that are not screen-design items are dropped. The first
        /// survivor is opened with its last child focused and shown in preview.
        /// </summary>
        private void SelectItemsOnDelete()
        {
            var selectedItems = Parent.SelectedItems.ToList();

            var filteredItems = new List<ExplorerItemBase>();

            foreach (var item in selectedItems)
            {
                if (item is IScreenDesignExplorerItem screenDesignExplorerItem)
                {
                    if (IsRemovableItem(screenDesignExplorerItem.ScreenDesignExplorerItemType))
                    {
                        if (!screenDesignExplorerItem.ObjectId.HasValue ||
                            _service.GetNavigationObject(screenDesignExplorerItem.ObjectId.Value) is null)
                        {
                            continue;
                        }
                    }

                    filteredItems.Add(item);
                }
            }

            if (filteredItems.Count == 0)
            {
                AppContextProvider.SelectionContext.Clear();
                return;
            }

            OpenExplorerItem(filteredItems.First(), true, true);
        }

        /// <summary>
        /// Lists the item types whose backing object can disappear, and so the types whose
        /// existence SelectItemsOnDelete checks.
        /// </summary>
        private static bool IsRemovableItem(ScreenDesignExplorerItemType type)
        {
            return type switch
            {
                ScreenDesignExplorerItemType.MasterScreen => true,
                ScreenDesignExplorerItemType.Screen => true,
                ScreenDesignExplorerItemType.Content => true,
                ScreenDesignExplorerItemType.Folder => true,
                ScreenDesignExplorerItemType.ContentFolder => true,
                _ => false
            };
        }

        /// <summary>
        /// Handles add notifications with the same rule as delete: at most one distinct supported
        /// id, and more than one throws. The object is read from the service, its parent node is
        /// resolved, and a node of the matching class is built and inserted.
        /// </summary>
        private Task UpdateOnAddAsync(IReadOnlyCollection<ChangeInfo> addChanges)
        {
            var addedIds = addChanges
                           .Where(x => AddDeleteSupportedTypes.Contains(x.ObjectType))
                           .Select(x => x.ObjectId).ToHashSet();

            if (addedIds.Count == 0)
            {
                return Task.CompletedTask;
            }

            if (addedIds.Count > 1)
            {
                throw Exceptions.InvalidOperation(
                    "ChangeInfoCollection should have one Item only for screen navigation");
            }

            var addedId = addedIds.First();

            var objectInfo = _service.GetNavigationObject(addedId);
            var parentNode = GetParentNode(objectInfo.ObjectType, objectInfo.GetParentFolder()?.UniqueId);
            var itemToBeAdded = GetItemToBeAdded(objectInfo, parentNode);
            if (itemToBeAdded is null)
            {
                throw Exceptions.InvalidOperation("Item is not added in explorer");
            }

            // For a ScreenFolder object GetParentNode returns null, so the node is built but not
            // inserted anywhere.
            if (parentNode is not null)
            {
                // The insert index is the number of leading siblings whose Order is lower than the
                // new object's Order, which keeps Order-sorted children sorted. Example: sibling
                // orders 0, 1, 3 and a new order of 2 give index 2.
                var position = parentNode.Children.OfType<IScreenDesignExplorerItem>()
                    .TakeWhile(x => x.Order < objectInfo.Order).Count();
                parentNode.Children.Insert(position, itemToBeAdded);
            }

            UpdateCount(((IScreenDesignExplorerItem)itemToBeAdded).NavigationRootFolderType);

            // Opens the new node when it matches the pending target recorded by
            // SetScreenToOpenInPreview.
            if (objectInfo.ObjectType == ScreenToOpenOnPaste.ObjectType &&
                objectInfo.UniqueId == ScreenToOpenOnPaste.Id)
            {
                OpenExplorerItem(itemToBeAdded, true, true);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the navigation object to its node class. A ScreenInfo whose ObjectType is
        /// MasterScreen becomes a MasterScreenExplorerItem built from the id only. Unknown info
        /// types give null, which the caller turns into an exception.
        /// </summary>
        private ExplorerItemBase? GetItemToBeAdded(UniqueObjectInfoBase objectInfo, ExplorerItemBase parentNode)
        {
            switch (objectInfo)
            {
                case ScreenFolderInfo screenFolderInfo:
                    return new FolderExplorerItem(screenFolderInfo, this, parentNode);

                case ScreenInfo screenInfo:
                    return screenInfo.ObjectType switch
                    {
                        ObjectType.MasterScreen => new MasterScreenExplorerItem(objectInfo.UniqueId, this, parentNode),
                        _ => new ScreenExplorerItem(screenInfo, this, parentNode)
                    };

                case ContentInfo contentInfo:
                    return new ContentExplorerItem(contentInfo, this, parentNode);

                case ContentFolderInfo contentFolderInfo:
                    return new ContentFolderExplorerItem(contentFolderInfo, this, parentNode);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Screens uses the first root child; every other root type uses the first
        /// ContentsFolderExplorerItem, and First() throws if there is none. UpdateCountAsync is
        /// called without being awaited.
        /// </summary>
        private void UpdateCount(NavigationRootFolderType rootFolderType)
        {
            if (rootFolderType == NavigationRootFolderType.Screens)
            {
                var screenFolder = _children.First() as IChildCountExplorerItem;
                screenFolder?.UpdateCountAsync();
            }
            else
            {
                var contentFolder = _children.OfType<ContentsFolderExplorerItem>().First() as IChildCountExplorerItem;
                contentFolder?.UpdateCountAsync();
            }
        }

        /// <summary>
        /// Picks the node that should receive a new object. Folders, master screens and panels go
        /// under the screens root, or into the folder found by parentId inside it. Content goes
        /// under the contents root, or into its content folder. Content folders always go directly
        /// under the contents root, and keypads go under the keypad folder. A parentId that matches
        /// no node yields null. Any other type throws NotSupported.
        /// </summary>
        private ExplorerItemBase? GetParentNode(ObjectType objectType, Guid? parentId)
        {
            return objectType switch
            {
                ObjectType.ScreenFolder =>
                    null,
                ObjectType.Folder or ObjectType.MasterScreen or ObjectType.Panel =>
                    parentId is not null
                        ? GetExplorerItem(_children.First().Children, parentId.Value)
                        : _children.First(),
                ObjectType.Content =>
                    parentId is not null
                        ? GetExplorerItem(_children.Skip(1).First().Children, parentId.Value)
                        : _children.Skip(1).First(),
                ObjectType.ContentFolder =>
                    _children.Skip(1).First(),
                ObjectType.Numpad or ObjectType.Stringpad =>
                    _children.OfType<SystemKeypadFolderExplorerItem>().First(),
                _ =>
                    throw Exceptions.NotSupported("only Screen Explorer object types are supported")
            };
        }

        /// <summary>
        /// Depth-first pre-order search that returns the first node whose ObjectId equals the id.
        /// Every visited node is cast to IScreenDesignExplorerItem, so a node of another kind makes
        /// it throw. A node with a null ObjectId never matches.
        /// </summary>
        private static ExplorerItemBase? GetExplorerItem(IEnumerable<ExplorerItemBase> children, Guid objectId)
        {
            foreach (var child in children)
            {
                if (((IScreenDesignExplorerItem)child).ObjectId == objectId)
                {
                    return child;
                }

                var innerItem = GetExplorerItem(child.Children, objectId);
                if (innerItem is not null)
                {
                    return innerItem;
                }
            }

            return null;
        }

        private OperationContext ShowMessageDialogResult()
        {
            return MessageDialogHelper.ShowDeleteConfirmationDialog(_applicationService.MessageDialogService,
                "MSG_CONFIRMATION_LABEL", "MSG_DELETE_SELECTEDPANELS", "Bellero.Main.Localization");
        }

        private OperationContext ShowMessageDialogCutScreenResult()
        {
            return MessageDialogHelper.ShowDeleteConfirmationDialog(_applicationService.MessageDialogService,
                "MSG_CONFIRMATION_LABEL", "MSG_CUTSCREEN_SELECTEDPANELS", "Bellero.Main.Localization");
        }

        /// <summary>
        /// For a cut, the selection is packed and copied to the clipboard first, and the items are
        /// then deleted through the same path as a delete. A cut the user declined in the folder
        /// popup stops before anything is copied.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (undoableAction == UndoableAction.Cut)
            {
                var (backupData, cutResult) = ProcessSelectedItemsForCut(Parent.SelectedItems);
                if (!cutResult)
                {
                    return;
                }

                // Manifold backup data is routed to its own clipboard overload; all other data
                // goes through the general one.
                await (backupData is IManifoldBackupData manifoldBackupData
                    ? _applicationService.ClipboardService.Copy(manifoldBackupData)
                    : _applicationService.ClipboardService.Copy(backupData)).ConfigureAwait(true);
            }

            // Returns true when deletion must stop. This happens only for non-cut actions where
            // the user rejects the confirmation. A cut never shows this dialog, because its popup
            // was already handled.
            if (ValidateConditionsForDelete(undoableAction))
            {
                return;
            }

            var result = new DeleteParam() { ObjectNameIfSingleDelete = null, LastItemToDelete = null };
            // Both folder helpers return false on every path, so this check never stops the delete
            // and the loop always covers the whole selection.
            if (ProcessSelectedItemsForDelete(result))
            {
                return;
            }

            // Stops when no selected item was eligible, for example only non-empty content folders
            // or master screens.
            if (result.ItemsToDelete.Count == 0 || result.LastItemToDelete is null)
            {
                return;
            }

            await ExecuteUndoableCommandForDelete(undoableAction, result).ConfigureAwait(false);
        }

        /// <summary>
        /// Fills the DeleteParam from the selection by node class. Classes with no case here, and
        /// folders rejected by their helper, add nothing.
        /// </summary>
        private bool ProcessSelectedItemsForDelete(DeleteParam result)
        {
            foreach (ExplorerItemBase selectedItem in Parent.SelectedItems)
            {
                switch (selectedItem)
                {
                    case FolderExplorerItem folderExplorerItem:
                        if (PrepareDeleteFolderItemParameter(folderExplorerItem, result))
                        {
                            return true;
                        }

                        break;
                    case ContentFolderExplorerItem contentFolder:
                        if (PrepareDeleteContentFolderItemParameter(contentFolder, result))
                        {
                            return true;
                        }

                        break;
                    case ScreenExplorerItem screenExplorerItem:
                        PrepareDeleteScreenItemParameter(result, screenExplorerItem);
                        break;
                    case ContentExplorerItem contentExplorerItem:
                        PrepareDeleteContentItemParameter(result, contentExplorerItem);
                        break;
                }
            }

            return false;
        }

        private bool ValidateConditionsForDelete(UndoableAction undoableAction)
        {
            return undoableAction != UndoableAction.Cut && !ShowMessageDialogResult().CanExecute;
        }

        /// <summary>
        /// Flattens the parent-to-ids map into one id set. When any content or content-folder type
        /// is in the set, both the backup data and the root type switch to contents, so a mixed
        /// selection is treated as contents. The node to select after deletion is derived from the
        /// last eligible item.
        /// </summary>
        private async Task ExecuteUndoableCommandForDelete(UndoableAction undoableAction, DeleteParam result)
        {
            var infoCollection = result.ItemsToDelete.Values.SelectMany(x => x).ToHashedSet();
            var localizedKeyForMultipleItems =
                LocalizedKeyForMultipleItems(infoCollection.Count, result.TypeOfObjectToDelete, undoableAction);

            var backupData = new ScreenExplorerBackupData(_service, infoCollection)
            { ObjectType = ObjectType.Panel };
            var navigationRootFolderType = NavigationRootFolderType.Screens;
            if (result.TypeOfObjectToDelete.Contains(ObjectType.Content) ||
                result.TypeOfObjectToDelete.Contains(ObjectType.ContentFolder))
            {
                backupData.ObjectType = ObjectType.Content;
                navigationRootFolderType = NavigationRootFolderType.Contents;
            }

            await ExecuteUndoableCommand(new Commands.DeleteCommand(new DeleteCommandArgs
            {
                Service = _service,
                ItemsToDeleteWithParentId = result.ItemsToDelete,
                RootFolderType = navigationRootFolderType,
                ScreenExplorerBackupData = backupData,
                PatchFactory = _patchFactory,
                ObjectNameIfSingleDelete = result.ObjectNameIfSingleDelete,
                LocalizedKeyForMultipleItems = localizedKeyForMultipleItems,
                SelectScreenDesignExplorerItemInfo =
                    ScreenExplorerCommandHelper.GetExplorerItemToSelectOnDeletion(result.LastItemToDelete, infoCollection),
                UndoableAction = undoableAction
            })).ConfigureAwait(true);
        }

        /// <summary>
        /// Keys the content id by its parent folder id, or Guid.Empty at the root. A missing
        /// ObjectId throws. The last and name fields are overwritten on each call, so they end up
        /// describing the last eligible item in selection order.
        /// </summary>
        private static void PrepareDeleteContentItemParameter(DeleteParam result,
            ContentExplorerItem contentExplorerItem)
        {
            result.ItemsToDelete.Add(GetParentFolderId(contentExplorerItem),
                contentExplorerItem.ObjectId ??
                throw Exceptions.InvalidOperation("Content UniqueId Id can not be null"));
            result.LastItemToDelete = contentExplorerItem;
            result.ObjectNameIfSingleDelete = contentExplorerItem.Name;
            result.TypeOfObjectToDelete.Add(ObjectType.Content);
        }

        private static void PrepareDeleteScreenItemParameter(DeleteParam result,
            ScreenExplorerItem screenExplorerItem)
        {
            result.ItemsToDelete.Add(GetParentFolderId(screenExplorerItem),
                screenExplorerItem.ObjectId ?? throw Exceptions.InvalidOperation("Screen UniqueId Id can not be null"));
            result.LastItemToDelete = screenExplorerItem;
            result.ObjectNameIfSingleDelete = screenExplorerItem.Name;
            result.TypeOfObjectToDelete.Add(ObjectType.Panel);
        }

        /// <summary>
        /// A content folder is added only when it is empty, keyed by Guid.Empty. A non-empty folder
        /// is skipped without notice.
        /// </summary>
        private static bool PrepareDeleteContentFolderItemParameter(ContentFolderExplorerItem contentFolder,
            DeleteParam result)
        {
            if (contentFolder.Children.Count == 0)
            {
                result.ItemsToDelete.Add(Guid.Empty,
                    contentFolder.ObjectId ?? throw Exceptions.InvalidOperation("Folder UniqueId Id can not be null"));
                result.LastItemToDelete = contentFolder;
                result.ObjectNameIfSingleDelete = contentFolder.Name;
                result.TypeOfObjectToDelete.Add(ObjectType.ContentFolder);
            }

            return false;
        }

        /// <summary>
        /// A screen folder is added only when it has exactly one child. Any other child count skips
        /// it.
        /// </summary>
        private static bool PrepareDeleteFolderItemParameter(FolderExplorerItem folderExplorerItem,
            DeleteParam result)
        {
            if (folderExplorerItem.Children.Count == 1)
            {
                result.ItemsToDelete.Add(GetParentFolderId(folderExplorerItem),
                    folderExplorerItem.ObjectId ??
                    throw Exceptions.InvalidOperation("Folder UniqueId Id can not be null"));
                result.LastItemToDelete = folderExplorerItem;
                result.ObjectNameIfSingleDelete = folderExplorerItem.Name;
                result.TypeOfObjectToDelete.Add(ObjectType.Folder);
            }

            return false;
        }

        /// <summary>
        /// Returns Guid.Empty when the parent is a root folder, any other non-folder node, or a
        /// folder without an ObjectId.
        /// </summary>
        private static Guid GetParentFolderId(IScreenDesignExplorerItem explorerItem) => explorerItem.Parent switch
        {
            FolderExplorerItem folderExplorerItem => folderExplorerItem.ObjectId ?? Guid.Empty,
            ContentFolderExplorerItem contentFolderExplorerItem => contentFolderExplorerItem.ObjectId ?? Guid.Empty,
            _ => Guid.Empty
        };

        /// <summary>
        /// Returns null for zero or one item; the undo entry then uses the single object name. With
        /// one object type the key depends on that type and on cut or delete. Mixed types fall back
        /// to the panel keys. Example: three contents cut give CUTCONTENTS; a screen plus a folder
        /// deleted give DELETEPANELS.
        /// </summary>
        private static string LocalizedKeyForMultipleItems(int count,
            IReadOnlyCollection<ObjectType> typeOfObjectToDelete, UndoableAction undoableAction)
        {
            if (count <= 1)
            {
                return null;
            }

            if (typeOfObjectToDelete.Count == 1)
            {
                return typeOfObjectToDelete.First() switch
                {
                    ObjectType.Panel =>
                        undoableAction == UndoableAction.Cut ? "CMB_UNDOSTACK_CUTPANELS" : "CMB_UNDOSTACK_DELETEPANELS",
                    ObjectType.Content =>
                        undoableAction == UndoableAction.Cut
                            ? "CMB_UNDOSTACK_CUTCONTENTS"
                            : "CMB_UNDOSTACK_DELETECONTENTS",
                    ObjectType.Folder or ObjectType.ContentFolder =>
                        undoableAction == UndoableAction.Cut
                            ? "CMB_UNDOSTACK_CUTFOLDERS"
                            : "CMB_UNDOSTACK_DELETEFOLDERS",
                    _ => null
                };
            }

            return undoableAction == UndoableAction.Cut ? "CMB_UNDOSTACK_CUTPANELS" : "CMB_UNDOSTACK_DELETEPANELS";
        }

        #endregion

        #region Copy/Paste

        public override bool CanCopy()
        {
            return !TextScriptProcessingStatus.IsProcessingScript && CanCopyItem();
        }

        /// <summary>
        /// A cut returns null here because Delete performs the clipboard copy for cuts itself. An
        /// empty collection also returns null, so nothing is copied.
        /// </summary>
        public override Task<BackupData?> Copy(UndoableAction undoableAction,
            CancellationToken cancellationToken = default)
        {
            if (undoableAction == UndoableAction.Cut)
            {
                return Task.FromResult<BackupData>(null);
            }

            var copyParam = ProcessSelectedItemsForCopy(Parent.SelectedItems);

            if (copyParam.ItemsToCopy.Count == 0)
            {
                return Task.FromResult<BackupData>(null);
            }

            return Task.FromResult(CreateBackupData(copyParam));
        }

        /// <summary>
        /// Accumulates over the selection. MinCopiedId tracks the lowest panel or folder id, with 0
        /// meaning not set yet. MaxFolderDepth keeps the largest folder depth, and IsFolderCopied
        /// is set once any folder is seen. CopiedItemType is whatever the last screen, content or
        /// content folder set it to. Selected items of other classes are ignored.
        /// </summary>
        private static CopyParam ProcessSelectedItemsForCopy(IEnumerable<object> selectedItems)
        {
            var result = new CopyParam
            { IsFolderCopied = false, CopiedItemType = ObjectType.Panel, MinCopiedId = 0, MaxFolderDepth = 0 };
            foreach (var selectedItem in selectedItems)
            {
                switch (selectedItem)
                {
                    case FolderExplorerItem folderExplorerItem:
                        result.IsFolderCopied = IsScreenFolderCopied(folderExplorerItem, result);
                        break;
                    case ContentFolderExplorerItem contentFolder:
                        CopyContentFolderItem(contentFolder, result);
                        break;
                    case ScreenExplorerItem screenExplorerItem:
                        AddScreenAndContentItem(screenExplorerItem.PanelId, screenExplorerItem.ObjectId.GetValueOrDefault(), result);
                        result.CopiedItemType = ObjectType.Panel;
                        break;
                    case ContentExplorerItem contentExplorerItem:
                        AddScreenAndContentItem(contentExplorerItem.PanelId, contentExplorerItem.ObjectId.GetValueOrDefault(),
                            result);
                        result.CopiedItemType = ObjectType.Content;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same accumulation as copy, except that folders go through a confirmation popup. Once the
        /// user declines, CutPopupResponse is false and later screens and contents are skipped.
        /// That flag is returned so Delete can abort the cut.
        /// </summary>
        private (BackupData backupData, bool processedResult) ProcessSelectedItemsForCut(
            IEnumerable<object> selectedItems)
        {
            var result = new CopyParam
            {
                IsFolderCopied = false,
                CopiedItemType = ObjectType.Panel,
                MinCopiedId = 0,
                MaxFolderDepth = 0,
                IsCutPopUpShown = false,
                CutPopupResponse = true
            };

            foreach (var selectedItem in selectedItems)
            {
                switch (selectedItem)
                {
                    case FolderExplorerItem folder:
                        ProcessFolderItem(result, folder);
                        break;
                    case ContentFolderExplorerItem contentFolder:
                        ProcessContentFolderItem(result, contentFolder);
                        break;
                    case ScreenExplorerItem screenExplorerItem:
                        if (!result.CutPopupResponse)
                        {
                            continue;
                        }

                        AddScreenAndContentItem(screenExplorerItem.PanelId, screenExplorerItem.ObjectId.GetValueOrDefault(), result);
                        result.CopiedItemType = ObjectType.Panel;
                        break;
                    case ContentExplorerItem contentExplorerItem:
                        if (!result.CutPopupResponse)
                        {
                            continue;
                        }

                        AddScreenAndContentItem(contentExplorerItem.PanelId, contentExplorerItem.ObjectId.GetValueOrDefault(),
                            result);
                        result.CopiedItemType = ObjectType.Content;
                        break;
                }
            }

            return (CreateBackupData(result), result.CutPopupResponse);
        }

        /// <summary>
        /// The popup is asked for at most once per cut. A content folder is packed only when the
        /// answer is yes and it holds no content items.
        /// </summary>
        private void ProcessContentFolderItem(CopyParam result, ContentFolderExplorerItem contentFolder)
        {
            if (!result.IsCutPopUpShown)
            {
                result.CutPopupResponse = ShowCutMessagePopup(contentFolder, result);
            }

            if (result.CutPopupResponse && !contentFolder.Children.OfType<ContentExplorerItem>().Any())
            {
                CopyContentFolderItem(contentFolder, result);
            }
        }

        /// <summary>
        /// A screen folder is packed only when the answer is yes and it has no direct screen child.
        /// </summary>
        private void ProcessFolderItem(CopyParam result, FolderExplorerItem folder)
        {
            if (!result.IsCutPopUpShown)
            {
                result.CutPopupResponse = ShowCutMessagePopup(folder, result);
            }

            if (result.CutPopupResponse && !folder.Children.OfType<ScreenExplorerItem>().Any())
            {
                result.IsFolderCopied = IsScreenFolderCopied(folder, result);
            }
        }


        /// <summary>
        /// Keeps the smallest panel id seen so far, treating 0 as unset. Example: ids 12, 5 and 9
        /// leave MinCopiedId at 5.
        /// </summary>
        private static void AddScreenAndContentItem(int panelId, Guid item, CopyParam result)
        {
            if (result.MinCopiedId > panelId || result.MinCopiedId == 0)
            {
                result.MinCopiedId = panelId;
            }

            result.ItemsToCopy.Add(item);
        }

        /// <summary>
        /// The IsCutPopUpShown guard repeats the caller's check. When the popup was already shown
        /// this returns false, and that would overwrite CutPopupResponse if the caller did not
        /// check first.
        /// </summary>
        private bool ShowCutMessagePopup(FolderExplorerItem folder, CopyParam result)
        {
            return !result.IsCutPopUpShown && ShowMessage(folder, folder.ScreenDesignExplorerItemType, result);
        }

        private bool ShowCutMessagePopup(ContentFolderExplorerItem folder, CopyParam result)
        {
            return !result.IsCutPopUpShown && ShowMessage(folder, folder.ScreenDesignExplorerItemType, result);
        }

        /// <summary>
        /// Uses the lowest panel id among the folder's contents. An empty folder gives 0, which
        /// never replaces the minimum. Depth is set to 1 and not maxed, and the type becomes
        /// Content.
        /// </summary>
        private static void CopyContentFolderItem(ContentFolderExplorerItem contentFolder, CopyParam result)
        {
            var id = GetMinIdFromContentFolder(contentFolder);
            if (result.MinCopiedId > id || result.MinCopiedId == 0)
            {
                if (id != 0)
                {
                    result.MinCopiedId = id;
                }
            }

            result.IsFolderCopied = true;
            result.CopiedItemType = ObjectType.Content;
            result.MaxFolderDepth = 1;
            result.ItemsToCopy.Add(contentFolder.ObjectId.GetValueOrDefault());
        }

        /// <summary>
        /// The metadata written here is read back by CanPaste and Paste. HasFolder holds the bool
        /// text, MinId the lowest panel id, and MaxFolderDepth the depth. ScriptMode holds the enum
        /// name, which BeforePaste compares against the current mode.
        /// </summary>
        private BackupData CreateBackupData(CopyParam result)
        {
            return new ScreenExplorerBackupData(_service, result.ItemsToCopy)
            {
                ObjectType = result.CopiedItemType,
                Metadata = new Dictionary<string, string>
                {
                    { HasFolder, $"{result.IsFolderCopied}" },
                    { MinId, $"{result.MinCopiedId}" },
                    { StringMaxFolderDepth, $"{result.MaxFolderDepth}" },
                    { "ScriptMode", $"{ScriptMode}" }
                }
            };
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the prompt appears when a Folder has screen or
        /// master-screen children, or whenever the item is a ContentFolder. Showing the prompt sets
        /// IsCutPopUpShown. The method returns false only if the user declines. A folder without
        /// screens returns true without prompting and leaves the flag unset.
        /// </summary>
        private bool ShowMessage(ExplorerItemBase explorerItemBase, ScreenDesignExplorerItemType item,
            CopyParam result)
        {
            if ((explorerItemBase.Children.OfType<ScreenExplorerItem>().Any() ||
                 explorerItemBase.Children.OfType<MasterScreenExplorerItem>().Any()) &&
                item == ScreenDesignExplorerItemType.Folder || item == ScreenDesignExplorerItemType.ContentFolder)
            {
                result.IsCutPopUpShown = true;
                if (!ShowMessageDialogCutScreenResult().CanExecute)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always returns true. The folder's lowest id feeds MinCopiedId. Depth is 2 when the
        /// folder has a subfolder and 1 otherwise, and the largest value over the selection is
        /// kept.
        /// </summary>
        private static bool IsScreenFolderCopied(FolderExplorerItem folder, CopyParam result)
        {
            var id = GetMinIdFromFolder(folder);
            if (result.MinCopiedId > id || result.MinCopiedId == 0)
            {
                result.MinCopiedId = id;
            }

            var statusOfDepth = folder.Children.OfType<FolderExplorerItem>().Any() ? 2 : 1;
            if (result.MaxFolderDepth < statusOfDepth)
            {
                result.MaxFolderDepth = statusOfDepth;
            }

            result.ItemsToCopy.Add(folder.ObjectId.GetValueOrDefault());
            return true;
        }

        /// <summary>
        /// Starts from the folder's own FolderId and takes the minimum over the PanelId of direct
        /// screens and, recursively, over subfolders. Example: FolderId 40 with a screen 12 and a
        /// subfolder whose minimum is 7 gives 7.
        /// </summary>
        private static int GetMinIdFromFolder(FolderExplorerItem folderExplorerItem)
        {
            var minIdFromInnerFolder = folderExplorerItem.FolderId;
            foreach (var child in folderExplorerItem.Children)
            {
                switch (child)
                {
                    case ScreenExplorerItem screenExplorerItem:
                        if (minIdFromInnerFolder > screenExplorerItem.PanelId)
                        {
                            minIdFromInnerFolder = screenExplorerItem.PanelId;
                        }

                        break;
                    case FolderExplorerItem innerFolderExplorerItem:
                        {
                            var calculatedInnerId = GetMinIdFromFolder(innerFolderExplorerItem);
                            if (minIdFromInnerFolder > calculatedInnerId)
                            {
                                minIdFromInnerFolder = calculatedInnerId;
                            }

                            break;
                        }
                }
            }

            return minIdFromInnerFolder;
        }

        /// <summary>
        /// Returns 0 for an empty folder; otherwise the lowest PanelId among its content items.
        /// </summary>
        private static int GetMinIdFromContentFolder(ContentFolderExplorerItem contentFolder)
        {
            return contentFolder.Children.Count <= 0
                ? 0
                : contentFolder.Children.OfType<ContentExplorerItem>().Min(item => item.PanelId);
        }

        /// <summary>
        /// Accumulator for copy and cut. IsCutPopUpShown and CutPopupResponse matter only for cut,
        /// where a false response stops further screens and contents from being added.
        /// </summary>
        private sealed class CopyParam
        {
            public bool IsFolderCopied { get; set; }

            public ObjectType CopiedItemType { get; set; }

            public int MinCopiedId { get; set; }

            public int MaxFolderDepth { get; set; }

            public List<Guid> ItemsToCopy { get; } = new();

            public bool IsCutPopUpShown { get; set; }

            public bool CutPopupResponse { get; set; }
        }
        
        /// <summary>
        /// Gathers delete input. ItemsToDelete maps each parent folder id (Guid.Empty at a root) to
        /// the ids under it, and TypeOfObjectToDelete picks the backup type and the undo text key.
        /// </summary>
        private sealed class DeleteParam
        {
            public string ObjectNameIfSingleDelete { get; set; }

            public IScreenDesignExplorerItem LastItemToDelete { get; set; }

            public MultiValueDictionary<Guid, Guid> ItemsToDelete { get; } = new();

            public HashSet<ObjectType> TypeOfObjectToDelete { get; } = new();
        }

        /// <summary>
        /// The last selected item decides the destination side. On the screens side, panel data is
        /// accepted within the folder-depth limit, and content data only when it holds no folder.
        /// The contents side mirrors this. Data without a HasFolder entry fails the no-folder test,
        /// and keypads and other types never accept a paste.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
            {
                return false;
            }

            if (clipboardInfo?.ClipboardData?.Metadata == null)
            {
                return false;
            }

            if (Parent.SelectedItems.LastOrDefault() is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                return false;
            }

            switch (screenDesignExplorerItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.ScreensFolder:
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Folder:
                    return (clipboardInfo.ClipboardData.ObjectType == ObjectType.Panel && IsFolderDepthMatchForPaste(clipboardInfo.ClipboardData, screenDesignExplorerItem))
                        || (clipboardInfo.ClipboardData.ObjectType == ObjectType.Content &&
                            IsNoFolderInCopiedData(clipboardInfo.ClipboardData));
                case ScreenDesignExplorerItemType.ContentsFolder:
                case ScreenDesignExplorerItemType.Content:
                case ScreenDesignExplorerItemType.ContentFolder:
                    return (clipboardInfo.ClipboardData.ObjectType == ObjectType.Content && IsFolderDepthMatchForPaste(clipboardInfo.ClipboardData, screenDesignExplorerItem))
                        || clipboardInfo.ClipboardData.ObjectType == ObjectType.Panel && IsNoFolderInCopiedData(clipboardInfo.ClipboardData);
                default:
                    return false;
            }
        }

        private static bool IsNoFolderInCopiedData(PropertyObjectBackupData clipboardData)
        {
            return clipboardData.Metadata.TryGetValue(HasFolder, out var value) && value == $"{false}";
        }

        /// <summary>
        /// A missing depth entry means no match. A present but non-numeric value makes int.Parse
        /// throw.
        /// </summary>
        private static bool IsFolderDepthMatchForPaste(PropertyObjectBackupData clipboardData, IScreenDesignExplorerItem selectedItem)
        {
            return clipboardData.Metadata.TryGetValue(StringMaxFolderDepth, out var value) &&
                   IsFolderLevelInLimit(selectedItem, int.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Must run before Paste, since it stores the start id that Paste uses. When the copied
        /// script mode differs from the current one, the user confirms the conversion, with a
        /// message chosen by direction. The new-panel dialog then asks for the starting id.
        /// Cancelling either dialog returns false.
        /// </summary>
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            var parsedScriptMode = default(ScriptMode);
            if (clipboardInfo is null)
            {
                return false;
            }

            if (Parent.SelectedItems.LastOrDefault() is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                return false;
            }

            if (!clipboardInfo.ClipboardData.Metadata.TryGetValue("ScriptMode", out var scriptMode) || !scriptMode.TryParseToEnum<ScriptMode>(out parsedScriptMode))
            {
                return false;
            }

            if (parsedScriptMode != ScriptMode)
            {
                var validationMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                    parsedScriptMode == ScriptMode.Blockly ? "MSG_PASTE_BLOCKLY_TO_EDITOR" : "MSG_PASTE_EDITOR_TO_BLOCKLY");
                var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_CONFIRMATION_LABEL");

                var messageDialogInfo = new MessageDialogInfo()
                {
                    Caption = validationMessage,
                    Title = title,
                    Image = MessageDialogImage.Question,
                    DialogButtons = MessageDialogButtonGroup.YesNo,
                    DefaultButton = MessageDialogResult.Yes
                };

                var result = _applicationService.MessageDialogService.ShowMessageDialog(messageDialogInfo);

                if (result != MessageDialogResult.Yes)
                {
                    return false;
                }
            }

            var dialogResult = _applicationService.DialogService.ShowDialog(screenDesignExplorerItem.GetPanelDialogViewInfo(false, _service),
                Application.Current.MainWindow);

            if (dialogResult.DialogResult == null || dialogResult.DialogResult != true ||
                dialogResult is not NewPanelDialogContext context)
            {
                return false;
            }

            _startPasteId = context.PanelId;
            return true;
        }

        /// <summary>
        /// Re-validates the clipboard and reads MinId, which is the lowest id in the copied data,
        /// and its script mode. It then loads the copied objects from the folder holding the
        /// clipboard file, according to the root side. Depth, id remapping against `_startPasteId`
        /// and overwrite checks each abort with a message when they fail. Only then is a
        /// PasteCommand pushed to the undo stack.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var parsedScriptMode = default(ScriptMode);
            if (clipboardInfo?.ClipboardData.Metadata == null || Parent.SelectedItems.LastOrDefault() is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                return;
            }

            if (!CanPaste(clipboardInfo))
            {
                return;
            }

            if (!clipboardInfo.ClipboardData.Metadata.TryGetValue(MinId, out var minIdValue))
            {
                return;
            }

            if (!minIdValue.TryParseToInt32(out var expectedStartingPasteID))
            {
                return;
            }

            if (!clipboardInfo.ClipboardData.Metadata.TryGetValue("ScriptMode", out var scriptMode) || !scriptMode.TryParseToEnum<ScriptMode>(out parsedScriptMode))
            {
                return;
            }

            var filePath = Path.GetDirectoryName(clipboardInfo.ClipboardFilePath);
            if (!Directory.Exists(filePath))
            {
                return;
            }

            // Panel data loads as screens and all other data as contents, whatever side the
            // selection is on.
            var navigationRootFolderType = clipboardInfo.ClipboardData.ObjectType == ObjectType.Panel ? NavigationRootFolderType.Screens : NavigationRootFolderType.Contents;
            var objectsInfo = ScreenObjectInfoLoader.LoadItemsFromMetaData(filePath, navigationRootFolderType);
            if (objectsInfo.Count == 0)
            {
                return;
            }

            if (!ValidateHierarchyDepthConditionForPasteData(screenDesignExplorerItem, objectsInfo.Values))
            {
                return;
            }

            var newExpectedIDs = ScreenCopyPasteHelper.ValidateAndUpdateExpectedIDs(objectsInfo.Values, _startPasteId,
                expectedStartingPasteID);

            if (!newExpectedIDs.validate)
            {
                _applicationService.StatusNotificationService.ShowNotification("INFO_PANEL_PASTE_MAXID");
                return;
            }

            var overwriteInfoResult =
                ScreenCopyPasteHelper.ValidateAndUpdateOverwriteInfo(_service, objectsInfo.Values, newExpectedIDs.expectedPanel,
                    screenDesignExplorerItem);

            if (!overwriteInfoResult.validate)
            {
                _applicationService.StatusNotificationService.ShowNotification(overwriteInfoResult.errorMessage);
                return;
            }

            var finalResult = ConfirmOverwrite(overwriteInfoResult);
            if (!finalResult)
            {
                return;
            }

            var command = new PasteCommand(new PasteCommandArgs
            {
                Service = _service,
                StoreInfo = StoreInfo,
                ServiceFactory = _serviceClientFactory,
                ObjectsInfo = objectsInfo.Values,
                CopyBackUpDirectory = filePath,
                DestinationParentId = GetSelectedParentId(screenDesignExplorerItem),
                StartingOrderForPaste = GetStartOrderToPasteItems(screenDesignExplorerItem),
                NavigationRootFolderType = screenDesignExplorerItem.NavigationRootFolderType,
                PatchFactory = _patchFactory,
                RemoveScriptModeErrorBlocks = parsedScriptMode != ScriptMode,
                SelectScreenDesignExplorerItemInfo = ScreenExplorerCommandHelper.GetExplorerItemToSelectOnDeletionOfAddItem(screenDesignExplorerItem)
            }, UndoableAction.Paste);

            await ExecuteUndoableCommand(command).ConfigureAwait(true);
        }

        /// <summary>
        /// The tuple is matched by position, so the second element decides whether to ask. The user
        /// is asked only when an overwrite would happen, and any answer other than Yes cancels the
        /// paste.
        /// </summary>
        private bool ConfirmOverwrite((bool canOverwrite, bool overWrite, string message) overwriteInfoResult)
        {
            if (overwriteInfoResult.overWrite)
            {
                var messageDialogResult = _applicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = Bellero.ScreenDesign.Localization.LocalizedStrings.MSG_PANEL_OVERRIDE,
                    Title = Bellero.Main.Localization.LocalizedStrings.MSG_INFO_QUESTION,
                    Image = MessageDialogImage.Question,
                    DialogButtons = MessageDialogButtonGroup.YesNo,
                    DefaultButton = MessageDialogResult.Yes,
                });

                if (messageDialogResult != MessageDialogResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pasting next to a selected screen, folder or content places the items right after it
        /// (Order + 1). Every other selection passes -1.
        /// </summary>
        private static int GetStartOrderToPasteItems(IScreenDesignExplorerItem selectedItem)
        {
            return selectedItem.ScreenDesignExplorerItemType is ScreenDesignExplorerItemType.Screen or ScreenDesignExplorerItemType.Folder or ScreenDesignExplorerItemType.Content
                ? selectedItem.Order + 1
                : -1;
        }

        /// <summary>
        /// Root folders give a null parent id; any other folder gives its ObjectId.
        /// </summary>
        private static Guid? GetSelectedParentId(IScreenDesignExplorerItem selectedItem)
        {
            var selectedFolder = selectedItem.GetSelectedFolder();
            return selectedFolder.ScreenDesignExplorerItemType is ScreenDesignExplorerItemType.ScreensFolder
                or ScreenDesignExplorerItemType.ContentsFolder
                ? null
                : selectedFolder.ObjectId;
        }

        /// <summary>
        /// FolderLevelLimit is 2. On the screens side the copied depth plus the destination depth
        /// may reach 2; on the contents side it may reach only 1. Example: a folder with a
        /// subfolder (2) into a top-level folder (1) gives 3 and is refused; a content folder (1)
        /// into a content folder (1) gives 2 and is refused. Other root types always pass.
        /// </summary>
        private static bool IsFolderLevelInLimit(IScreenDesignExplorerItem selectedItem, int depthFromCopiedItems)
        {
            var currentFolderDepth = GetCurrentFolderDepth(selectedItem);
            switch (selectedItem.NavigationRootFolderType)
            {
                case NavigationRootFolderType.Screens:
                    if (depthFromCopiedItems + currentFolderDepth > FolderLevelLimit)
                    {
                        return false;
                    }

                    break;
                case NavigationRootFolderType.Contents:
                    if (depthFromCopiedItems + currentFolderDepth > FolderLevelLimit - 1)
                    {
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Checks the loaded objects themselves. A screen folder is refused when the destination is
        /// already at the limit, or when it sits inside another copied Folder and the destination
        /// depth is above 0. A content folder is refused anywhere but the contents root, and
        /// maxDepth then becomes 1 for the message. The first failure stops the loop and shows an
        /// OK dialog with the limit.
        /// </summary>
        private bool ValidateHierarchyDepthConditionForPasteData(IScreenDesignExplorerItem selectedItem, ICollection<UniqueObjectInfoBase> objectsInfo)
        {
            var currentFolderDepth = GetCurrentFolderDepth(selectedItem);
            var isMatch = true;
            int maxDepth = FolderLevelLimit;
            foreach (var objectInfo in objectsInfo.OfType<INavigationFolderObjectInfo>())
            {
                switch (objectInfo)
                {
                    case ScreenFolderInfo screenFolderInfo:
                        if (currentFolderDepth >= FolderLevelLimit)
                        {
                            isMatch = false;
                            break;
                        }

                        var parent = screenFolderInfo.Parent;
                        if (parent is not null && parent.ObjectType == ObjectType.Folder &&
                            currentFolderDepth > 0)
                        {
                            isMatch = false;
                        }

                        break;
                    case ContentFolderInfo when currentFolderDepth > 0:
                        isMatch = false;
                        maxDepth = 1;
                        break;
                }

                if (!isMatch)
                {
                    break;
                }
            }

            if (isMatch)
            {
                return true;
            }

            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TITLE_PASTE_ERROR");
            var messageTemplate = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "APPLICATION_PASTE_ERROR");
            var message = string.Format(CultureInfo.CurrentCulture, messageTemplate, maxDepth);

            _applicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = message,
                Title = title,
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.OK,
                DefaultButton = MessageDialogResult.OK,
            });

            return false;
        }

        /// <summary>
        /// Counts levels including the item itself. A folder counts 1, or 2 when nested in a
        /// folder. A screen, master screen or content adds 1 to its parent's depth, and roots count
        /// 0. Example: a screen in a subfolder counts 1 + 2 = 3. CanSelectItems compares these
        /// values.
        /// </summary>
        private static int GetItemDepth(IScreenDesignExplorerItem selectedItem) => selectedItem switch
        {
            FolderExplorerItem x => x.Parent is FolderExplorerItem ? 2 : 1,
            ScreenExplorerItem => 1 + GetItemDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            MasterScreenExplorerItem => 1 + GetItemDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            ContentFolderExplorerItem => 1,
            ContentExplorerItem => 1 + GetItemDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            _ => 0
        };

        /// <summary>
        /// Gives the folder nesting of the selected position without counting leaf items. Example:
        /// a screen inside a top-level folder gives 1, and the screens root gives 0.
        /// </summary>
        private static int GetCurrentFolderDepth(IScreenDesignExplorerItem selectedItem) => selectedItem switch
        {
            FolderExplorerItem x => x.Parent is FolderExplorerItem ? 2 : 1,
            ScreenExplorerItem => GetCurrentFolderDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            MasterScreenExplorerItem => GetCurrentFolderDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            ContentFolderExplorerItem => 1,
            ContentExplorerItem => GetCurrentFolderDepth((IScreenDesignExplorerItem)selectedItem.Parent),
            _ => 0
        };

        /// <summary>
        /// Forwards a single screen-design selection to the mediator; other node kinds are not
        /// forwarded.
        /// </summary>
        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
            if (explorerItem is IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                ScreenDesignConcreteMediator.Send(this, screenDesignExplorerItem);
            }
        }

        public override void OnMultipleItemSelected()
        {
            ScreenDesignConcreteMediator.Send(this, Parent.SelectedItems);
        }
        #endregion

        #region Attribute/Property

        /// <summary>
        /// Only ApplyPatchParams produce a command; any other parameter type yields a null command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams setValueParams
                ? CreatePatchCommandCoreAsync(setValueParams)
                : Task.FromResult<UndoCommand>(null);
        }

        /// <summary>
        /// Only the first target object is handled. The value read from the params is stored in the
        /// local oldValue, then passed on as Value, which later steps treat as the new value. A
        /// null value cancels the edit, except for FontAttribute properties.
        /// </summary>
        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            var propertyObject = setValueParams.Objects[0];
            var property = setValueParams.PropertyFullName;

            var oldValue = setValueParams.GetValue(propertyObject.UniqueId);
            if (oldValue == null && propertyObject.GetProperty(setValueParams.PropertyFullName)?.Type != "FontAttribute")
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var screenExplorerSetValueInfo = new ScreenExplorerSetValueArgs
            {
                PropertyObject = propertyObject,
                PropertyFullName = property,
                Value = oldValue,
                Service = _service,
                ServiceClientFactory = _serviceClientFactory,
                PatchFactory = _patchFactory,
                BindingService = GetBindingService(),
                ResourceProviderService = GetResourceProviderService(),
                StoreInfo = StoreInfo
            };

            // Each object type maps to its setter and view key. Unlisted types give a null
            // command.
            var undoCommand = propertyObject.Type switch
            {
                ObjectType.ScreenFolder => SetScreensFolderValue("ScreensRootFolder", screenExplorerSetValueInfo),
                ObjectType.Folder => SetFolderValue("Folder",
                    screenExplorerSetValueInfo),
                ObjectType.MasterScreen => SetScreenValue(screenExplorerSetValueInfo),
                ObjectType.Panel => SetScreenValue(screenExplorerSetValueInfo),
                ObjectType.Content => SetScreenValue(screenExplorerSetValueInfo),
                ObjectType.ContentFolder => SetContentFolderValue("ContentFolder",
                    screenExplorerSetValueInfo),
                ObjectType.Numpad => CreateExplorerPropertyChangeCommand("NumericKeyPadExplorer",
                    screenExplorerSetValueInfo),

                ObjectType.Stringpad => CreateExplorerPropertyChangeCommand("StringKeyPadExplorer",
                    screenExplorerSetValueInfo),
                _ => null
            };

            return Task.FromResult(undoCommand);
        }

        /// <summary>
        /// Sets the new value on screen.
        /// </summary>
        /// <param name="screenExplorerSetValueInfo">object to update value.</param>
        internal static UndoCommand SetScreenValue(ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            // Picks the view key by screen kind: MasterScreen, Panel and Content. Any other type
            // gives null.
            return screenExplorerSetValueInfo.PropertyObject.Type switch
            {
                ObjectType.MasterScreen => SetMasterScreenValue("ScreenExplorer", screenExplorerSetValueInfo),
                ObjectType.Panel => SetScreenOrContentValue("ScreenExplorer", screenExplorerSetValueInfo),
                ObjectType.Content => SetScreenOrContentValue("ContentExplorer", screenExplorerSetValueInfo),
                _ => null
            };
        }

        /// <summary>
        /// For ScreenID, the requested value is replaced by a free id from GetNextId, with the
        /// current value cast to int. When no id can be found there is no command. Other properties
        /// pass through unchanged.
        /// </summary>
        private static UndoCommand SetFolderValue(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            var screenFolderPropertyObject = screenExplorerSetValueInfo.PropertyObject;
            var propertyFullName = screenExplorerSetValueInfo.PropertyFullName;
            if (propertyFullName == "ScreenID")
            {
                var oldValue = screenFolderPropertyObject.GetValue(propertyFullName);
                var newId = GetNextId(screenFolderPropertyObject.Type, screenExplorerSetValueInfo.Value, (int)oldValue,
                    screenExplorerSetValueInfo.Service);

                if (newId == null)
                {
                    return null;
                }

                screenExplorerSetValueInfo.Value = newId;
            }

            return CreateExplorerPropertyChangeCommand(viewKey, screenExplorerSetValueInfo);
        }

        private static UndoCommand SetContentFolderValue(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            return CreateExplorerPropertyChangeCommand(viewKey, screenExplorerSetValueInfo);
        }

        private static UndoCommand SetMasterScreenValue(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            return CreateExplorerPropertyChangeCommand(viewKey, screenExplorerSetValueInfo);
        }

        /// <summary>
        /// Same id resolution as folders, applied to ScreenID or ContentID. GetNextId picks the id
        /// pool from the object type.
        /// </summary>
        private static UndoCommand SetScreenOrContentValue(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            var screenPropertyObject = screenExplorerSetValueInfo.PropertyObject;
            var propertyFullName = screenExplorerSetValueInfo.PropertyFullName;
            var oldValue = screenPropertyObject.GetValue(propertyFullName);
            if (propertyFullName == "ScreenID" ||
                propertyFullName == "ContentID")
            {
                var newId = GetNextId(screenPropertyObject.Type, screenExplorerSetValueInfo.Value, (int)oldValue,
                    screenExplorerSetValueInfo.Service);

                if (newId == null)
                {
                    return null;
                }

                screenExplorerSetValueInfo.Value = newId;
            }

            return CreateExplorerPropertyChangeCommand(viewKey, screenExplorerSetValueInfo);
        }

        /// <summary>
        /// The command is created only when the row or column value passes
        /// IsAcceptedScreenFolderPropertyValue.
        /// </summary>
        private static UndoCommand SetScreensFolderValue(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            return IsAcceptedScreenFolderPropertyValue(screenExplorerSetValueInfo.PropertyFullName,
                screenExplorerSetValueInfo.Value)
                ? CreateExplorerPropertyChangeCommand(viewKey, screenExplorerSetValueInfo)
                : null;
        }



        /// <summary>
        /// Binding values get the navigation binding command, but only for NavigationSwitch.Label.
        /// Every other case goes through GetExplorerPatchCommand.
        /// </summary>
        private static UndoCommand CreateExplorerPropertyChangeCommand(string viewKey,
            ScreenExplorerSetValueArgs screenExplorerSetValueInfo)
        {
            var propertyObject = screenExplorerSetValueInfo.PropertyObject;
            var propertyFullName = screenExplorerSetValueInfo.PropertyFullName;
            var newValue = screenExplorerSetValueInfo.Value;

            var oldValue = propertyObject.GetValue(propertyFullName);

            if (oldValue is BindingValue || newValue is BindingValue)
            {
                if ("NavigationSwitch.Label" == propertyFullName)
                {
                    return new ScreenExplorerNavigationBindingCommand(GetScreenExplorerUpdateCommandArgs(viewKey,
                        screenExplorerSetValueInfo, oldValue));
                }
            }

            return GetExplorerPatchCommand(viewKey, screenExplorerSetValueInfo, oldValue);
        }

        /// <summary>
        /// A free requested id is returned as is. A taken one is replaced by searching from oldId
        /// toward the requested direction for the first free id within 1..19999. Example: taken
        /// {5,6,7}, old 5, new 6 gives 8. Old 7, new 6 gives 4. A taken id equal to oldId, or no
        /// free slot, gives null.
        /// </summary>
        public static int? GetNextAvailableId(HashSet<long> existingIds, int newId, int oldId)
        {
            if (existingIds is null)
            {
                throw new ArgumentNullException(nameof(existingIds));
            }

            if (!existingIds.Contains(newId))
            {
                return newId;
            }

            int? nextAvailableId = null;

            if (newId > oldId)
            {
                for (var i = oldId + 1; i <= 19999; ++i)
                {
                    if (existingIds.Contains(i))
                    {
                        continue;
                    }

                    nextAvailableId = i;
                    break;
                }
            }
            else if (newId < oldId)
            {
                for (var i = oldId - 1; i >= 1; --i)
                {
                    if (existingIds.Contains(i))
                    {
                        continue;
                    }

                    nextAvailableId = i;
                    break;
                }
            }

            return nextAvailableId;
        }

        /// <summary>
        /// Values that do not convert to int, or that fall outside 1..19999, give null. Content ids
        /// are checked against the contents id set and every other type against the screens set.
        /// </summary>
        private static int? GetNextId(ObjectType objectType, object value, int oldValue,
            IScreenDesignService screenDesignService)
        {
            if (!PrimitiveValueConverter.TryConvert(value, out int newId) ||
                newId < 1 || newId > 19999)
            {
                return null;
            }

            var rootFolderType = objectType == ObjectType.Content
                ? NavigationRootFolderType.Contents
                : NavigationRootFolderType.Screens;

            var existingIds = screenDesignService.GetExistingNavigationObjectIds(rootFolderType);

            return GetNextAvailableId(existingIds, newId, oldValue);
        }

        /// <summary>
        /// Row and column counts must lie between 1 and TEN (10). A value that is empty or does not
        /// parse still returns true, as does any other property.
        /// </summary>
        private static bool IsAcceptedScreenFolderPropertyValue(string propertyFullName, object value)
        {
            if (propertyFullName is "Icon.NumberOfRows"
                or "Icon.NumberOfColumns")
            {
                var valueAsString = value?.ToString();
                if (!string.IsNullOrEmpty(valueAsString) && valueAsString.TryParseToInt32(out var intValue))
                {
                    return intValue > 0 && intValue <= TEN;
                }
            }
            else
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins: resource values, color values,
        /// font attributes, a folder's NavigationType, ScreenID, then a plain property change. For
        /// colors, OldValue is replaced by the value of the linked color index property. ContentID
        /// has no case of its own and ends up as a plain property change.
        /// </summary>
        private static UndoCommand? GetExplorerPatchCommand(string viewKey, ScreenExplorerSetValueArgs screenExplorerSetValueInfo, object oldValue)
        {
            var propertyObject = screenExplorerSetValueInfo.PropertyObject;
            var newValue = screenExplorerSetValueInfo.Value;
            if (propertyObject is null)
            {
                return null;
            }

            var command = GetScreenExplorerUpdateCommandArgs(viewKey, screenExplorerSetValueInfo, oldValue);
            if (oldValue is ResourceValue || newValue is ResourceValue)
            {
                return new ScreenExplorerResourceValueChangeCommand(command,
                    new ResourceValueChangeCommandManager(screenExplorerSetValueInfo.ResourceProviderService));
            }

            if (command.NewValue is ColorValue)
            {
                var (colorIndexProperty, colorValue) =
                    ScreenUndoCommandFactory.GetColorIndexPropertyWithColorValue(propertyObject, command.PropertyFullName);
                command.OldValue = colorValue;
                return new ScreenExplorerColorValueChangeCommand(command, colorIndexProperty);
            }

            if (propertyObject.GetProperty(command.PropertyFullName)?.Type == "FontAttribute")
            {
                return new ScreenExplorerFontAttributeResetCommand(command);
            }

            if (command.ObjectType == ObjectType.Folder && command.PropertyFullName == "NavigationType")
            {
                return new FolderNavigationTypeChangeCommand(command);
            }

            if (command.PropertyFullName == "ScreenID")
            {
                return new ScreenExplorerIdChangeCommand(command);
            }

            return new ScreenExplorerPropertyChangeCommand(command);
        }

        /// <summary>
        /// ScreenId is filled only for screen-like objects; folders and keypads leave it null.
        /// </summary>
        private static ScreenExplorerUpdateCommandArgs GetScreenExplorerUpdateCommandArgs(string viewKey, ScreenExplorerSetValueArgs screenExplorerSetValueInfo, object oldValue)
        {
            var propertyObject = screenExplorerSetValueInfo.PropertyObject;
            var commandArgs = new ScreenExplorerUpdateCommandArgs
            {
                ViewKey = viewKey,
                Service = screenExplorerSetValueInfo.Service,
                ServiceFactory = screenExplorerSetValueInfo.ServiceClientFactory,
                ObjectId = propertyObject.UniqueId,
                ObjectType = propertyObject.Type,
                ObjectName = propertyObject.Name,
                PropertyFullName = screenExplorerSetValueInfo.PropertyFullName,
                OldValue = oldValue,
                NewValue = screenExplorerSetValueInfo.Value,
                PatchFactory = screenExplorerSetValueInfo.PatchFactory,
                ScreenId = propertyObject.Type is ObjectType.Panel or ObjectType.Content or ObjectType.MasterScreen ? propertyObject.UniqueId : null,
                StoreInfo = screenExplorerSetValueInfo.StoreInfo
            };
            return commandArgs;
        }

        /// <summary>
        /// The resource provider is looked up for the current StoreInfo on each call.
        /// </summary>
        private IResourceProviderService GetResourceProviderService()
        {
            return _serviceClientFactory.GetInstance<IResourceProviderFactory>().GetProvider(StoreInfo);
        }
        #endregion

        /// <summary>
        /// Resolves the binding service for the current StoreInfo on every call.
        /// </summary>
        private IBindingService GetBindingService()
        {
            return _serviceClientFactory.GetInstance<IBindingService>(StoreInfo);
        }

        /// <summary>
        /// Pending open target, compared against each added object in UpdateOnAddAsync. Nothing in
        /// this class resets it after a match.
        /// </summary>
        private (ObjectType ObjectType, Guid Id) ScreenToOpenOnPaste { get; set; }

        /// <summary>
        /// If the node already exists it is opened at once; otherwise the request is kept until the
        /// matching add notification arrives.
        /// </summary>
        internal void SetScreenToOpenInPreview(ObjectType objectType, Guid uniqueId)
        {
            var screenExplorerItem = FlattenChildrenOfType<ExplorerItemBase>(_children).FirstOrDefault(x => x is IScreenDesignExplorerItem item && item.ObjectId == uniqueId);

            if (screenExplorerItem != null)
            {
                OpenExplorerItem(screenExplorerItem, true, true);
            }
            else
            {
                ScreenToOpenOnPaste = (objectType, uniqueId);
            }
        }

        /// <summary>
        /// Opens the resolved node without selecting a child and shows it in preview. An unresolved
        /// descriptor does nothing.
        /// </summary>
        internal void SelectExplorerItemAndOpenInPreview(SelectScreenDesignExplorerItemInfo selectScreenDesignExplorerItemInfo)
        {
            var screenExplorerItem = GetExplorerItemByItemTypeAndObjectId(selectScreenDesignExplorerItemInfo);

            if (screenExplorerItem == null)
            {
                return;
            }

            OpenExplorerItem(screenExplorerItem, false, true);
        }

        /// <summary>
        /// Builds a folder subtree recursively with children sorted by Order. Master screens,
        /// screens and subfolders become nodes; other child types are skipped.
        /// </summary>
        private FolderExplorerItem CreateFolderItem(ScreenFolderInfo navigationFolderInfo,
            ExplorerNode parentFolder)
        {
            var folderItem = new FolderExplorerItem(navigationFolderInfo, this,
                parentFolder);
            foreach (var child in navigationFolderInfo.Children.OrderBy(x => x.Order))
            {
                ExplorerItemBase item = child switch
                {
                    ScreenFolderInfo screenFolderInfo => CreateFolderItem(screenFolderInfo, folderItem),
                    ScreenInfo screenInfo when screenInfo.ObjectType == ObjectType.MasterScreen => new
                        MasterScreenExplorerItem(screenInfo.UniqueId, this, folderItem),
                    ScreenInfo screenInfo => new ScreenExplorerItem(screenInfo, this, folderItem),
                    _ => null
                };

                if (item is not null)
                {
                    folderItem.Children.Add(item);
                }
            }

            return folderItem;
        }

        /// <summary>
        /// Content folders hold only content items, added in Order sequence.
        /// </summary>
        private ContentFolderExplorerItem CreateContentFolderItem(ContentFolderInfo contentFolderInfo, ExplorerNode parentFolder)
        {
            var folderItem = new ContentFolderExplorerItem(contentFolderInfo, this, parentFolder);
            foreach (var contentInfo in contentFolderInfo.Children.OrderBy(x => x.Order))
            {
                folderItem.Children.Add(new ContentExplorerItem(contentInfo, this, folderItem));
            }

            return folderItem;
        }

        /// <summary>
        /// The contents root goes into Children before its count is refreshed and its children are
        /// added. Top-level content children keep the order supplied by the service.
        /// </summary>
        private async Task LoadContentsNodes(ContentsFolderInfo contentsFolderInfo)
        {
            var contentsL2Node =
                new ContentsFolderExplorerItem(_service, this, this);
            Children.Add(contentsL2Node);
            await contentsL2Node.UpdateCountAsync().ConfigureAwait(true);

            foreach (var child in contentsFolderInfo.Children)
            {
                ExplorerItemBase item = child switch
                {
                    ContentFolderInfo contentFolderInfo => CreateContentFolderItem(contentFolderInfo, contentsL2Node),
                    ContentInfo contentInfo => new ContentExplorerItem(contentInfo, this, contentsL2Node),
                    _ => null
                };

                if (item is not null)
                {
                    contentsL2Node.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// The numeric keypad is added before the string keypad, which gives the Children[0] and
        /// Children[1] positions that GetExplorerItemByItemTypeAndObjectId relies on.
        /// </summary>
        private async Task LoadKeypadNodes()
        {
            var keypadNodeFolder = new SystemKeypadFolderExplorerItem(this, this);

            var numericTypeItemProperty =
                await _service.GetSystemKeypadAsync(ObjectType.Numpad).ConfigureAwait(true);
            var numericKeypad = new SystemKeypadExplorerItem(numericTypeItemProperty.UniqueId,
                ScreenDesignExplorerItemType.SystemNumericKeypad, this, keypadNodeFolder);

            var stringTypeItemProperty =
                await _service.GetSystemKeypadAsync(ObjectType.Stringpad).ConfigureAwait(true);
            var stringKeypad = new SystemKeypadExplorerItem(stringTypeItemProperty.UniqueId,
                ScreenDesignExplorerItemType.SystemStringKeypad, this, keypadNodeFolder);

            keypadNodeFolder.Children.Add(numericKeypad);
            keypadNodeFolder.Children.Add(stringKeypad);
            Children.Add(keypadNodeFolder);
        }

        /// <summary>
        /// Passes the parent's composition key to the screen controller.
        /// </summary>
        public override Task AfterLoad()
        {
            ScreenDesignScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Throws for items that are not screen-design items. With nothing selected yet any item
        /// may join; otherwise it is compared with the first selected item.
        /// </summary>
        public override bool CanMultiSelect(ExplorerItemBase explorerItem)
        {
            if (explorerItem is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                throw Exceptions.InvalidOperation("only Screen related items can be selected");
            }

            var selectedItem = Parent.SelectedItems.FirstOrDefault();

            return selectedItem is null ||
                   CanSelectItems((IScreenDesignExplorerItem)selectedItem, screenDesignExplorerItem);
        }

        /// <summary>
        /// Items of the same type need only equal depth. Different types also need the same root,
        /// and both types must be in MultipleItemSelectionSupportedTypes. Example: a root screen
        /// and a root folder (depth 1 each, Screens) pass; a root screen and a root content differ
        /// in root and fail.
        /// </summary>
        private static bool CanSelectItems(IScreenDesignExplorerItem selectedItem,
            IScreenDesignExplorerItem itemToSelect)
        {
            var isDepthSame = GetItemDepth(selectedItem) == GetItemDepth(itemToSelect);
            return selectedItem.ScreenDesignExplorerItemType == itemToSelect.ScreenDesignExplorerItemType
                ? isDepthSame
                : isDepthSame && selectedItem.NavigationRootFolderType == itemToSelect.NavigationRootFolderType &&
                  MultipleItemSelectionSupportedTypes.Contains(selectedItem.ScreenDesignExplorerItemType) &&
                  MultipleItemSelectionSupportedTypes.Contains(itemToSelect.ScreenDesignExplorerItemType);
        }

        /// <summary>
        /// The load order (screens, then contents, then keypads) fixes the root positions 0, 1 and
        /// 2 that other code indexes directly.
        /// </summary>
        public override async Task LoadData()
        {
            var infoById =
                await _service.GetScreenDesignHierarchyInfoAsync().ConfigureAwait(true);

            await LoadScreensNodesAsync(infoById.ScreensFolderInfo).ConfigureAwait(true);
            await LoadContentsNodes(infoById.ContentsFolderInfo).ConfigureAwait(true);
            await LoadKeypadNodes().ConfigureAwait(true);
        }

        /// <summary>
        /// The root's id comes from a separate service call. Top-level children are not sorted
        /// here, but the folders built below are.
        /// </summary>
        private async Task LoadScreensNodesAsync(ScreensFolderInfo screensFolderInfo)
        {
            var screensFolderInfoData = await _service.GetScreensFolderAsync().ConfigureAwait(true);
            var screenFolder = new ScreensFolderExplorerItem(screensFolderInfoData.UniqueId, _service, this,
                this);

            Children.Add(screenFolder);

            await screenFolder.UpdateCountAsync().ConfigureAwait(true);

            foreach (var screensFolder in screensFolderInfo.Children)
            {
                switch (screensFolder)
                {
                    case ScreenFolderInfo folder:
                        var folderItem = CreateFolderItem(folder, screenFolder);
                        screenFolder.Children.Add(folderItem);
                        break;
                    case ScreenInfo screenInfo:
                        var panelItem = new ScreenExplorerItem(screenInfo, this, screenFolder);
                        screenFolder.Children.Add(panelItem);
                        break;
                }
            }
        }
    }
}
