/*
 * Builds and keeps up to date the recipe branch of a project explorer tree. After LoadData the
 * branch holds a control node at index 0, followed by family nodes sorted by Order, and each
 * family holds group nodes sorted by Order. After the first load, OnObjectModifiedAsync changes
 * the tree in place for delete, add or update notifications instead of reloading it, and then
 * picks a node to navigate to. User actions such as adding, copying, deleting, pasting and
 * property edits are wrapped in undo commands and pushed onto the current context's undo stack;
 * those methods never touch the tree themselves. The constructor registers the instance with the
 * recipe mediator, and ClearData undoes that registration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Interfaces;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;
using Domain.Core.Serialization;
using Bellero.UI.Shared.Common;
using static Bellero.Core.ApplicationServices.MessageDialogHelper;
using static Bellero.Core.ExplorerManagement.ExplorerItemViewModelBase;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    /// <summary>
    /// Serves as the root explorer item for recipes: it owns the family/control collection and
    /// answers the explorer framework's selection, clipboard, navigation and property-editing
    /// hooks.
    /// </summary>
    internal sealed class RecipeExplorerItemViewModel : ExplorerItemViewModelBase, IRecipeMediatorComponent, IProjectExplorerItemViewModel,
        ISupportsClearDataOnProjectClose, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Root-level nodes. LoadData always adds the control item first, so index 0 is the control
        /// and every later entry is a family; GetFamilyItemIndexToInsert and
        /// GetMatchingExplorerItemsOverride depend on that layout.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IRecipeService _service;

        public RecipeExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            // Every dependency is resolved here, and each one that resolves to null throws
            // InvalidOperation, so an instance is never created with a missing service.
            _service = serviceClientFactory.GetInstance<IRecipeService>() ?? throw Exceptions.InvalidOperation("RecipeService is not initialized.");
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>() ??
                                     throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            // The event manager is only checked for presence; it is not stored.
            _ = uiServiceProvider.Resolve<IEventManager>() ?? throw Exceptions.InvalidOperation("EventManager is not initialized.");
            _messageDialogService = uiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService ??
                                    throw Exceptions.InvalidOperation("MessageDialogService is not initialized.");
            _propertyObjectSerializer = serviceClientFactory.GetInstance<IPropertyObjectSerializer>() ??
                                        throw Exceptions.InvalidOperation("PropertyObjectSerializer is not initialized.");
            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>() ??
                            throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            _children = new ObservableCollection<ExplorerItemBase>();
            // The static mediator holds on to this instance until ClearData unregisters it.
            RecipeConcreteMediator.RegisterAsMediatorComponent(this);
        }

        public override IList<ExplorerItemBase> Children => _children;
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_RECIPES_UNIVERSE");
        public override string IconName => "Recipes";
        /// <summary>
        /// Null when the parent is not an IProjectExplorerViewModelManager.
        /// </summary>
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        /// <summary>
        /// Read from the application settings on every access; a missing or non-numeric value gives
        /// whatever TryParseToInt32OrDefault falls back to.
        /// </summary>
        public int OrderId => System.Configuration.ConfigurationManager.AppSettings["RecipesUniverseOrder"].TryParseToInt32OrDefault();

        /// <summary>
        /// Mediator entry point that can't be awaited by the sender. Only the strings "AddFamily"
        /// and "AddGroup" do anything, other messages are ignored, and message must not be null
        /// because Equals is called on it.
        /// </summary>
        public async void RecipeMessageFromMediator(object message)
        {
            if (message.Equals("AddFamily"))
            {
                await AddFamilyAsync().ConfigureAwait(true);
            }
            else if (message.Equals("AddGroup"))
            {
                await AddGroupAsync().ConfigureAwait(true);
            }
        }

        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Ignores null arguments, a null type list, and notifications that touch none of the
            // four recipe object types.
            if (objectModifiedEventArgs?.ObjectTypes == null || !objectModifiedEventArgs.ObjectTypes.Any(x =>
                x == ObjectType.RecipeFamily || x == ObjectType.RecipeGroup ||
                x == ObjectType.RecipeGroupIngredient || x == ObjectType.RecipeControl))
            {
                return;
            }

            // Deletes are handled first and on their own: when a notification carries delete
            // changes, its add and update changes are not processed. A null result means there are
            // no changes of that kind.
            var deleteChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
            if (deleteChanges != null)
            {
                await UpdateOnDeleteAsync(deleteChanges).ConfigureAwait(true);
                return;
            }

            // Adds are handled only when there were no deletes, and they also end processing.
            var addChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add);
            if (addChanges != null)
            {
                await UpdateOnAddAsync(addChanges).ConfigureAwait(true);
                return;
            }

            // Updates that involve only ingredients stop here; only control, family and group
            // names are refreshed in the tree.
            if (!objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.RecipeFamily || x == ObjectType.RecipeGroup ||
                                                              x == ObjectType.RecipeControl))
            {
                return;
            }

            var propertyChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Update);
            if (propertyChanges != null)
            {
                await UpdateOnPropertyChangeAsync(propertyChanges).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Each root child whose id is in the update list has its name reloaded. Any other root
        /// child has its group children checked instead. Every root child is cast to
        /// IRecipeExplorerItem.
        /// </summary>
        private async Task UpdateOnPropertyChangeAsync(IReadOnlyCollection<ChangeInfo> propertyChanges)
        {
            foreach (var item in _children)
            {
                var explorerItem = (IRecipeExplorerItem)item;
                if (propertyChanges.Any(x => explorerItem.ObjectId == x.ObjectId))
                {
                    // Once a root node has been reloaded, its groups are not checked in the same
                    // pass.
                    await ReLoadExplorerItemAsync(explorerItem).ConfigureAwait(true);
                    continue;
                }

                await UpdateOnGroupPropertyChangeAsync(propertyChanges, item).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Refreshes the displayed name of each group under item whose id appears in the updates,
        /// by fetching that group from the service.
        /// </summary>
        private async Task UpdateOnGroupPropertyChangeAsync(IReadOnlyCollection<ChangeInfo> propertyChanges, ExplorerItemBase item)
        {
            foreach (var group in item.Children)
            {
                var groupExplorerItem = (IRecipeExplorerItem)group;
                if (propertyChanges.All(x => groupExplorerItem.ObjectId != x.ObjectId))
                {
                    continue;
                }

                var recipeGroup = await _service.GetByIdAsync<RecipeGroup>(groupExplorerItem.ObjectId).ConfigureAwait(true);
                if (recipeGroup == null)
                {
                    // A group that is in the tree but no longer in the service stops the whole
                    // update.
                    throw Exceptions.InvalidOperation("recipe group not found for property Change");
                }

                groupExplorerItem.Name = recipeGroup.Name;
            }
        }

        /// <summary>
        /// Sorts the deleted ids by type. A deleted ingredient adds its ParentIds, which are the
        /// groups whose counts must be refreshed. HashSets remove duplicate ids, and other object
        /// types are dropped.
        /// </summary>
        private static (HashSet<Guid> deletedFamilyItems, HashSet<Guid> deletedGroupItems, HashSet<Guid>
            deletedIngredientItemParents) GetDeletedIdsFromChangeInfo(IReadOnlyCollection<ChangeInfo> deleteChanges)
        {
            HashSet<Guid> deletedFamilyItems = new HashSet<Guid>();
            HashSet<Guid> deletedGroupItems = new HashSet<Guid>();
            HashSet<Guid> deletedIngredientItemParents = new HashSet<Guid>();

            foreach (var changeInfo in deleteChanges)
            {
                switch (changeInfo.ObjectType)
                {
                    case ObjectType.RecipeFamily:
                        deletedFamilyItems.Add(changeInfo.ObjectId);
                        break;
                    case ObjectType.RecipeGroup:
                        deletedGroupItems.Add(changeInfo.ObjectId);
                        break;
                    case ObjectType.RecipeGroupIngredient:
                        deletedIngredientItemParents.AddRange(changeInfo.ParentIds);
                        break;
                }
            }

            return (deletedFamilyItems, deletedGroupItems, deletedIngredientItemParents);
        }

        /// <summary>
        /// Removes deleted families and groups from the tree, refreshes the counts they affect, and
        /// then selects the item that now sits where the last removed one was.
        /// </summary>
        private async Task UpdateOnDeleteAsync(IReadOnlyCollection<ChangeInfo> deleteChanges)
        {
            var (deletedFamilyItems, deletedGroupItems, deletedIngredientItemParents) = GetDeletedIdsFromChangeInfo(deleteChanges);

            var nextIndexOnDelete = 0;
            var needToSelectNextItem = false;
            ExplorerItemBase nextSelectGroupParent = null;

            var idx = 0;
            // The index is not advanced after a removal, because the next child moves into the
            // same slot. Example: [Control, F1, F2, F3] with F2 deleted: F2 is removed at 2, F3
            // becomes index 2 and is checked next, and nextIndexOnDelete ends as 2, so F3 is
            // selected.
            while (idx < _children.Count)
            {
                var explorerItem = _children[idx];
                var recipeItem = explorerItem.Cast<IRecipeExplorerItem>();
                if (deletedFamilyItems.Contains(recipeItem.ObjectId))
                {
                    needToSelectNextItem = true;
                    nextIndexOnDelete = idx;
                    _children.RemoveAt(idx);
                    continue;
                }

                idx++;
                // Only families that survive are searched for deleted groups and ingredient
                // parents. A group deletion reported later in the walk overrides the selection
                // target recorded so far.
                var result = await UpdateOnGroupOrIngredientDeleteAsync(explorerItem, deletedGroupItems, deletedIngredientItemParents)
                    .ConfigureAwait(true);
                if (result.needToSelectNextItem)
                {
                    needToSelectNextItem = true;
                    nextIndexOnDelete = result.nextIndexOnDelete;
                    nextSelectGroupParent = result.nextSelectGroupParent;
                }
            }

            // Nothing is selected when only ingredients were deleted.
            if (!needToSelectNextItem)
            {
                return;
            }

            SelectItemOnDelete(nextSelectGroupParent, nextIndexOnDelete);
        }

        /// <summary>
        /// Does the same in-place walk over one family's groups: it removes deleted groups,
        /// refreshes the ingredient count of each group whose ingredients were deleted, and reports
        /// which family and index should receive the selection.
        /// </summary>
        private async Task<(bool needToSelectNextItem, int nextIndexOnDelete, ExplorerItemBase nextSelectGroupParent)>
            UpdateOnGroupOrIngredientDeleteAsync(ExplorerItemBase explorerItem, HashSet<Guid> deletedGroupItems,
                HashSet<Guid> groupIdForIngredients)
        {
            var needToSelectNextItem = false;
            var nextIndexOnDelete = 0;
            ExplorerItemBase nextSelectGroupParent = null;

            var idx = 0;
            var updateCountForFamily = false;
            while (idx < explorerItem.Children.Count)
            {
                // Every child of the root node passed in is cast to GroupExplorerItem.
                var groupItem = explorerItem.Children[idx].Cast<GroupExplorerItem>();
                if (deletedGroupItems.Contains(groupItem.ObjectId))
                {
                    needToSelectNextItem = true;
                    nextIndexOnDelete = idx;
                    explorerItem.Children.RemoveAt(idx);
                    nextSelectGroupParent = explorerItem;
                    updateCountForFamily = true;
                    continue;
                }
                
                // The counts of surviving groups are refreshed only when their ingredients
                // changed.
                idx++;
                if (groupIdForIngredients.Contains(groupItem.ObjectId))
                {
                    await UpdateCountAsync(groupItem).ConfigureAwait(true);
                }
            }

            // The family's group count is queried again once, after all removals, rather than once
            // per removed group.
            if (updateCountForFamily)
            {
                await UpdateCountAsync((FamilyExplorerItem)explorerItem).ConfigureAwait(true);
            }

            return (needToSelectNextItem, nextIndexOnDelete, nextSelectGroupParent);
        }

        /// <summary>
        /// Without a group parent, selects the root child at the removed index, or the last root
        /// child when that index is now past the end. With a group parent, selects the group at
        /// that index, or else the last group, or else the family itself. Example: a family with
        /// [G1, G2]: deleting G2 (index 1) leaves a count of 1, so G1 is selected; deleting both
        /// leaves no groups, so the family is selected.
        /// </summary>
        private void SelectItemOnDelete(ExplorerItemBase nextSelectGroupParent, int nextIndexOnDelete)
        {
            var itemToSelect = nextSelectGroupParent == null ?
                (_children.Count > nextIndexOnDelete ? _children[nextIndexOnDelete] : _children.LastOrDefault()) :
                nextSelectGroupParent.Children.Count > nextIndexOnDelete ?
                    nextSelectGroupParent.Children[nextIndexOnDelete] :
                    nextSelectGroupParent.Children.LastOrDefault() ?? nextSelectGroupParent;

            // Choosing the control while it is the only root child means no family remains, so the
            // open recipe document is removed.
            if (itemToSelect is ControlExplorerItem && _children.Count == 1)
            {
                RecipeScreenController.Instance.RemoveDocument();
            }

            Parent.NavigateToExplorerItemOnObjectModified(itemToSelect, true);
        }

        /// <summary>
        /// Collects added ids by type, the same way GetDeletedIdsFromChangeInfo does for deletes.
        /// </summary>
        private async Task UpdateOnAddAsync(IReadOnlyCollection<ChangeInfo> addChanges)
        {
            var addFamilyItems = new HashSet<Guid>();
            var addGroupItems = new HashSet<Guid>();
            var addIngredientItemParent = new HashSet<Guid>();
            foreach (var changeInfo in addChanges)
            {
                switch (changeInfo.ObjectType)
                {
                    case ObjectType.RecipeFamily:
                        addFamilyItems.Add(changeInfo.ObjectId);
                        break;
                    case ObjectType.RecipeGroup:
                        addGroupItems.Add(changeInfo.ObjectId);
                        break;
                    case ObjectType.RecipeGroupIngredient:
                        addIngredientItemParent.AddRange(changeInfo.ParentIds);
                        break;
                }
            }

            ExplorerItemBase itemToSelect = null;
            if (addFamilyItems.Any())
            {
                itemToSelect = await UpdateOnAddFamilyAsync(addFamilyItems).ConfigureAwait(true);
            }

            // Groups are processed after families, so when both are added, the last inserted group
            // becomes the selection.
            if (addGroupItems.Any())
            {
                itemToSelect = await UpdateOnAddGroupAsync(addGroupItems).ConfigureAwait(true);
            }

            // Navigation happens before ingredient counts are refreshed. itemToSelect is still
            // null when only ingredients were added.
            Parent.NavigateToExplorerItemOnObjectModified(itemToSelect, true);

            if (addIngredientItemParent.Any())
            {
                await UpdateOnIngredientsAddAsync(addIngredientItemParent).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Refreshes the ingredient count of each group, in any family, whose id was an
        /// ingredient's parent. The list is built before the awaits so the tree is not enumerated
        /// while counts are updated.
        /// </summary>
        private async Task UpdateOnIngredientsAddAsync(HashSet<Guid> ingredientGroupIds)
        {
            var groupExplorerItems =
                _children.SelectMany(i => i.Children).OfType<GroupExplorerItem>().Where(groupItem => ingredientGroupIds.Contains(groupItem.ObjectId))
                    .ToList();
            foreach (var groupItem in groupExplorerItems)
            {
                await UpdateCountAsync(groupItem).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Fetches the added groups from the service and inserts each one under its family in Order
        /// position. Groups whose family is not in the tree are skipped. The group inserted last,
        /// in Order sequence, is returned for selection.
        /// </summary>
        private async Task<ExplorerItemBase> UpdateOnAddGroupAsync(HashSet<Guid> addGroupItems)
        {
            GroupExplorerItem itemToSelect = null;
            // Only root children that are FamilyExplorerItem are keyed, so the control item is
            // left out.
            var families = _children.OfType<FamilyExplorerItem>().ToDictionary(f => f.ObjectId);
            var groupItems = await _service.GetByFilterAsync<RecipeGroup, GroupExplorerItem>(g => addGroupItems.Contains(g.UniqueId),
                g => new GroupExplorerItem(g.FamilyId, g.UniqueId, g.Id, g.Name, g.Order)).ToListAsync().ConfigureAwait(true);
            foreach (var groupItem in groupItems.OrderBy(g => g.Order))
            {
                var familyItem = families.GetValueOrDefault(groupItem.FamilyId);
                if (familyItem == null)
                {
                    continue;
                }

                groupItem.Root = this;
                groupItem.Parent = familyItem;
                itemToSelect = groupItem;
                await UpdateCountAsync(groupItem).ConfigureAwait(true);
                // The insert goes before the first existing group with a greater Order, so a group
                // with an equal Order ends up after the existing ones.
                familyItem.Children.Insert(GetGroupItemIndexToInsert(familyItem.Children, groupItem), groupItem);
                // Here the family count is set from the number of nodes in the tree, whereas the
                // service-backed UpdateCountAsync is used elsewhere.
                familyItem.Count = familyItem.Children.Count;
            }

            return itemToSelect;
        }

        /// <summary>
        /// Fetches the added families, builds expanded nodes for them, sets their group counts, and
        /// inserts each one in Order position after the control. The family inserted last is
        /// returned for selection. No group nodes are built here.
        /// </summary>
        private async Task<ExplorerItemBase> UpdateOnAddFamilyAsync(HashSet<Guid> addFamilyItems)
        {
            ExplorerItemBase itemToSelect = null;
            var familyItems = await _service.GetByIdsAsync<RecipeFamily>(addFamilyItems).ToListAsync().ConfigureAwait(true);
            foreach (var recipeFamily in familyItems.OrderBy(x => x.Order))
            {
                var familyExplorerItem = new FamilyExplorerItem(recipeFamily.UniqueId, recipeFamily.Id, recipeFamily.Name, recipeFamily.Order)
                {
                    IsExpanded = true,
                    Root = this,
                    Parent = this
                };
                await UpdateCountAsync(familyExplorerItem).ConfigureAwait(true);
                _children.Insert(GetFamilyItemIndexToInsert(_children, familyExplorerItem), familyExplorerItem);
                itemToSelect = familyExplorerItem;
            }

            return itemToSelect;
        }

        /// <summary>
        /// Only the first selected item is converted. The list's capacity is the selection count,
        /// but it ends with at most one object, or none when the item is not a recipe item or the
        /// lookup returns null.
        /// </summary>
        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException(nameof(selectedItems));
            }

            var selectedItem = selectedItems.FirstOrDefault();
            IList<PropertyObject> propertyObjects =
                new List<PropertyObject>(selectedItems.Count);
            if (!(selectedItem is IRecipeExplorerItem explorerItem))
            {
                return propertyObjects;
            }

            PropertyObject propertyObject = explorerItem switch
            {
                ControlExplorerItem _ => await _service.GetByIdAsync<RecipeControl>(explorerItem.ObjectId)
                    .ConfigureAwait(true),
                FamilyExplorerItem _ => await _service.GetByIdAsync<RecipeFamily>(explorerItem.ObjectId).ConfigureAwait(true),
                GroupExplorerItem _ => await _service.GetByIdAsync<RecipeGroup>(explorerItem.ObjectId).ConfigureAwait(true),
                _ => null
            };

            if (propertyObject != null)
            {
                propertyObjects.Add(propertyObject);
            }

            return propertyObjects;
        }

        /// <summary>
        /// Creates a new family that always contains one group with fixed default name and label.
        /// The family is added through an undoable command, and the tree picks it up from the
        /// resulting add notification.
        /// </summary>
        internal async Task AddFamilyAsync()
        {
            var recipeFamily = (RecipeFamily)_propertyObjectFactory.CreatePropertyObject(ObjectType.RecipeFamily);
            var recipeGroup = (RecipeGroup)_propertyObjectFactory.CreatePropertyObject(ObjectType.RecipeGroup);
            recipeGroup.UniqueId = Guid.NewGuid();
            recipeGroup.Name = "RecipeGroup1";
            recipeGroup.Label = "RecipeGroup1Label";
            recipeFamily.RecipeGroups.Add(recipeGroup);
            await ExecuteUndoableCommand(new AddFamiliesWithBackupCommand(_service, new[] { recipeFamily },
                    new RecipeBackupData(_service, null, ObjectType.RecipeFamily), UndoableAction.AddItem))
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Pushes the command onto the current context's undo stack. Hitting an application limit
        /// shows a localized dialog instead of propagating; any other exception propagates.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_messageDialogService, ex.Key, ex.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// The target family comes from the first selected item. It is that item when it is a
        /// family, or its parent when it is a group. With no such selection, nothing is added.
        /// </summary>
        internal async Task AddGroupAsync()
        {
            var familyExplorerItem = GetSelectedFamilyItem(Parent.SelectedItems.FirstOrDefault());
            if (familyExplorerItem == null)
            {
                return;
            }

            var recipeGroup = (RecipeGroup)_propertyObjectFactory.CreatePropertyObject(ObjectType.RecipeGroup);
            recipeGroup.FamilyId = familyExplorerItem.ObjectId;
            await ExecuteUndoableCommand(new AddGroupsWithBackupCommand(_service, new[] { recipeGroup },
                new RecipeBackupData(_service, null, ObjectType.RecipeGroup), UndoableAction.AddItem)).ConfigureAwait(true);
        }

        /// <summary>
        /// Returns null for the control item, for no selection, and for a group whose parent is not
        /// a family.
        /// </summary>
        private static FamilyExplorerItem GetSelectedFamilyItem(ExplorerItemBase item) =>
            item switch
            {
                FamilyExplorerItem familyExplorerItem => familyExplorerItem,
                GroupExplorerItem groupExplorerItem when groupExplorerItem.Parent is FamilyExplorerItem familyExplorerItem => familyExplorerItem,
                _ => null
            };

        /// <summary>
        /// Returns the index of the first child with a greater Order, or Count when there is none.
        /// Example: orders [1, 3, 5] and a new Order of 3 gives index 2, just before the 5.
        /// </summary>
        private static int GetGroupItemIndexToInsert(IReadOnlyList<ExplorerItemBase> children, GroupExplorerItem newItem)
        {
            var idx = 0;

            for (; idx < children.Count; idx++)
            {
                if (((GroupExplorerItem)children[idx]).Order > newItem.Order)
                {
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        /// Starts at 1 because _children[0] is the control. Example: [Control, F(Order 1), F(Order
        /// 4)] and a new Order of 2 gives 2. An empty collection also yields 1.
        /// </summary>
        private static int GetFamilyItemIndexToInsert(IReadOnlyList<ExplorerItemBase> children, FamilyExplorerItem newItem)
        {
            // 0th index is for the control explorer item
            var idx = 1;

            for (; idx < children.Count; idx++)
            {
                if (((FamilyExplorerItem)children[idx]).Order > newItem.Order)
                {
                    break;
                }
            }

            return idx;
        }

        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            // Extends the base arguments so the description property is hidden whenever the first
            // selected object is the recipe control.
            var retValue = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            if (retValue.SelectedObjects != null)
            {
                retValue.PropertyDisplayOptions.ShowDescriptionProperty = retValue.SelectedObjects.FirstOrDefault() is not RecipeControl;
            }

            return retValue;
        }

        /// <summary>
        /// Copying is refused whenever the control item is part of the selection.
        /// </summary>
        public override bool CanCopy() => !Parent.SelectedItems.Any(x => x is ControlExplorerItem);

        public override bool CanDelete() => !Parent.SelectedItems.Any(x => x is ControlExplorerItem) && CanDeleteGroup();

        /// <summary>
        /// Blocks deleting groups that come from more than one family. Example: groups from
        /// families A and B give 2 distinct family ids, so this returns false. When SelectedItems
        /// is null, the lifted comparison is false and deletion is allowed.
        /// </summary>
        private bool CanDeleteGroup() => !(Parent.SelectedItems?.OfType<GroupExplorerItem>().Select(x => x.FamilyId).Distinct().Count() > 1);

        /// <summary>
        /// Pasting families is allowed with any selection. Pasting groups is refused while the
        /// control is selected, and PasteGroupsAsync still needs a family or group to be selected.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return false;
            }

            if (clipboardInfo.ClipboardData.ObjectType == ObjectType.RecipeFamily)
            {
                return true;
            }

            return clipboardInfo.ClipboardData.ObjectType == ObjectType.RecipeGroup && !Parent.SelectedItems.Any(x => x is ControlExplorerItem);
        }

        /// <summary>
        /// LoadData only appends to _children, so clearing here keeps a later load from duplicating
        /// nodes.
        /// </summary>
        public void ClearData()
        {
            RecipeConcreteMediator.UnRegisterAsMediatorComponent(this);
            _children.Clear();
        }

        /// <summary>
        /// Families take priority: in a mixed selection only the families are copied. Distinct
        /// removes repeated selections, and a selection with neither families nor groups throws.
        /// </summary>
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var explorerItems = Parent.SelectedItems.Distinct().ToList();
            var families = explorerItems.OfType<FamilyExplorerItem>().Select(x => x.ObjectId).ToList();
            if (families.Any())
            {
                return Task.FromResult<BackupData>(new RecipeBackupData(_service, families, ObjectType.RecipeFamily));
            }

            var groups = explorerItems.OfType<GroupExplorerItem>().Select(x => x.ObjectId).ToList();
            if (!groups.Any())
            {
                throw Exceptions.InvalidOperation("item not found for copy operation");
            }

            return Task.FromResult<BackupData>(new RecipeBackupData(_service, groups, ObjectType.RecipeGroup));
        }

        /// <summary>
        /// Cut skips the confirmation dialog; every other action requires the user to confirm. When
        /// families are selected, only families are deleted and any selected groups are ignored.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (undoableAction != UndoableAction.Cut)
            {
                var operationContext = ShowMessageDialogResult();
                if (!operationContext.CanExecute)
                {
                    return;
                }
            }

            Collection<Guid> families = new Collection<Guid>();
            Collection<Guid> groups = new Collection<Guid>();
            // Holds the name of the last family or group visited. It is passed to the command only
            // when exactly one item of the deleted kind was selected.
            string msg = null;

            foreach (var explorerItem in Parent.SelectedItems)
            {
                switch (explorerItem)
                {
                    case FamilyExplorerItem familyItem:
                        families.Add(familyItem.ObjectId);
                        msg = familyItem.Name;
                        break;
                    case GroupExplorerItem groupItem:
                        groups.Add(groupItem.ObjectId);
                        msg = groupItem.Name;
                        break;
                }
            }

            if (families.Count > 0)
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(new RecipeFamilyDeleteCommand(_service,
                    new RecipeBackupData(_service, families, ObjectType.RecipeFamily), families.Count == 1 ? msg : null,
                    undoableAction)).ConfigureAwait(true);
            }
            else
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(new RecipeGroupDeleteCommand(_service,
                    new RecipeBackupData(_service, groups, ObjectType.RecipeGroup), groups.Count == 1 ? msg : null,
                    undoableAction)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Requires a control record and takes the first one returned. The control node is added
        /// before any family, which sets up the index-0 layout. Then each family in Order, and each
        /// of its groups in Order, is added with its count. Each family costs one group query plus
        /// one count query per group.
        /// </summary>
        public override async Task LoadData()
        {
            var controlItem = await _service.GetByFilterAsync<RecipeControl, NodeInfo>(null, c => new NodeInfo { Name = c.Name, UniqueId = c.UniqueId }).FirstOrDefaultAsync()
                .ConfigureAwait(true);
            if (controlItem == null)
            {
                throw Exceptions.InvalidOperation("Recipe control not found in db");
            }

            _children.Add(new ControlExplorerItem(controlItem.UniqueId, controlItem.Name, this, this));

            var familyExplorerItems = await _service.GetByFilterAsync<RecipeFamily, FamilyExplorerItem>(null,
                f => new FamilyExplorerItem(f.UniqueId, f.Id, f.Name, f.Order)).ToListAsync().ConfigureAwait(true);
            foreach (var familyExplorerItem in familyExplorerItems.OrderBy(x => x.Order))
            {
                familyExplorerItem.Root = this;
                familyExplorerItem.Parent = this;
                await UpdateCountAsync(familyExplorerItem).ConfigureAwait(true);
                var groupItems = await _service.GetByFilterAsync<RecipeGroup, GroupExplorerItem>(x => x.FamilyId == familyExplorerItem.ObjectId,
                    g => new GroupExplorerItem(g.FamilyId, g.UniqueId, g.Id, g.Name, g.Order)).ToListAsync().ConfigureAwait(true);
                foreach (var groupExplorerItem in groupItems.OrderBy(x => x.Order))
                {
                    groupExplorerItem.Root = this;
                    groupExplorerItem.Parent = familyExplorerItem;
                    await UpdateCountAsync(groupExplorerItem).ConfigureAwait(true);
                    familyExplorerItem.Children.Add(groupExplorerItem);
                }

                _children.Add(familyExplorerItem);
            }
        }

        /// <summary>
        /// A family's count is the number of groups stored for it in the service.
        /// </summary>
        private async Task UpdateCountAsync(FamilyExplorerItem familyExplorerItem) =>
            familyExplorerItem.Count = await _service.GetCountAsync<RecipeGroup>(g => g.FamilyId == familyExplorerItem.ObjectId).ConfigureAwait(true);

        /// <summary>
        /// A group's count is the number of ingredients stored for it in the service.
        /// </summary>
        private async Task UpdateCountAsync(GroupExplorerItem groupExplorerItem) =>
            groupExplorerItem.Count = await _service.GetCountAsync<Ingredient>(i => i.GroupId == groupExplorerItem.ObjectId).ConfigureAwait(true);

        public override Task AfterLoad()
        {
            // Copies the parent's composition key into a static field on RecipeScreenController,
            // which is shared by every instance.
            RecipeScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deserializes every object of the clipboard type from the clipboard file. The
        /// cancellation token only reaches the deserialization step, and types other than family or
        /// group throw.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var filePath = clipboardInfo.ClipboardFilePath;
            var objectType = clipboardInfo.ClipboardData.ObjectType;
            switch (objectType)
            {
                case ObjectType.RecipeFamily:
                    var recipeFamilies = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<RecipeFamily>(filePath, null).ToListAsync(cancellationToken)
                        .ConfigureAwait(true);
                    await PasteFamiliesAsync(recipeFamilies).ConfigureAwait(true);
                    break;
                case ObjectType.RecipeGroup:
                    var recipeGroups = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<RecipeGroup>(filePath, null).ToListAsync(cancellationToken)
                        .ConfigureAwait(true);
                    await PasteGroupsAsync(recipeGroups).ConfigureAwait(true);
                    break;
                default:
                    throw Exceptions.ArgumentInvalid(nameof(clipboardInfo), "ObjectType must be RecipeFamily or RecipeGroup");
            }
        }

        /// <summary>
        /// Requires a selected family or group as the target; without one, nothing is pasted.
        /// UniqueId, FamilyId and Order are overwritten on every pasted group before the command is
        /// built, so the copies do not keep the source's identity or family.
        /// </summary>
        private Task PasteGroupsAsync(IList<RecipeGroup> recipeGroups)
        {
            var recipeFamilyId = GetSelectedFamilyItem(Parent.SelectedItems.FirstOrDefault())?.ObjectId;
            if (!recipeFamilyId.HasValue)
            {
                return Task.CompletedTask;
            }

            foreach (var recipeGroup in recipeGroups)
            {
                recipeGroup.UniqueId = Guid.Empty;
                recipeGroup.FamilyId = recipeFamilyId.Value;
                recipeGroup.Order = 0;
            }

            return ExecuteUndoableCommand(new AddGroupsWithBackupCommand(_service, recipeGroups,
                new RecipeBackupData(_service, null, ObjectType.RecipeGroup), UndoableAction.Paste));
        }

        /// <summary>
        /// Families need no target. Each one gets its UniqueId and Order overwritten before being
        /// added through the undo stack.
        /// </summary>
        private Task PasteFamiliesAsync(IList<RecipeFamily> recipeFamilies)
        {
            foreach (var recipeFamily in recipeFamilies)
            {
                recipeFamily.UniqueId = Guid.Empty;
                recipeFamily.Order = 0;
            }

            return ExecuteUndoableCommand(new AddFamiliesWithBackupCommand(_service, recipeFamilies,
                new RecipeBackupData(_service, null, ObjectType.RecipeFamily), UndoableAction.Paste));
        }

        /// <summary>
        /// Forwards recipe-item selections to the mediator; other items are not forwarded.
        /// </summary>
        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
            if (explorerItem is IRecipeExplorerItem recipeExplorerItem)
            {
                RecipeConcreteMediator.Send(this, recipeExplorerItem);
            }
        }

        /// <summary>
        /// Only ApplyPatchParams can produce a command here; any other parameter type yields null,
        /// which means no command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams) =>
            patchParams is ApplyPatchParams setValueParams ? CreatePatchCommandCoreAsync(setValueParams) : Task.FromResult<UndoCommand>(null);


        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first target object is patched, using the value stored for that object's
            // UniqueId. A null value produces no command.
            var propertyObject = setValueParams.Objects[0];
            var recipePropertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);

            if (value == null)
            {
                return null;
            }

            return propertyObject.Type switch
            {
                ObjectType.RecipeControl => await SetRecipeControlValueAsync(_service, _patchFactory, propertyObject, recipePropertyFullName, value)
                    .ConfigureAwait(true),
                ObjectType.RecipeFamily => await SetRecipeFamilyPropertyValue(propertyObject, recipePropertyFullName, value).ConfigureAwait(true),
                ObjectType.RecipeGroup => await SetRecipeGroupPropertyValue(propertyObject, recipePropertyFullName, value).ConfigureAwait(true),
                _ => null
            };
        }

        public Task<UndoCommand> SetRecipeFamilyPropertyValue(PropertyObject propertyObject, string propertyFullName, object value)
        {
            if (!(propertyObject is RecipeFamily))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            return Task.FromResult(RecipeViewModelHelper.GetRecipePatchCommand(_service, _patchFactory, propertyObject, propertyFullName, value));
        }

        public Task<UndoCommand> SetRecipeGroupPropertyValue(PropertyObject propertyObject, string propertyFullName, object value)
        {
            if (!(propertyObject is RecipeGroup))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            return Task.FromResult(RecipeViewModelHelper.GetRecipePatchCommand(_service, _patchFactory, propertyObject, propertyFullName, value));
        }

        /// <summary>
        /// Builds no command for a null value, a non-control model, or an edit of the control's
        /// Name, so the control's name can't be changed through the property inspector.
        /// </summary>
        private static Task<UndoCommand> SetRecipeControlValueAsync(IRecipeService service, IPatchFactory patchFactory,
            PropertyObject model, string propertyFullName, object value)
        {
            if (value == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (!(model is RecipeControl))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            return propertyFullName == nameof(RecipeControl.Name)
                ? Task.FromResult<UndoCommand>(null)
                : Task.FromResult(RecipeViewModelHelper.GetRecipePatchCommand(service, patchFactory, model, propertyFullName, value));
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            // The argument is checked outside the async method so that a null throws to the caller
            // immediately, not inside the returned task.
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var retValue = new List<PropertyObject>();
            // Loads objects one type at a time. For the control type only the first id is used,
            // and types other than control, family and group are skipped.
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var recipeIds = group.Select(g => g.UniqueId).ToList();
                switch (group.Key)
                {
                    case ObjectType.RecipeControl:
                        var recipeControl = await _service.GetByIdAsync<RecipeControl>(recipeIds.First(), cancellationToken: cancellationToken).ConfigureAwait(true);
                        retValue.Add(recipeControl);
                        break;
                    case ObjectType.RecipeFamily:
                        await retValue.AddRangeAsync(_service.GetByIdsAsync<RecipeFamily>(recipeIds, cancellationToken: cancellationToken))
                            .ConfigureAwait(true);
                        break;
                    case ObjectType.RecipeGroup:
                        await retValue.AddRangeAsync(_service.GetByIdsAsync<RecipeGroup>(recipeIds, cancellationToken: cancellationToken))
                            .ConfigureAwait(true);
                        break;
                }
            }

            return retValue;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider() => PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => true;

        private OperationContext ShowMessageDialogResult()
        {
            return _messageDialogService.ShowDeleteConfirmationDialog("MSG_CONFIRMATION_LABEL", "MSG_DELETE_LABEL",
                "Bellero.Main.Localization");
        }

        /// <summary>
        /// Families and groups count as existing only when every id is found. Example: 3 ids with 2
        /// stored records gives 2 ≠ 3, so false. An empty id list gives false, the control type
        /// always gives true, and any other type gives false.
        /// </summary>
        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            if (objectType is ObjectType.RecipeFamily or ObjectType.RecipeGroup)
            {
                if (!ids.Any())
                {
                    return false;
                }

                var count = objectType == ObjectType.RecipeFamily
                    ? await _service.GetCountAsync<RecipeFamily>(x => ids.Contains(x.UniqueId)).ConfigureAwait(true)
                    : await _service.GetCountAsync<RecipeGroup>(x => ids.Contains(x.UniqueId)).ConfigureAwait(true);
                return count == ids.Count;
            }

            return objectType == ObjectType.RecipeControl;
        }

        public override bool CanMultiSelect(ExplorerItemBase explorerItem) => base.CanMultiSelect(explorerItem) && CanSelect(explorerItem);

        /// <summary>
        /// The control can't share a selection. While it is selected nothing else can be added, and
        /// it can't be added to a non-empty selection.
        /// </summary>
        private bool CanSelect(ExplorerItemBase explorerItem) => 
            !Parent.SelectedItems.Any(item => item is ControlExplorerItem) && (!Parent.SelectedItems.Any() || explorerItem is not ControlExplorerItem);

        /// <summary>
        /// Maps each recipe item type to its explorer view key together with the item's type and
        /// id. Non-recipe items and other types return null.
        /// </summary>
        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            if (explorerItem is not IRecipeExplorerItem recipeExplorerItem)
            {
                return null;
            }

            return recipeExplorerItem.ObjectType switch
            {
                ObjectType.RecipeControl => GetNavigateToViewInfo("RecipeControlExplorer", recipeExplorerItem.ObjectType,
                    recipeExplorerItem.ObjectId),
                ObjectType.RecipeFamily => GetNavigateToViewInfo("RecipeFamilyExplorer", recipeExplorerItem.ObjectType,
                    recipeExplorerItem.ObjectId),
                ObjectType.RecipeGroup => GetNavigateToViewInfo("RecipeGroupExplorer", recipeExplorerItem.ObjectType,
                    recipeExplorerItem.ObjectId),
                _ => null
            };
        }

        /// <summary>
        /// An identifier is added only when both a type and an id are supplied, and it has no
        /// parent ids.
        /// </summary>
        private static NavigateToViewEventArgs GetNavigateToViewInfo(string viewKey, ObjectType? objectType = null, Guid? objectId = null)
        {
            var eventArg = new NavigateToViewEventArgs(viewKey);
            if (objectType != null && objectId != null)
            {
                eventArg.ObjectsToNavigate.Add(new NavigationObjectIdentifier(objectType.Value, null, objectId.Value));
            }

            return eventArg;
        }

        /// <summary>
        /// Turns a navigation request into the tree nodes it refers to. Unknown view keys return an
        /// empty list.
        /// </summary>
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
        {
            IList<ExplorerItemBase> explorerItems = new List<ExplorerItemBase>();
            switch (arg.ViewKey)
            {
                case "RecipeControlExplorer":
                    // The control view always resolves to _children[0], which is the control after
                    // LoadData.
                    explorerItems.Add(_children.First());
                    break;
                case "RecipeFamilyExplorer":
                case "RecipeFamilyEditor":
                    // A group identifier resolves to its first parent id, which is its family,
                    // while other identifiers use their own id. Only root children are matched.
                    explorerItems.AddRange(_children.Where(
                        x => arg.ObjectsToNavigate.Select(identifier =>
                                identifier.ObjectType == ObjectType.RecipeGroup ? identifier.ParentIds.First() : identifier.UniqueId)
                            .Contains(((IRecipeExplorerItem)x).ObjectId)));
                    break;
                case "RecipeGroupExplorer":
                case "RecipeGroupEditor":
                    explorerItems.AddRange(GetGroupExplorerItems(arg.ObjectsToNavigate));
                    break;
                case "RecipeEditor":
                case "IngredientEditor":
                    explorerItems.AddRange(GetGroupExplorerItems(arg.ObjectsToNavigate));
                    break;
                default:
                    return Task.FromResult(explorerItems);
            }

            return Task.FromResult(explorerItems);
        }

        /// <summary>
        /// Collects group ids from the identifiers: groups give their own id, while ingredients and
        /// parameters give their first parent id. Other types add nothing. Every recipe node in the
        /// flattened tree whose id is in that list is returned, at any depth.
        /// </summary>
        private IEnumerable<ExplorerItemBase> GetGroupExplorerItems(IList<NavigationObjectIdentifier> navigationObjectIdentifiers)
        {
            var groupIds = new List<Guid>();
            foreach (var navigationObjectIdentifier in navigationObjectIdentifiers)
            {
                if (navigationObjectIdentifier.ObjectType == ObjectType.RecipeGroup)
                {
                    groupIds.Add(navigationObjectIdentifier.UniqueId);
                }
                else if (navigationObjectIdentifier.ObjectType is ObjectType.RecipeGroupIngredient or ObjectType.RecipeGroupParameter)
                {
                    groupIds.Add(navigationObjectIdentifier.ParentIds.First());
                }
            }

            return FlattenChildrenOfType<ExplorerItemBase>(_children)
                .Where(x => x is IRecipeExplorerItem item && groupIds.Contains(item.ObjectId));
        }

        /// <summary>
        /// Refreshes a root node's name from the service. Every type other than the control is
        /// looked up as a family, and a record that no longer exists throws.
        /// </summary>
        private async Task ReLoadExplorerItemAsync(IRecipeExplorerItem explorerItem)
        {
            if (explorerItem.ObjectType is ObjectType.RecipeControl)
            {
                var recipeControl = await _service.GetByIdAsync<RecipeControl>(explorerItem.ObjectId).ConfigureAwait(true);
                if (recipeControl == null)
                {
                    throw Exceptions.InvalidOperation("recipe control not found for property Change");
                }

                explorerItem.Name = recipeControl.Name;
            }
            else
            {
                var recipeFamily = await _service.GetByIdAsync<RecipeFamily>(explorerItem.ObjectId).ConfigureAwait(true);
                if (recipeFamily == null)
                {
                    throw Exceptions.InvalidOperation("recipe family not found for property Change");
                }

                explorerItem.Name = recipeFamily.Name;
            }
        }
    }
}
