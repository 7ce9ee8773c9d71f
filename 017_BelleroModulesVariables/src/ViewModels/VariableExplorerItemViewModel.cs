/*
 * Builds and maintains the variables branch of the project explorer. LoadData creates a fixed tree
 * of all-variables, symbol, user-defined-type (with structure and array children) and scan-rate
 * items, and then loads folder items asynchronously. OnObjectModifiedAsync takes change
 * notifications and refreshes counts, adding, removing or renaming folder items. Navigation maps
 * explorer items to view keys and back again. Folder delete, copy, paste and property edits go
 * through VariableService, mostly as undoable commands. The explorer item fields stay null until
 * LoadData runs, and every handler that reads them relies on that having happened first.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Variables.PropertyEditors;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Represents the explorer item for variables.
    /// </summary>
    internal class VariableExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Backing list for Children, created as an ObservableCollection so that items added in
        /// LoadData show up in bound views.
        /// </summary>
        private readonly IList<ExplorerItemBase> _children;
        /// <summary>
        /// Kept so that Paste can resolve the property object serializer.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;
        /// <summary>
        /// Resolved once in the constructor and used by Delete for the confirmation prompt.
        /// </summary>
        private readonly IMessageDialogService _messageDialogService;

        // Explorer Items
        private AllVariablesExplorerItem _allVariablesExplorerItem;
        /// <summary>
        /// Along with the other item fields, this is assigned only in LoadData and is null before
        /// that.
        /// </summary>
        private ArrayExplorerItem _arrayExplorerItem;
        private StructureExplorerItem _structureExplorerItem;
        private AllUdtExplorerItem _allUdtExplorerItem;
        private ScanRateExplorerItem _scanRateExplorerItem;
        /// <summary>
        /// Passed to FolderUpdateByPatchCommand when a folder's Name is edited in the property
        /// inspector.
        /// </summary>
        private readonly IPatchFactory _patchFactory;
        private SymbolExplorerItem _symbolExplorerItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableExplorerItemViewModel"/> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <param name="domainServiceProvider">The domain service provider.</param>
        public VariableExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider)
            : base(uiServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
            _patchFactory = domainServiceProvider.GetService<IPatchFactory>();
            // The null-conditional makes this null when IApplicationService does not resolve, so
            // that case is also caught by the check below.
            _messageDialogService = base.UiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService;

            // Construction fails at once rather than letting Delete fail later when it has no
            // dialog service.
            if (_messageDialogService == null)
            {
                throw Exceptions.InvalidOperation("MessageDialogService is not initialized.");
            }

            // Stays empty until LoadData fills it with the four top-level items.
            _children = new ObservableCollection<ExplorerItemBase>();
        }

        #region IProjectExplorerItemViewModel
        /// <inheritdoc />
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_UNIVERSE");

        /// <inheritdoc />
        public override string IconName => "Variables";

        /// <inheritdoc />
        public override IList<ExplorerItemBase> Children => _children;

        /// <inheritdoc />
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        /// <summary>
        /// Resolved again on every access, against the StoreInfo of the current Parent, so each
        /// call talks to the store the explorer shows at that moment.
        /// </summary>
        private IVariableService VariableService => base.UiServiceProvider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(StoreInfo);

        /// <inheritdoc />
        public int OrderId => GetOrderId();
        #endregion

        #region IRequiresObjectModifiedNotification
        /// <inheritdoc />
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Each object type is checked on its own, so one event that lists several types runs
            // several of these branches.
            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Folder))
            {
                await CheckAndUpdateFolderListAsync(objectModifiedEventArgs).ConfigureAwait(true);
            }

            // Update Root SymbolExplorerItem
            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.EquipmentModel))
            {
                // Equipment model changes refresh only the symbol root's own count, not its folder
                // children.
                UpdateCount(new[] { _symbolExplorerItem }, false);
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Variable))
            {
                // Variable changes can move counts in any folder, so both roots are refreshed
                // together with all their descendants.
                UpdateCount(new[] { _allVariablesExplorerItem }, true);
                UpdateCount(new[] { _symbolExplorerItem }, true);
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Udt))
            {
                UpdateCount(new[] { _allUdtExplorerItem }, true);
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.ScanRate))
            {
                // Scan-rate counts are refreshed without recursion, only on the scan-rate items
                // that are direct children.
                UpdateCount(_children.OfType<ScanRateExplorerItem>(), false);
            }
        }

        /// <summary>
        /// Starts UpdateCountAsync on each item that implements IChildCountExplorerItem and does
        /// not await it, so the counts arrive later. With updateChildren set it goes down through
        /// Children recursively. A null sequence does nothing.
        /// </summary>
        private static void UpdateCount(IEnumerable<ExplorerItemBase> items, bool updateChildren = false)
        {
            items?.ForEach(
                c =>
                {
                    if (c is IChildCountExplorerItem explorerItem)
                    {
                        // Not awaited, and given the default cancellation token, so the counting
                        // runs on in the background.
                        explorerItem.UpdateCountAsync(default);
                    }

                    if (updateChildren)
                    {
                        UpdateCount(c.Children, true);
                    }
                });
        }

        /// <summary>
        /// Applies root-level folder adds, deletes and renames, plus nested folder adds, to the
        /// folder items. Nothing happens until LoadData has created the all-variables item.
        /// </summary>
        private async Task CheckAndUpdateFolderListAsync(ObjectModifiedEventArgs args)
        {
            if (_allVariablesExplorerItem != null)
            {
                // Here we handle only updates which are done to root VariableFolders - adding, deleting and renaming.
                _allVariablesExplorerItem.UpdateCountAsync(default);

                // In all other scenarios exit, because no adding, renaming or deleting of folders happens.
                if (args.ObjectTypes.All(x => x != ObjectType.Folder))
                {
                    // Leaves before any change lists are read when the event lists no folder type.
                    return;
                }

                var folderItems = new HashSet<FolderItem>();
                // Picks out folders added at the root, meaning those with no parent ids. If
                // GetChanges returns null the list is null and the ForEach below is skipped.
                var addedFolderIds = args.ChangeInfo.GetChanges(ChangeType.Added)
                    ?.Where(c => c.ObjectType == ObjectType.Folder && c.ParentIds.Count == 0)
                    .Select(x => x.ObjectId)
                    .ToList();

                addedFolderIds?.ForEach(
                    p =>
                    {
                        // Gathers the added folders whose parent ids include this root. For
                        // example, root R added together with child C whose ParentIds is [R] gives
                        // FolderItem(R, {C}).
                        var childIds = args.ChangeInfo.GetChanges(ChangeType.Added)?.Where(c => c.ObjectType == ObjectType.Folder && c.ParentIds.Contains(p)).Select(x => x.ObjectId).ToHashSet();
                        folderItems.Add(new FolderItem(p, childIds));
                    });

                if (folderItems.Count > 0)
                {
                    // Roots are added before nested adds are handled, so a root created here
                    // already carries its child ids. The Contains check in
                    // HandleChildSymbolFoldersAdded then stops those ids from being added twice.
                    await HandleFoldersAddedAsync(folderItems).ConfigureAwait(true);
                }

                // Deleted folders are collected at every depth, since surviving folders may also
                // list nested deleted ids.
                var deletedIds = args.ChangeInfo.GetChanges(ChangeType.Deleted)?.Where(c => c.ObjectType == ObjectType.Folder).Select(x => x.ObjectId).ToList();
                if (deletedIds?.Count > 0)
                {
                    HandleFoldersDeleted(deletedIds);
                }

                // Any Update change on a folder is treated as a possible rename. The names are
                // then reloaded from the service.
                var renamedIds = args.ChangeInfo.GetChanges(ChangeType.Update)?.Where(c => c.ObjectType == ObjectType.Folder).Select(x => x.ObjectId).ToList();
                if (renamedIds?.Count > 0)
                {
                    await HandleFoldersRenamed(renamedIds).ConfigureAwait(true);
                }

                // Keeps the full ChangeInfo, because matching the parent folder needs ParentIds.
                var addedChildIds = args.ChangeInfo.GetChanges(ChangeType.Added)?.Where(c => c.ObjectType == ObjectType.Folder && c.ParentIds.Count != 0).ToList();
                if (addedChildIds?.Count > 0)
                {
                    HandleChildSymbolFoldersAdded(addedChildIds);
                }
            }
        }

        /// <summary>
        /// Loads the renamed folders into a dictionary keyed by UniqueId. Only the direct folder
        /// children of the two roots are renamed, because nested symbol folders are not explorer
        /// items here.
        /// </summary>
        private async Task HandleFoldersRenamed(List<Guid> renamedIds)
        {
            // Method for renaming FolderExplorerItems in this VariableExplorerItemViewModel
            var folders = await VariableService.GetByIdsAsync<VariableFolder>(renamedIds).ToDictionaryAsync(x => x.UniqueId).ConfigureAwait(true);
            _allVariablesExplorerItem.Children.OfType<VariableFolderExplorerItem>().ForEach(x => { if (folders.TryGetValue(x.FolderId, out var folder)) x.UpdateFolderName(folder.Name); });
            _symbolExplorerItem.Children.OfType<VariableFolderExplorerItem>().ForEach(x => { if (folders.TryGetValue(x.FolderId, out var folder)) x.UpdateFolderName(folder.Name); });
        }

        private void HandleFoldersDeleted(List<Guid> deletedIds)
        {
            // Only one root is processed. If any deleted id matches a folder under all-variables,
            // that root is used; otherwise the symbol root is.
            if (_allVariablesExplorerItem.Children.Where(x => x is VariableFolderExplorerItem).Select(x => ((VariableFolderExplorerItem)x).FolderId).Any(deletedIds.Contains))
            {
                HandleFoldersDeletedForExplorerItem(deletedIds, _allVariablesExplorerItem);
            }
            else
            {
                HandleFoldersDeletedForExplorerItem(deletedIds, _symbolExplorerItem);
            }
        }

        /// <summary>
        /// Removes folder items whose ids were deleted and strips the deleted ids from the child id
        /// lists of the remaining folders. It then refreshes counts and selects a neighbour. For
        /// example, with children [A,B,C,D] and B and C deleted, the index settles at 1, the list
        /// becomes [A,D], and D is selected.
        /// </summary>
        private void HandleFoldersDeletedForExplorerItem(List<Guid> deletedIds, ExplorerItemBase explorerItem)
        {
            var firstDeletedIndex = 0;
            for (var i = 0; i < explorerItem.Children.Count; i++)
            {
                if (explorerItem.Children[i] is VariableFolderExplorerItem explorerItemToCheck)
                {
                    if (deletedIds.Contains(explorerItemToCheck.FolderId))
                    {
                        // Despite the variable's name, this keeps the largest index at which a
                        // removal happened, measured in the list as it shrinks.
                        firstDeletedIndex = i > firstDeletedIndex ? i : firstDeletedIndex;
                        explorerItem.Children.RemoveAt(i);
                        // Steps back so that the element which moved into slot i is checked on the
                        // next pass.
                        i--;
                    }
                    else
                    {
                        // Deleted nested symbol folders are not items of their own, so they only
                        // need to leave their root's ChildIds.
                        explorerItemToCheck.ChildIds.RemoveAll(deletedIds.Contains);
                    }
                }
            }

            var count = explorerItem.Children.Count;
            // Picks the item now at the removal position, else the last remaining child, else the
            // root itself when it is empty.
            var nextSelectedItem = firstDeletedIndex < count ? explorerItem.Children[firstDeletedIndex] : count > 0 ? explorerItem.Children[count - 1] : explorerItem;

            // Counts are refreshed on the UDT branch as well as the processed root.
            UpdateCount(new[] { explorerItem }, true);
            UpdateCount(new[] { _allUdtExplorerItem }, true);
            UpdateCount(new[] { _structureExplorerItem }, true);
            UpdateCount(new[] { _arrayExplorerItem }, true);

            // Selection only moves when the project explorer is the active editor, so focus is not
            // taken from another editor.
            if (IsProjectExplorerSelected)
            {
                // Force selection by setting selected on ExplorerItem.
                Parent.NavigateToExplorerItemOnObjectModified(nextSelectedItem, true);
            }
        }

        private static bool IsProjectExplorerSelected => AppContextProvider.CurrentEditor is ExplorerItemViewModelManagerBase;

        /// <summary>
        /// Loads the added root folders, whose ids are the FolderItem ParentId values, and walks
        /// them in ascending Order. Symbol folders go under the symbol root and the others under
        /// all-variables, each inserted by Order. The last one created is then selected.
        /// </summary>
        private async Task HandleFoldersAddedAsync(HashSet<FolderItem> addedIds)
        {
            var addedParentIds = addedIds.Select(p => p.ParentId).ToList();
            // Fetches by id so that each item gets its current name, order and symbol flag from
            // the store.
            var addedFolders = await VariableService.GetByFilterAsync<VariableFolder>(g => addedParentIds.Contains(g.UniqueId)).ToListAsync().ConfigureAwait(true);

            VariableFolderExplorerItem folderExplorerItem;
            VariableFolderExplorerItem lastAddedExplorerItem = null;

            addedFolders.OrderBy(x => x.Order).ForEach(x =>
            {
                folderExplorerItem = new VariableFolderExplorerItem(VariableService, x.UniqueId, x.Name, x.Order, this, _allVariablesExplorerItem)
                {
                    ChildIds = addedIds.FirstOrDefault(p => p.ParentId == x.UniqueId)?.ChildIds.ToList(),
                };
                if (x.IsSymbol)
                {
                    folderExplorerItem.IsSymbolFolder = true;
                    folderExplorerItem.SymbolFileFormat = x.SymbolFileFormat;
                    // Symbol folders get their count at once and expand the symbol root. Otherwise
                    // only the last created item is counted, after the loop.
                    _symbolExplorerItem.Children.Insert(GetIndexToInsertFolder(_symbolExplorerItem.Children, folderExplorerItem), folderExplorerItem);
                    folderExplorerItem.UpdateCountAsync(default);
                    _symbolExplorerItem.IsExpanded = true;

                    lastAddedExplorerItem = folderExplorerItem;
                    // Only leaves the lambda, so the loop goes on with the next folder.
                    return;
                }

                _allVariablesExplorerItem.Children.Insert(GetIndexToInsertFolder(_allVariablesExplorerItem.Children, folderExplorerItem), folderExplorerItem);
                lastAddedExplorerItem = folderExplorerItem;
            });

            lastAddedExplorerItem?.UpdateCountAsync(default);
            // All-variables is expanded even when only symbol folders were added.
            _allVariablesExplorerItem.IsExpanded = true;

            if (IsProjectExplorerSelected)
            {
                // Force selection by setting selected on ExplorerItem.
                Parent.NavigateToExplorerItemOnObjectModified(lastAddedExplorerItem, true);
            }
        }

        /// <summary>
        /// For each nested folder add, finds the top-level symbol folder whose id is among the
        /// change's ParentIds and records the new id there if it is missing. Only the symbol root's
        /// children are searched. When nothing matches, null is passed on to navigation.
        /// </summary>
        private void HandleChildSymbolFoldersAdded(IEnumerable<ChangeInfo> changes)
        {
            VariableFolderExplorerItem lastAddedParent = null;
            changes?.ForEach(
                changeInfo =>
                {
                    if (_symbolExplorerItem.Children.FirstOrDefault(explorerItem => explorerItem is VariableFolderExplorerItem candidateFolder && changeInfo.ParentIds.Contains(candidateFolder.FolderId)) is VariableFolderExplorerItem folderExplorerItem && !folderExplorerItem.ChildIds.Contains(changeInfo.ObjectId))
                    {
                        folderExplorerItem.ChildIds.Add(changeInfo.ObjectId);
                        folderExplorerItem.UpdateCountAsync(default);
                        lastAddedParent = folderExplorerItem;
                    }
                });

            if (IsProjectExplorerSelected)
            {
                // Force selection by setting selected on ExplorerItem.
                Parent.NavigateToExplorerItemOnObjectModified(lastAddedParent, true);
            }
        }

        /// <summary>
        /// Returns the index of the first child whose Order is greater than the new item's, or
        /// Count if there is none, so items with equal Order go after the existing ones. For
        /// example, orders [1,3,3,5] with a new 3 give index 3. Every child is cast, so the list
        /// must hold only folder items.
        /// </summary>
        private static int GetIndexToInsertFolder(IReadOnlyList<ExplorerItemBase> children, VariableFolderExplorerItem newItem)
        {
            var indexToInsert = 0;
            for (; indexToInsert < children.Count; indexToInsert++)
            {
                if (((VariableFolderExplorerItem)children[indexToInsert]).Order > newItem.Order)
                {
                    break;
                }
            }

            return indexToInsert;
        }
        #endregion

        /// <inheritdoc />
        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            // Turns an explorer item into the view key to open. Folder items also carry their
            // object type and folder id, symbol folders use a separate key, and unknown items give
            // null.
            return explorerItem switch
            {
                AllVariablesExplorerItem _ => GetNavigateToViewInfo("AllVariablesFolder"),
                VariableFolderExplorerItem folderItem => GetNavigateToViewInfo(folderItem.IsSymbolFolder ? "SymbolFolder" : "VariableFolder", folderItem.ObjectType, folderItem.FolderId),
                AllUdtExplorerItem _ => GetNavigateToViewInfo("AllUdtExplorer"),
                ArrayExplorerItem _ => GetNavigateToViewInfo("UdtArrayExplorer"),
                StructureExplorerItem _ => GetNavigateToViewInfo("UdtStructureExplorer"),
                ScanRateExplorerItem _ => GetNavigateToViewInfo("ScanRateExplorer"),
                SymbolExplorerItem _ => GetNavigateToViewInfo("SymbolLinkExplorer"),
                _ => null
            };
        }

        private static NavigateToViewEventArgs GetNavigateToViewInfo(string viewKey, ObjectType? objectType = null, Guid? objectId = null)
        {
            var navigationEventArgs = new NavigateToViewEventArgs(viewKey);

            // An object identifier is added only when both type and id are given. Its parent
            // information is left null.
            if (objectType != null && objectId != null)
            {
                navigationEventArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier((ObjectType)objectType, null, (Guid)objectId));
            }

            return navigationEventArgs;
        }

        /// <inheritdoc />
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
        {
            // Works backwards from a view key to the explorer items to select, and both the
            // explorer and editor keys of an area map to the same item. An unknown key returns an
            // empty list.
            IList<ExplorerItemBase> explorerItems = new List<ExplorerItemBase>();

            switch (arg.ViewKey)
            {
                case "VariableEditor":
                case "AllVariablesFolder":
                    explorerItems.Add(_allVariablesExplorerItem);
                    break;

                case "VariableFolder":
                case "VariableFolderEditor":
                case "SymbolFolder":
                    // Replaces the list, because folder lookup can return several items.
                    explorerItems = GetFolderExplorerItems(arg.ObjectsToNavigate);
                    break;

                case "SymbolLinkExplorer":
                case "SymbolLinkEditor":
                    explorerItems.Add(_symbolExplorerItem);
                    break;

                case "AllUdtExplorer":
                case "AllUdtEditor":
                    explorerItems.Add(_allUdtExplorerItem);
                    break;

                case "UdtStructureExplorer":
                case "UdtStructureEditor":
                    explorerItems.Add(_structureExplorerItem);
                    break;

                case "UdtArrayExplorer":
                case "UdtArrayEditor":
                    explorerItems.Add(_arrayExplorerItem);
                    break;

                case "ScanRateExplorer":
                case "ScanRateEditor":
                    explorerItems.Add(_scanRateExplorerItem);
                    break;

                default:
                    return Task.FromResult(explorerItems);
            }

            return Task.FromResult(explorerItems);
        }

        /// <summary>
        /// Copies the ChildIds of the matching top-level folder item. When no item matches, the
        /// result is empty, so nested symbol folder ids also yield an empty list.
        /// </summary>
        internal IList<Guid> GetChildFolderIds(Guid parentFolderId)
        {
            var returnValue = new List<Guid>();

            if (GetFolderExplorerItem(parentFolderId) is VariableFolderExplorerItem matchingExplorerItem)
            {
                returnValue.AddRange(matchingExplorerItem.ChildIds);
            }

            return returnValue;
        }

        private ExplorerItemBase GetFolderExplorerItem(Guid idToMatch)
        {
            // All-variables is searched before the symbol root. Both casts assume that the roots
            // hold only folder items.
            return _allVariablesExplorerItem.Children.FirstOrDefault(c => ((VariableFolderExplorerItem)c).FolderId == idToMatch) ?? _symbolExplorerItem.Children.FirstOrDefault(c => ((VariableFolderExplorerItem)c).FolderId == idToMatch);
        }

        /// <summary>
        /// Works out which folder items to select for navigation: requested folders plus the first
        /// parent of each variable. Matches under all-variables take priority, and the symbol root
        /// is searched only when none are found there. If nothing matches at all, the all-variables
        /// root is returned, so the result is never empty.
        /// </summary>
        private IList<ExplorerItemBase> GetFolderExplorerItems(IList<NavigationObjectIdentifier> objectIds)
        {
            // Collect the folder ids, which should be explicitly included in the result
            var folderIds = objectIds.Where(x => x.ObjectType == ObjectType.Folder).Select(x => x.UniqueId).ToList();
            // For a variable, its first parent id stands for the folder that holds it.
            folderIds.AddRange(objectIds.Where(x => x.ObjectType == ObjectType.Variable && x.ParentIds.Count >= 1).Select(x => x.ParentIds.First()));

            var itemsToBeSelected = new List<ExplorerItemBase>();
            var matchedItemsFromAllVariablesFolder = _allVariablesExplorerItem.Children.Where(c => folderIds.Contains(((VariableFolderExplorerItem)c).FolderId)).ToList();
            if (matchedItemsFromAllVariablesFolder.Any())
            {
                itemsToBeSelected.AddRange(matchedItemsFromAllVariablesFolder);
            }
            else
            {
                itemsToBeSelected.AddRange(_symbolExplorerItem.Children.Where(c => folderIds.Contains(((VariableFolderExplorerItem)c).FolderId)));
            }

            if (itemsToBeSelected.Count == 0)
            {
                itemsToBeSelected.Add(_allVariablesExplorerItem);
            }

            return itemsToBeSelected;
        }

        /// <inheritdoc />
        public override Task LoadData()
        {
            // Builds the tree in a fixed order: roots first, then structure and array under the
            // UDT root, then the four top-level items in display order. After that the counts
            // start and folder loading begins.
            var scanRateService = GetScanRateService();

            _allVariablesExplorerItem = new AllVariablesExplorerItem(VariableService, this, this);
            _allUdtExplorerItem = new AllUdtExplorerItem(VariableService, this, this);
            _structureExplorerItem = new StructureExplorerItem(VariableService, this, _allUdtExplorerItem);
            _arrayExplorerItem = new ArrayExplorerItem(VariableService, this, _allUdtExplorerItem);
            _symbolExplorerItem = new SymbolExplorerItem(this, this);

            _allUdtExplorerItem.Children.Add(_structureExplorerItem);
            _allUdtExplorerItem.Children.Add(_arrayExplorerItem);
            _scanRateExplorerItem = new ScanRateExplorerItem(scanRateService, this, this);
            _children.Add(_allVariablesExplorerItem);
            _children.Add(_symbolExplorerItem);
            _children.Add(_allUdtExplorerItem);
            _children.Add(_scanRateExplorerItem);

            // Raises a change for the Children property itself, on top of the collection
            // notifications.
            OnPropertyChanged(nameof(Children));

            _allVariablesExplorerItem.UpdateCountAsync(default);
            _scanRateExplorerItem.UpdateCountAsync(default);

            // Not awaited, so LoadData completes before the folder items exist. They appear once
            // the query returns.
            InitVariableFolders();

            // Recursive, so the structure and array counts are refreshed along with the UDT root.
            UpdateCount(new[] { _allUdtExplorerItem }, true);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads every folder in a single projected query and creates items in ascending Order.
        /// Every non-symbol folder goes under all-variables whatever its ParentId. Only symbol
        /// folders without a parent become items under the symbol root, and each of them gets the
        /// ids of all its descendants as ChildIds.
        /// </summary>
        private async Task InitVariableFolders()
        {
            // Create VariableFolderExplorerItems holding all VariableFolder ids
            var folders =
                await VariableService
                    .GetByFilterAsync<VariableFolder, VariableFolderNodeInfo>(selector: g => new VariableFolderNodeInfo
                    {
                        Name = g.Name,
                        UniqueId = g.UniqueId,
                        Order = g.Order,
                        IsSymbol = g.IsSymbol,
                        SymbolFilePath = g.SymbolFilePath,
                        ParentId = g.ParentId,
                        SymbolFileFormat = g.SymbolFileFormat
                    }).ToListAsync().ConfigureAwait(true);

            // Sorting here sets the initial display order, which GetIndexToInsertFolder later
            // keeps when it inserts by Order.
            folders.OrderBy(x => x.Order)
                .ForEach(
                    x =>
                    {
                        var folderExplorerItem = new VariableFolderExplorerItem(VariableService, x.UniqueId, x.Name, x.Order, this, _allVariablesExplorerItem);

                        if (x.IsSymbol)
                        {
                            if (x.ParentId == null)
                            {
                                folderExplorerItem.IsSymbolFolder = true;
                                folderExplorerItem.SymbolFilePath = x.SymbolFilePath;
                                folderExplorerItem.SymbolFileFormat = x.SymbolFileFormat;
                                // Loop through folders from the db to see whether there are any child folders (child folders should always be symbol folders as well).
                                // If so, use IsRootParent() to check whether those child folders belong to this root (symbol) folder.
                                folderExplorerItem.ChildIds = folders.Where(f => IsRootParent(folders, f, x.UniqueId)).Select(f => f.UniqueId).ToList();
                                _symbolExplorerItem.Children.Add(folderExplorerItem);
                            }
                        }
                        else
                        {
                            _allVariablesExplorerItem.Children.Add(folderExplorerItem);
                        }

                        folderExplorerItem.UpdateCountAsync(default);
                    });
        }

        /// <summary>
        /// Projection target that adds parent and symbol-file fields to NodeInfo, so that the
        /// hierarchy can be resolved without loading full folder objects.
        /// </summary>
        private sealed class VariableFolderNodeInfo : NodeInfo
        {
            public Guid? ParentId { get; set; }

            public bool IsSymbol { get; set; }

            public string SymbolFilePath { get; set; }

            public string SymbolFileFormat { get; set; }
        }

        /// <summary>
        /// Walks up the ParentId chain and returns true if any ancestor is the root. For example,
        /// with R above A above B, B's parent A is not R, but A's parent is R, so the result is
        /// true. It returns false once a parent cannot be found in the list, which includes a null
        /// ParentId.
        /// </summary>
        private static bool IsRootParent(IList<VariableFolderNodeInfo> allFolders, VariableFolderNodeInfo childFolder, Guid rootParentId)
        {
            if (childFolder.ParentId == rootParentId)
            {
                return true;
            }

            var parent = allFolders.FirstOrDefault(f => f.UniqueId == childFolder.ParentId);
            return parent != null && IsRootParent(allFolders, parent, rootParentId);
        }

        private IScanRateService GetScanRateService()
        {
            return base.UiServiceProvider.Resolve<IServiceClientFactory>().GetInstance<IScanRateService>(StoreInfo);
        }

        /// <inheritdoc />
        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            // Starts from the base arguments and adjusts the display options by looking only at
            // the first selected object.
            SelectedObjectArgs scopeInfo = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            if (scopeInfo.SelectedObjects == null)
            {
                return scopeInfo;
            }

            var propertyObject = scopeInfo.SelectedObjects.FirstOrDefault();
            if (propertyObject == null)
            {
                return scopeInfo;
            }

            // Folders hide the toolbar. The properties section is shown only for symbol folders,
            // and only non-symbol folders allow their name to be edited.
            if (propertyObject.Type == ObjectType.Folder)
            {
                var isSymbolFolder = propertyObject is VariableFolder variableFolder && variableFolder.IsSymbol;

                scopeInfo.PropertyDisplayOptions.ShowToolbar = false;
                scopeInfo.PropertyDisplayOptions.ShowPropertiesSection = isSymbolFolder;
                scopeInfo.PropertyDisplayOptions.ShowDescriptionProperty = false;
                scopeInfo.PropertyDisplayOptions.IsNamePropertyEditable = !isSymbolFolder;
            }
            else
            {
                scopeInfo.PropertyDisplayOptions.ShowDescriptionProperty = false;
            }

            return scopeInfo;
        }

        /// <inheritdoc />
        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification = "Required object type assert.")]
        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            // The discard assignment checks for null before the list is used.
            _ = selectedItems ?? throw new ArgumentNullException(nameof(selectedItems));

            var firstSelectedItem = selectedItems.FirstOrDefault();

            // Convert the selected explorer item to IList<PropertyObject>
            IList<PropertyObject> propertyObjects = new List<PropertyObject>(selectedItems.Count);

            // Only the first selected item is converted. If it is not a folder item the list is
            // empty, and otherwise it holds at most one folder.
            if (firstSelectedItem is not VariableFolderExplorerItem variableFolderExplorerItem)
            {
                return propertyObjects;
            }

            // Read fresh from the service. A folder that no longer exists gives an empty list.
            var variableFolder = await VariableService.GetByIdAsync<VariableFolder>(variableFolderExplorerItem.FolderId).ConfigureAwait(true);
            if (variableFolder != null)
            {
                propertyObjects.Add(variableFolder);
            }

            return propertyObjects;
        }

        /// <inheritdoc />
        public override Task AfterLoad()
        {
            // Copies the parent's composition key into a static property, so it has to run after
            // the parent is set up.
            VariableScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // Only folders are checked, and any other type reports false.
            if (objectType != ObjectType.Folder)
            {
                return false;
            }

            // An empty id list counts as not existing.
            if (!ids.Any())
            {
                return false;
            }

            var folders = await VariableService.GetCountAsync<VariableFolder>(x => ids.Contains(x.UniqueId), GetCountOptions.Optimized()).ConfigureAwait(true);
            // Counts the stored folders that match. The result is true only when every id exists,
            // so duplicate ids in the list make it false.
            return folders == ids.Count;
        }

        /// <inheritdoc />
        public override bool CanMultiSelect(ExplorerItemBase explorerItem)
        {
            // Multi-select is limited to folder items, and only when the first item already
            // selected is itself a folder item.
            return base.CanMultiSelect(explorerItem) && explorerItem is VariableFolderExplorerItem && Parent.SelectedItems.FirstOrDefault() is VariableFolderExplorerItem;
        }

        /// <inheritdoc />
        public override bool CanDelete()
        {
            return Parent.SelectedItems.OfType<VariableFolderExplorerItem>().Any();
        }

        /// <summary>
        /// Returns whether the user confirmed the delete dialog.
        /// </summary>
        public bool ShowMessageDialogResult()
        {
            return _messageDialogService.ShowDeleteConfirmationDialog("MSG_CONFIRMATION_LABEL", "MSG_DELETE_LABEL", "Bellero.Main.Localization").CanExecute;
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // A cut deletes without asking, while every other action needs confirmation.
            if (undoableAction != UndoableAction.Cut && !ShowMessageDialogResult())
            {
                await Task.CompletedTask;
                return;
            }

            var folderExplorerItems = Parent.SelectedItems.OfType<VariableFolderExplorerItem>().ToDictionary(x => x.FolderId, x => x);
            string deletedFolderToBeTitle = null;
            // A title is given only when exactly one folder is deleted, and stays null otherwise.
            if (folderExplorerItems.Count == 1)
            {
                deletedFolderToBeTitle = folderExplorerItems.First().Value.FolderName;
            }

            // If any selected folder is a symbol folder, the whole selection is deleted directly,
            // with no undo, after the undo/redo stack is cleared. Otherwise the deletion runs as
            // an undoable command with backup data.
            if (folderExplorerItems.Values.Any(f => f.IsSymbolFolder))
            {
                // clear the context on Undoredo if we delete a folder.
                AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);

                // The service delete runs inside VariableUiHelper.HandleApplicationLimitAsync, and
                // the lambda reports true once it finishes.
                await VariableUiHelper.HandleApplicationLimitAsync(
                    async () =>
                    {
                        await VariableService.DeleteByIdsAsync<VariableFolder>(folderExplorerItems.Keys.ToList(), cancelToken: cancellationToken).ConfigureAwait(true);
                        return true;
                    }).ConfigureAwait(true);
            }
            else
            {
                // The backup data is built from the ids before the command runs, so that undo can
                // restore the folders.
                var command = new FolderDeleteCommand(VariableService, new VariableFolderBackupData(VariableService, folderExplorerItems.Keys.ToList()), deletedFolderToBeTitle, undoableAction);
                await VariableEditorViewModel.ExecuteUndoableCommand(command).ConfigureAwait(true);
            }
        }

        /// <inheritdoc />
        public override bool CanCopy()
        {
            // Copying is allowed when at least one non-symbol folder is selected.
            return Parent.SelectedItems.OfType<VariableFolderExplorerItem>().Any(x => !x.IsSymbolFolder);
        }

        /// <inheritdoc />
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Takes every selected folder item, symbol folders included, and wraps their ids in
            // backup data. The task is already complete when returned.
            var folderIds = Parent.SelectedItems.OfType<VariableFolderExplorerItem>().Select(x => x.FolderId).ToList();
            var backupData = new VariableFolderBackupData(VariableService, folderIds);

            return Task.FromResult((BackupData)backupData);
        }

        /// <inheritdoc />
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Accepts only clipboard data whose object type is folder.
            return clipboardInfo?.ClipboardData != null && clipboardInfo.ClipboardData.ObjectType == ObjectType.Folder;
        }

        /// <inheritdoc />
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <inheritdoc />
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            // Reads the clipboard file back into folders. The cancellation token is used only
            // while the list is being built.
            var clipboardFolders = await _domainServiceProvider.GetService<IPropertyObjectSerializer>().DeserializeAllNonBlockingAsync<VariableFolder>(clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            await PasteAsync(clipboardFolders).ConfigureAwait(true);
        }

        private Task PasteAsync(IList<VariableFolder> folders)
        {
            // The paste command gets empty backup data and runs with ExecuteAndCommit.
            var command = new FolderPasteCommand(VariableService, folders, new VariableFolderBackupData(VariableService), UndoableAction.ExecuteAndCommit);
            return VariableEditorViewModel.ExecuteUndoableCommand(command);
        }

        /// <inheritdoc />
        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        /// <inheritdoc />
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<VariablePropertyEditorInfoProvider>();
        }

        #region Udt PropertyObject navigation

        /// <inheritdoc />
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // Checking here, outside an async method, throws the null exception when the call is
            // made rather than inside the returned task.
            _ = objectInfo ?? throw new ArgumentNullException(nameof(objectInfo));
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();

            // Groups the requests by object type. Only folder ids are loaded, and requests of
            // other types are dropped.
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var ids = group.Select(g => g.UniqueId).ToList();
                if (group.Key == ObjectType.Folder)
                {
                    await propertyObjects.AddRangeAsync(VariableService.GetByIdsAsync<VariableFolder>(ids, null, cancellationToken)).ConfigureAwait(true);
                }
            }

            return propertyObjects;
        }
        #endregion

        #region SetValue

        /// <inheritdoc />
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Parameter types other than ApplyPatchParams give a null command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the patch is turned into a command.
            var propertyObject = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;

            // only current value is needed inside Set*() method
            var value = setValueParams.GetValue(propertyObject.UniqueId);

            return propertyObject switch
            {
                VariableFolder variableFolder => FolderSetValue(variableFolder, propertyFullName, value),
                _ => Task.FromResult<UndoCommand>(null),
            };
        }

        private Task<UndoCommand> FolderSetValue(VariableFolder folder, string propertyFullName, object value)
        {
            // Only a change to Name produces an update command, and any other property gives null.
            return propertyFullName switch
            {
                nameof(VariableFolder.Name) => Task.FromResult<UndoCommand>(new FolderUpdateByPatchCommand(folder.UniqueId, folder.Name, propertyFullName, VariableService, _patchFactory, new List<PatchInfo> { PatchInfo.Create(folder, propertyFullName, value) })),
                _ => Task.FromResult<UndoCommand>(null),
            };
        }

        #endregion

        /// <summary>
        /// Gets the order identifier of the Explorer OrderId AppSetting.
        /// </summary>
        /// <returns>The order id</returns>
        private static int GetOrderId()
        {
            // Read from the application settings each time OrderId is accessed.
            return ConfigurationManager.AppSettings["VariablesUniverseOrder"].TryParseToInt32OrDefault();
        }

        /// <summary>
        /// Intentionally empty: the folder items are rebuilt by LoadData rather than cleared here.
        /// </summary>
        public void ClearData()
        {
        }
    }
}
