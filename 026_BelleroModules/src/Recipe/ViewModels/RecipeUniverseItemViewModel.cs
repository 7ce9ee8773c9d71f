/*
 * Presents recipe families and their groups as a tree in a universe panel, keeps that tree in step
 * with a recipe service, and turns user actions into service calls plus undo entries. The tree
 * lives in ModuleData: a control node at index 0, then one node per family, each holding its
 * groups as children. Service events drive incremental updates. Additions insert or replace single
 * nodes and then select them. Removals run in two steps: a Removing handler picks the node to
 * select next, and a Removed handler drops stale nodes and selects that pick. Selection changes
 * feed the property inspector, whose edit callbacks come back here to push undo commands, and copy
 * and paste move families or groups through the clipboard as serialized dictionaries.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ViewModels
{
    /// <summary>
    /// Disposing an instance releases the service subscriptions and the localization handler
    /// registered in the constructor.
    /// </summary>
    public class RecipeUniverseItemViewModel : BindableBase, IUniverseItemViewModel, IUndoable, IDisposable
    {
        /// <summary>
        /// Sentinel with two roles: it is the dictionary key for the single entry of an add
        /// command, and it is the value IndexOf returns when a node is not found, which the
        /// on-demand methods read as "append rather than replace".
        /// </summary>
        const int InvalidID = -1;
        private IMessageBoxService _messageService;
        private DomainLayer.Interface.Services.ITargetService _targetService;
        /// <summary>
        /// Top-level tree exposed through ModuleData. CreateUniverseItemTree puts the control node
        /// at index 0 and families from index 1 on, and the next-selection helpers rely on this
        /// order when they treat index 1 as the first family.
        /// </summary>
        private readonly ObservableCollection<IUniverseItem> moduleData = new ObservableCollection<IUniverseItem>();
        private IUnityContainer container;
        private ICopyPasteGroup copyPasteGroup;
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Name picked by the Removing handler, then consumed and reset to empty by the Removed
        /// handler. It carries the choice across the two events because the nodes it was derived
        /// from are gone by the second one.
        /// </summary>
        private string nextSelectedRecipeFamily;
        private string nextSelectedRecipeGroup;
        /// <summary>
        /// Loaded from the RecipesUniverseOrder app setting; TryParse leaves it at 0 when the
        /// setting is missing or not an integer.
        /// </summary>
        private int orderId;

        private RecipePropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        /// <summary>
        /// Holder nodes that own the control node and the family nodes as children and are set as
        /// their UniverseParent; they are never placed in moduleData themselves.
        /// </summary>
        private RecipeUniverseItem recipeControlParentUniverseItem;
        private RecipeUniverseItem recipeFamilyParentUniverseItem;
        private IRecipeService recipeService;
        private ObservableCollection<IUniverseItem> selectedItems;
        private ISelectedObjectViewModel selectedObject;
        /// <summary>
        /// Tokens for the recipe service subscriptions, kept so Dispose can unsubscribe each one.
        /// </summary>
        private List<DomainLayer.Interface.IEventSubscriptionToken> subscriptionTokens;
        private IUndoRedoFactory undoRedoFactory;

        #region Constructors

        /// <summary>
        /// Wires the service subscriptions, builds the two holder nodes and resolves the message
        /// box and target services. The tree itself stays empty until PrepareUniverseData runs.
        /// </summary>
        public RecipeUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer container, IUndoRedoFactory undoRedoFactory, ISelectedObjectViewModel selectedObj, IRecipeService _recipeService)
        {
            this.eventAggregator = eventAggregator;
            this.container = container;
            copyPasteGroup = container.Resolve<ICopyPasteGroup>();
            recipeService = _recipeService;
            propertyInspectorMetadataFactory = container.Resolve<IPropertyInspectorMetadataFactory>("RecipePropertyInspectorMetadataFactory") as RecipePropertyInspectorMetadataFactory;

            subscriptionTokens = new List<DomainLayer.Interface.IEventSubscriptionToken>();

            // When recipeService or its EventHandler is null, the null-conditional chain yields
            // null and a null token is stored, so the list receives seven entries either way.
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeFamiliesAddedEvent>(e => AddRecipeFamilies(e)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeGroupsAddedEvent>(e => AddRecipeGroups(e)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeFamiliesRemovingEvent>(e => PrepareRemovingRecipeFamilies(e.EventArgs)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeFamiliesRemovedEvent>(e => RemoveAndSelectNextRecipeFamily(e.EventArgs)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeGroupsRemovedEvent>(e => RemoveAndSelectNextRecipeGroup(e.EventArgs)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeGroupsRemovingEvent>(e => PrepareRemovingRecipeGroups(e.EventArgs)));
            subscriptionTokens.Add(recipeService?.EventHandler?.Subscribe<DomainLayer.Interface.EventHandlers.RecipeIngredientsCountChangeEvent>(e => UpdateIngredientsCount(e.EventArgs)));

            SelectedItems = new ObservableCollection<IUniverseItem>();
            this.undoRedoFactory = undoRedoFactory;
            selectedObject = selectedObj;
            // The null children argument is replaced right away by an empty collection, since
            // CreateRecipeFamilyUniverseItem and CreateUniverseItemTree add to Children without
            // checking it for null.
            recipeControlParentUniverseItem = new RecipeUniverseItem("RECIPECONTROL", null, RecipeUniverseItems.RECIPEPARENT);
            recipeControlParentUniverseItem.Children = new ObservableCollection<IUniverseItem>();

            recipeFamilyParentUniverseItem = new RecipeUniverseItem("RECIPEFAMILY", null, RecipeUniverseItems.RECIPEPARENT);
            recipeFamilyParentUniverseItem.Children = new ObservableCollection<IUniverseItem>();

            // The message box and target services come from a container stored as an application
            // resource rather than the injected one. If that resource is missing, both fields stay
            // null.
            IUnityContainer iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (iocContainer != null)
            {
                _messageService = iocContainer.Resolve<IMessageBoxService>();
                _targetService = iocContainer.Resolve<DomainLayer.Interface.Services.ITargetService>();
            }
            this.eventAggregator.GetEvent<DomainLayerEventArgs<DomainLayer.Interface.EventHandlers.TargetChangedEvent>>()?.Subscribe(e => { SetDefaultValueForExportImportDataLocation(); });

            int.TryParse(ConfigurationManager.AppSettings["RecipesUniverseOrder"], out orderId);
            // Culture changes refresh top-level labels and the header through
            // UILocalization_Changed. Dispose detaches this handler; while attached, the
            // LocalizeDictionary singleton holds a reference to this instance.
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
        }
        #endregion

        #region IUniverseIteViewModel Interface

        /// <summary>
        /// Adapter for the service event: the tree is touched only when the event says a view model
        /// update is required, and the typed overload below does the work.
        /// </summary>
        private void AddRecipeFamilies(DomainLayer.Interface.EventHandlers.RecipeFamiliesAddedEvent e)
        {
            if (e.IsViewModelUpdateRequired)
                AddRecipeFamilies(e.EventArgs);
        }

        private void AddRecipeGroups(DomainLayer.Interface.EventHandlers.RecipeGroupsAddedEvent e)
        {
            if (e.IsViewModelUpdateRequired)
                AddRecipeGroups(e.EventArgs?.ToList());
        }

        /// <summary>
        /// Matches any RecipeUniverseItem whatever its ItemType, including control and holder
        /// nodes.
        /// </summary>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item as RecipeUniverseItem is object;
        }

        /// <summary>
        /// Empties the selection and the tree, disposing nodes that implement IDisposable: selected
        /// items first, then each top-level node's children before the node itself, then the two
        /// holders after their children are cleared. PrepareUniverseData calls this before a full
        /// rebuild.
        /// </summary>
        public void Clear()
        {
            {
                var selection = selectedItems;
                if (selection is object)
                {
                    foreach (var item in selection)
                        (item as IDisposable)?.Dispose();
                    selection.Clear();
                }
            }
            if (moduleData is object)
            {
                foreach (var family in moduleData)
                {
                    var groups = family?.Children;
                    if (groups is object)
                    {
                        foreach (var group in groups)
                            (group as IDisposable)?.Dispose();
                    }

                    (family as IDisposable)?.Dispose();
                }

                moduleData.Clear();
            }

            if (recipeFamilyParentUniverseItem is object)
            {
                recipeFamilyParentUniverseItem.Children?.Clear();
                (recipeFamilyParentUniverseItem as IDisposable)?.Dispose();
            }

            if (recipeControlParentUniverseItem is object)
            {
                recipeControlParentUniverseItem.Children?.Clear();
                (recipeControlParentUniverseItem as IDisposable)?.Dispose();
            }
        }

        public void ClearSearch()
        {
        }

        /// <summary>
        /// Copies the current selection to the clipboard. CreateClipboardData returns null when
        /// nothing copyable is selected, so a selection holding only the control node leaves the
        /// clipboard untouched. copyPasteGroup is notified afterwards so paste commands can
        /// re-evaluate.
        /// </summary>
        public void Copy()
        {
            var info = CreateClipboardData();
            if (info is null)
                return;
            info.CopyPasteAction = CopyPasteActionType.Copy;
            info.CopyProjectDetail.CanPasteAcrossApplication = true;
            // Two formats go on the data object: CanPaste inspects the ICopyProjectInformation
            // entry, while Paste reads the full CopyInformation entry, so both must be set.
            var dataObject = new System.Windows.DataObject();
            dataObject.SetData(typeof(ICopyProjectInformation), info.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), info);
            Clipboard.SetDataObject(dataObject, true);
            copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Any selection that is not made up only of families, including a mixed one, takes the
        /// group path.
        /// </summary>
        public void Delete()
        {
            if (CanRemoveFamilies)
                RemoveRecipeFamilies();
            else
                RemoveRecipeGroups();
        }

        /// <summary>
        /// Dispose(true) tears down the tree and the subscriptions; the localization handler is
        /// detached last.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
        }

        /// <summary>
        /// Strips a decorated label back to the bare name, the text between the first " : " and the
        /// last " (". For "1 : Soups (3)" the start is 1 + 3 = 4 and the length is 9 - 1 - 3 = 5,
        /// giving "Soups". A label lacking either marker comes back unchanged. A label whose last "
        /// (" comes before its " : " gives a negative length, which Substring rejects with an
        /// exception.
        /// </summary>
        public string GetActualFamilyName(string displayName)
        {
            string label = displayName;
            if (displayName.Contains(" (") && displayName.Contains(" : "))
            {
                label = displayName.Substring(displayName.IndexOf(" : ", StringComparison.OrdinalIgnoreCase) + 3, displayName.LastIndexOf(" (", StringComparison.OrdinalIgnoreCase) - displayName.IndexOf(" : ", StringComparison.OrdinalIgnoreCase) - 3);
            }

            return label;
        }

        /// <summary>
        /// Resolves the family of the first selected node by name through the service: a family
        /// node uses its own label, a group node its parent's label. Returns 0 when nothing is
        /// selected or the first node is the control node, and CanCreateRecipeGroup and PasteGroups
        /// read 0 as "no target family".
        /// </summary>
        public int GetFamilyID()
        {
            int familyId = 0;
            if (SelectedItems is object && SelectedItems.Any())
            {
                var recipeUniverseItem = SelectedItems.FirstOrDefault() as RecipeUniverseItem;
                if (recipeUniverseItem is object && recipeUniverseItem.ItemType == RecipeUniverseItems.RECIPEFAMILY)
                {
                    familyId = recipeService.FindRecipeFamilyByName(GetActualFamilyName(recipeUniverseItem.DisplayLabel)).ID;
                }
                else if (recipeUniverseItem is object && recipeUniverseItem.ItemType == RecipeUniverseItems.RECIPEGROUP)
                {
                    familyId = recipeService.FindRecipeFamilyByName(GetActualFamilyName(recipeUniverseItem.UniverseParent.DisplayLabel)).ID;
                }
            }

            return familyId;
        }

        /// <summary>
        /// Reads the ID straight from the models instead of looking up names. A family anywhere in
        /// the selection wins over groups, and a group contributes its FamilyID. Returns 0 when
        /// neither kind is selected; the lambdas assume selectedItems is not null.
        /// </summary>
        public int GetSelectedRecipeFamiliesId()
        {
            int familyId = 0;
            // Check for Selected Item is UniverseItem or RecipeGroup and RecipeFamily ID is Referenced
            if (selectedItems.FirstOrDefault(item => (item as RecipeUniverseItem)?.ItemType == RecipeUniverseItems.RECIPEFAMILY) is RecipeUniverseItem singleSelectedItem)
            {
                familyId = singleSelectedItem.Model.ID;
            }
            else if (selectedItems.FirstOrDefault(item => item is object && (item as RecipeUniverseItem)?.ItemType == RecipeUniverseItems.RECIPEGROUP) is RecipeUniverseItem multiSelectedItem)
            {
                familyId = multiSelectedItem.GroupModel.FamilyID;
            }

            return familyId;
        }

        /// <summary>
        /// Replaces the selection with the clicked node and tells the editor to open it. item must
        /// not be null, because IsSelected is set before any check. Unlike OnSingleClicked, the
        /// selection-changed notification goes out before the property inspector is updated.
        /// </summary>
        public void OnDoubleClicked(IUniverseItem item)
        {
            ClearSelectedModuleItems();
            item.IsSelected = true;
            var recipeitem = item as RecipeUniverseItem;
            if (recipeitem is object)
            {
                SelectedItems.Add(recipeitem);
                string typename;
                if (recipeitem.ItemType.Equals(RecipeUniverseItems.RECIPECONTROL) || recipeitem.ItemType.Equals(RecipeUniverseItems.RECIPEFAMILY))
                {
                    typename = nameof(RecipeToolBarViewModel);
                }
                else
                {
                    typename = null;
                }

                // The flag is false here and true on a single click. The type name requests the
                // toolbar view only for control and family nodes; groups send null.
                eventAggregator.GetEvent<ShowRecipeEditorViewEvent>().Publish(new Tuple<bool, string>(false, typename));
            }

            ShowEditor(recipeitem);
            RaiseSelectedItemsChanged();
            if (item is object)
                SetSelectedObjectModels(item);
        }

        /// <summary>
        /// Rebuilds the whole tree so labels built from localized text are recreated, then
        /// refreshes the header.
        /// </summary>
        public void OnLocaleChanged()
        {
            PrepareUniverseData();
            OnPropertyChanged("Header");
        }

        /// <summary>
        /// Update handlers for New RecipeFamily Item
        /// </summary>
        public void OnNewRecipeFamilyClicked()
        {
            // The service creates the family. If it returns null, no undo entry is pushed, but the
            // button state is still refreshed.
            var newrecipeFamily = recipeService.CreateRecipeFamily();
            if (newrecipeFamily is object)
            {
                {
                    var ids = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
                    // A single created item needs no ordering, so it is stored under InvalidID;
                    // commands with several items key their entries 0, -1, -2 and so on.
                    ids.Add(InvalidID, new RecipeRemoveIds { FamilyID = newrecipeFamily.ID });

                    var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add, recipeService, eventAggregator, GetUndoRedoModel(new List<IRecipeFamily> { newrecipeFamily }), RecipeEnums.RecipeObjectTypes.RecipeFamily, ids));

                    undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_AddLabel), newrecipeFamily.Name, false).ToString();
                    // The undo entry is pushed after the service call, so it exists only for a
                    // family that was actually created.
                    UndoRedoStack.Push(undo, false, false);
                }
            }

            UpdateButtonsProperty();
        }

        /// <summary>
        /// Update handlers for New new Recipe Group Item
        /// </summary>
        public void OnNewRecipeGroupClicked()
        {
            // The parent family comes from the selection's model IDs. With no family or group
            // selected, that ID is 0 and is passed to the service as is.
            var newrecipeGroup = recipeService.CreateRecipeGroup(GetSelectedRecipeFamiliesId());
            if (newrecipeGroup is object)
            {
                {
                    var ids = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
                    ids.Add(InvalidID, new RecipeRemoveIds { GroupID = newrecipeGroup.ID, FamilyID = newrecipeGroup.FamilyID });

                    var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add, recipeService, eventAggregator, GetUndoRedoModel(new List<IRecipeGroup> { newrecipeGroup }), RecipeEnums.RecipeObjectTypes.RecipeGroup, ids));

                    undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_AddLabel), newrecipeGroup.Name, false).ToString();
                    UndoRedoStack.Push(undo, false, false);
                }
            }

            UpdateButtonsProperty();
        }

        /// <summary>
        /// Same flow as OnDoubleClicked, but it publishes true to the editor event and updates the
        /// property inspector before raising the selection-changed notification.
        /// </summary>
        public void OnSingleClicked(IUniverseItem item)
        {
            ClearSelectedModuleItems();
            item.IsSelected = true;
            var recipeitem = item as RecipeUniverseItem;
            if (recipeitem is object)
            {
                SelectedItems.Add(recipeitem);
                string typename;
                if (recipeitem.ItemType.Equals(RecipeUniverseItems.RECIPECONTROL) || recipeitem.ItemType.Equals(RecipeUniverseItems.RECIPEFAMILY))
                {
                    typename = nameof(RecipeToolBarViewModel);
                }
                else
                {
                    typename = null;
                }

                eventAggregator.GetEvent<ShowRecipeEditorViewEvent>().Publish(new Tuple<bool, string>(true, typename));
            }
            
            ShowEditor(recipeitem);
            if (item is object)
                SetSelectedObjectModels(item);
            RaiseSelectedItemsChanged();
        }

        /// <summary>
        /// Reads the CopyInformation entry and dispatches on its model type. The two checks are
        /// independent ifs, but CopiedModelType holds one value, so at most one branch runs.
        /// </summary>
        public void Paste()
        {
            var dataObject = Clipboard.GetDataObject();
            CopyInformation info = null;
            if (dataObject is object)
            {
                info = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if ((info is object) && info.CopyProjectDetail?.CopiedModelType == CopyModelType.RecipeFamily)
                {
                    PasteFamilies(info);
                }

                if ((info is object) && info.CopyProjectDetail?.CopiedModelType == CopyModelType.RecipeGroup)
                {
                    PasteGroups(info);
                }
            }
        }

        /// <summary>
        /// Build/Rebuild Universe tree with model data for Recipes
        /// Model -> ParentModel -> Child Model(s) -> ParentModel
        /// </summary>
        public void PrepareUniverseData(string args = "", string typeName = null)
        {
            // A non-empty args value names one family to refresh in place.
            // OnDemandPrepareUniverseData handles it whenever the tree already has nodes, so only
            // an empty name or an empty tree leads to the full rebuild below.
            if (OnDemandPrepareUniverseData(args, typeName))
                return;
            Clear();
            var resultsofRecipeFamily = new ObservableCollection<IUniverseItem>();
            // first data load come as null value 
            if (recipeService?.RecipeFamilies is object)
            {
                // Families sharing a Name collapse to the first one. Later lookups in this class
                // match nodes by name, so each name gets one node.
                foreach (var files in recipeService.RecipeFamilies.GroupBy(a => a.Name).Select(b => b.FirstOrDefault()).ToList())
                {
                    var universeItem = CreateRecipeFamilyUniverseItem(files);
                    if (universeItem is object)
                    {
                        // The model is attached after construction; GetUniverseItemModelName,
                        // CreateClipboardData, SetSelectedObjectModels and
                        // RemoveSelectedRecipeFamilies read it back from the node.
                        universeItem.Model = files;
                        resultsofRecipeFamily.Add(universeItem);
                    }
                }
            }

            // Assembles moduleData with the control node first, so family nodes start at index 1.
            CreateUniverseItemTree(resultsofRecipeFamily);
        }

        /// <summary>
        /// Asks for confirmation with the second button as default, and removes only when the
        /// response equals true; a null or false response leaves everything as it is.
        /// </summary>
        public void RemoveRecipeFamilies()
        {
            if (SelectedItems is object && SelectedItems.Count > 0)
            {
                var response = _messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.Button2);

                if (response == true)
                {
                    RemoveSelectedRecipeFamilies();
                }
            }
        }

        public void RemoveRecipeGroups()
        {
            if (SelectedItems is object && SelectedItems.Count > 0)
            {
                var response = _messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Confirmation, DialogButtons.YesNo, DefaultMessageActionButton.Button2);

                if (response == true)
                {
                    RemoveSelectedRecipeGroups();
                }
            }
        }

        /// <summary>
        /// Collects the IDs of the selected family nodes, skipping other nodes, then pushes a
        /// Remove command and asks the service to delete them. The tree is not touched here; it
        /// changes when the RecipeFamiliesRemoving and RecipeFamiliesRemoved handlers run.
        /// </summary>
        public void RemoveSelectedRecipeFamilies()
        {
            var recipeFamilyIDs = new List<int>();

            foreach (var item in selectedItems)
            {
                IRecipeFamily recipeFamily;
                {
                    var recipeItem = item as RecipeUniverseItem;
                    recipeFamily = (recipeItem is object) && recipeItem.ItemType == RecipeUniverseItems.RECIPEFAMILY ? recipeItem.Model : null;
                }

                if (recipeFamily is object)
                {
                    recipeFamilyIDs.Add(recipeFamily.ID);
                }

            }

            // Creating RecipeRemoveIds values for RecipeUndoableCommandArgs
            var recipeRemoveIdsForArgs = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();

            // Adding in reverese order because of the way old removed items are added to bottom of list 
            int mindex = 0;
            // Keys run 0, -1, -2 and so on. For example, three families with IDs 7, 9 and 12
            // become {0: 7, -1: 9, -2: 12}, so selection order maps to descending keys.
            foreach (int id in recipeFamilyIDs)
            {
                var removeRecipeFamilyIds = new RecipeUndoableCommands.RecipeRemoveIds { FamilyID = id };
                recipeRemoveIdsForArgs.Add((mindex--), removeRecipeFamilyIds);
            }

            var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Remove, recipeService, eventAggregator, GetUndoRedoModel(selectedItems.Select(x => (x as RecipeUniverseItem)?.Model)), RecipeEnums.RecipeObjectTypes.RecipeFamily, recipeRemoveIdsForArgs));

            // A single removal names the family in the description, while several use the
            // localized plural label. With an empty selection neither branch runs and the
            // description stays unset.
            if (selectedItems.Count == 1)
            {
                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_RemoveLabel), (selectedItems.FirstOrDefault() as RecipeUniverseItem)?.Model?.Name, false).ToString();
            }
            else if (selectedItems.Count > 1)
            {
                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_RemoveLabel), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.RecipeFamilies), false).ToString();
            }

            // The undo entry goes on the stack before the service removes the families.
            UndoRedoStack.Push(undo, false, false);
            // do actual SERVER work
            recipeService.RemoveRecipeFamilies(recipeFamilyIDs);
        }

        /// <summary>
        /// Same flow as the family case, but the service call needs one family ID. It takes that ID
        /// from recipeGroup, which after the loop holds the value computed for the last selected
        /// node. CanRemoveGroups is true for a non-empty selection only when all selected groups
        /// share a family.
        /// </summary>
        public void RemoveSelectedRecipeGroups()
        {
            var recipeGroupIDs = new List<int>();
            IRecipeGroup recipeGroup = null;
            // Creating RecipeRemoveIds values for RecipeUndoableCommandArgs
            var recipeRemoveIdsForArgs = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
            // Adding in reverese order because of the way old removed items are added to bottom of list 
            int mindex = 0;

            // recipeGroup is reassigned on every pass and becomes null for a non-group node, so
            // the final service call depends on the last selected node being a group.
            foreach (var item in selectedItems)
            {
                {
                    var recipeItem = item as RecipeUniverseItem;
                    recipeGroup = (recipeItem is object) && recipeItem.ItemType == RecipeUniverseItems.RECIPEGROUP ? recipeItem.GroupModel : null;
                }

                if (recipeGroup is object)
                {
                    recipeGroupIDs.Add(recipeGroup.ID);
                    var removeGroupIds = new RecipeRemoveIds { FamilyID = recipeGroup.FamilyID, GroupID = recipeGroup.ID };
                    recipeRemoveIdsForArgs.Add((mindex--), removeGroupIds);
                }
            }

            var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Remove, recipeService, eventAggregator, GetUndoRedoModel(selectedItems.Select(x => (x as RecipeUniverseItem)?.GroupModel)), RecipeEnums.RecipeObjectTypes.RecipeGroup, recipeRemoveIdsForArgs));

            if (selectedItems.Count == 1)
            {
                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_RemoveLabel), (selectedItems.FirstOrDefault() as RecipeUniverseItem)?.GroupModel?.Name, false).ToString();
            }
            else if (selectedItems.Count > 1)
            {
                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Button_RemoveLabel), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.RecipeGroups), false).ToString();
            }

            // After the push, the service call is skipped when recipeGroup is null.
            UndoRedoStack.Push(undo, false, false);
            // do actual SERVER work
            if (recipeGroup is object)
                recipeService.RemoveRecipeGroups(recipeGroup.FamilyID, recipeGroupIDs);
        }

        public void Search(string searchText)
        {
        }

        public void SetDefaultValueForExportImportDataLocation()
        {
        }

        /// <summary>
        /// Property inspector callback for family edits, wired by SetSelectedObjectModels. It
        /// records a Set command whose old and new values pass through UndoRedoHelper.GetValueData,
        /// and it ignores objects that are not families.
        /// </summary>
        public void UpdateUndoStackForFamily(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            if (propertyObject as IRecipeFamily is IRecipeFamily family)
            {
                var recipeFamilyIDs = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
                var removeRecipeFamilyIds = new RecipeUndoableCommands.RecipeRemoveIds { FamilyID = family.ID };
                // Unlike the add and remove paths, the map key here is the family ID itself rather
                // than a position.
                recipeFamilyIDs.Add(family.ID, removeRecipeFamilyIds);

                // Create args for updation
                var args = new RecipeUndoableCommandArgs(UndoableAction.Set, recipeService, eventAggregator, GetUndoRedoModel(new List<IRecipeFamily> { family }), RecipeEnums.RecipeObjectTypes.RecipeFamily, recipeFamilyIDs);
                args.PropertyName = propertyName;
                object priorValue = UndoRedoHelper.GetValueData(oldValue);
                object updatedValue = UndoRedoHelper.GetValueData(newValue);
                args.oldValue = priorValue;
                args.newValue = updatedValue;
                // Create Models for updation 

                var undo = new RecipeUndoableCommand(args);
                string updatedObjectName = family.Name;
                // For a rename, the description shows the old name, so the entry names the object
                // as it was labeled before the change; for other properties, the current name is
                // used.
                if (propertyName == "Name")
                    updatedObjectName = priorValue.ToString();
                // If the localized format is missing, the fallback gives, for a family renamed
                // from Soups, "Change Value Soups [Name]". Any resource format must take the same
                // two placeholders.
                undo.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", updatedObjectName, propertyName);
                UndoRedoStack.Push(undo, false, false);
            }
        }

        /// <summary>
        /// Group counterpart of UpdateUndoStackForFamily; the map is keyed by group ID and holds
        /// both the family ID and the group ID.
        /// </summary>
        public void UpdateUndoStackForGroup(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            if (propertyObject as IRecipeGroup is IRecipeGroup group)
            {
                var deleteGroupIds = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
                var deleteGroups = new RecipeUndoableCommands.RecipeRemoveIds { FamilyID = group.FamilyID, GroupID = group.ID };
                deleteGroupIds.Add(group.ID, deleteGroups);

                // Create args for updation
                var args = new RecipeUndoableCommandArgs(UndoableAction.Set, recipeService, eventAggregator, GetUndoRedoModel(new List<IRecipeGroup> { group }), RecipeEnums.RecipeObjectTypes.RecipeGroup, deleteGroupIds);
                args.PropertyName = propertyName;
                object priorValue = UndoRedoHelper.GetValueData(oldValue);
                object updatedValue = UndoRedoHelper.GetValueData(newValue);
                args.oldValue = priorValue;
                args.newValue = updatedValue;
                // Only the group path also passes the group object itself on the args.
                args.RecipeGroup = group;

                // Create Models for updation 

                var undo = new RecipeUndoableCommand(args);
                string updatedObjectName = group.Name;
                if (propertyName == "Name")
                    updatedObjectName = priorValue.ToString();
                undo.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", updatedObjectName, propertyName);
                UndoRedoStack.Push(undo, false, false);
            }
        }

        /// <summary>
        /// True when at least one selected node is a recipe node other than the control node.
        /// CreateClipboardData then copies only nodes that carry a family or group model.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (selectedItems is object && selectedItems.Count > 0)
                {
                    return selectedItems.Any(x => x is RecipeUniverseItem recipeItem && recipeItem.ItemType != RecipeUniverseItems.RECIPECONTROL);
                }

                return false;
            }
        }

        /// <summary>
        /// Requires the first selected node to be a family or group whose family resolves, by name
        /// through the service, to an ID above 0.
        /// </summary>
        public bool CanCreateRecipeGroup
        {
            get
            {
                if (SelectedItems is object && SelectedItems.Any())
                {
                    var selectedItem = SelectedItems.FirstOrDefault() as RecipeUniverseItem;
                    if (selectedItem is object && (selectedItem.ItemType == RecipeUniverseItems.RECIPEFAMILY || selectedItem.ItemType == RecipeUniverseItems.RECIPEGROUP))
                        {
                            if (GetFamilyID() > 0) // checking for valid family ID
                                    {
                                return true;
                            }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Delete takes the family path when CanRemoveFamilies holds, and the group path otherwise.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return CanRemoveFamilies || CanRemoveGroups;
            }
        }

        /// <summary>
        /// Only the ICopyProjectInformation entry is inspected, and only a CopyProjectInformation
        /// instance of family or group type counts. Paste itself reads the separate CopyInformation
        /// entry.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var dataObject = Clipboard.GetDataObject();
                if (dataObject is object && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    if (dataObject.GetClipboardData(typeof(ICopyProjectInformation)) is CopyProjectInformation info)
                    {
                        if (info.CopiedModelType == CopyModelType.RecipeFamily || info.CopiedModelType == CopyModelType.RecipeGroup)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True only for a non-empty selection in which no recipe node has a type other than
        /// family. Nodes that are not RecipeUniverseItem are skipped rather than rejected.
        /// </summary>
        public bool CanRemoveFamilies
        {
            get
            {
                if (selectedItems is object)
                {
                    if (selectedItems.Count < 1)
                    {
                        return false;
                    }

                    foreach (var item in selectedItems)
                    {
                        {
                            var recipeItem = item as RecipeUniverseItem;
                            if ((recipeItem is object) && recipeItem.ItemType != RecipeUniverseItems.RECIPEFAMILY)
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// For a non-empty selection, requires every recipe node to be a group and all of them to
        /// share one FamilyID, matching the single family ID that RemoveSelectedRecipeGroups hands
        /// to the service.
        /// </summary>
        public bool CanRemoveGroups
        {
            get
            {
                if (selectedItems is object)
                {
                    if (selectedItems.Count < 1)
                    {
                        return false;
                    }

                    // Holds the first group's FamilyID, and each later group must match it. Groups
                    // in families 4, 4, 4 give true; for 4, 4, 5 the third comparison returns
                    // false.
                    int? commonFamilyId = default;
                    foreach (var item in selectedItems)
                    {
                        if (item as RecipeUniverseItem is RecipeUniverseItem universeItem)
                        {
                            if (universeItem.ItemType != RecipeUniverseItems.RECIPEGROUP)
                            {
                                return false;
                            }

                            int? familyId = universeItem.GroupModel?.FamilyID;
                            if (!commonFamilyId.HasValue)
                            {
                                commonFamilyId = familyId;
                            }
                            else if (commonFamilyId != familyId)
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// Looked up on every read, so raising PropertyChanged for Header is enough to show a new
        /// culture's text.
        /// </summary>
        public string Header
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPES_UNIVERSE");
            }
        }

        public string ItemImageSource
        {
            get
            {
                return Constants.PackUri.RecipesIcon;
            }
        }

        public ObservableCollection<IUniverseItem> ModuleData
        {
            get
            {
                return moduleData;
            }
        }

        /// <summary>
        /// Initialized from configuration in the constructor; the setter changes only this
        /// instance.
        /// </summary>
        public int OrderID
        {
            get
            {
                return orderId;
            }

            set
            {
                orderId = value;
            }
        }

        /// <summary>
        /// With the control node selected, this returns moduleData[0], which CreateUniverseItemTree
        /// fills with the control node. Otherwise it returns the first top-level node that is
        /// selected or has a selected child, and failing that the first node, or null for an empty
        /// tree.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (SelectedItems is object && SelectedItems.Count > 0)
                {
                    var selectedItem = SelectedItems.FirstOrDefault() as RecipeUniverseItem;
                    if (selectedItem is object && selectedItem.ItemType == RecipeUniverseItems.RECIPECONTROL)
                    {
                        return moduleData[0];
                    }
                }

                var universeItem = GetSelectedUniverseItem();
                return universeItem ?? moduleData?.ElementAtOrDefault(0);
            }
        }

        /// <summary>
        /// Replacing the collection raises the change notification, but adding or removing items
        /// does not. The selection helpers therefore call OnPropertyChanged or
        /// RaiseSelectedItemsChanged themselves.
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get
            {
                return selectedItems;
            }

            set
            {
                selectedItems = value;
                OnPropertyChanged(() => SelectedItems);
            }
        }

        public bool SupportsSearch
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Fetched from the factory on every access rather than cached; every push in this class
        /// goes to the Recipe stack of type UniverseAndEditor.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get { return undoRedoFactory.GetUndoRedoStack(Infrastructure.Defines.UndoableModule.Recipe, UndoRedoStackType.UniverseAndEditor); }
        }
        /// <summary>
        /// Raised through UpdateButtonsProperty after selection changes, creation and removal.
        /// </summary>
        public event EventHandler UpdateButtonsEvent;
        #endregion

        #region Private methods

        /// <summary>
        /// Appends one (recipes, ingredients) pair per group dictionary for the application limit
        /// check. A group with 3 entries under "Recipes" and 5 under "Ingredients" appends (3, 5).
        /// A group that is not a dictionary adds nothing, and a missing key contributes 0.
        /// </summary>
        private static void updateChildCount(IList<KeyValuePair<int, int>> newGroupCounts, object group)
        {
            if (group is IDictionary<string, object> info)
            {
                {
                    var recipesCount = 0;
                    var ingredientsCount = 0;
                    List<object> recipes = null;

                    // The same list variable receives both lookups; each count is taken only when
                    // its own lookup succeeds.
                    if (info.TryGetValue("Recipes", ref recipes))
                    {
                        recipesCount += recipes.Count;
                    }

                    if (info.TryGetValue("Ingredients", ref recipes))
                    {
                        ingredientsCount += recipes.Count;
                    }

                    newGroupCounts.Add(new KeyValuePair<int, int>(recipesCount, ingredientsCount));
                }
            }
        }

        /// <summary>
        /// Add new Recipe Families to Universe
        /// </summary>
        /// <param name="newFamily">List of Recipe Families</param>
        private void AddRecipeFamilies(IEnumerable<IRecipeFamily> newFamily)
        {
            // Each named family is refreshed through PrepareUniverseData, which inserts or
            // replaces a single node when the tree is populated and rebuilds the tree otherwise.
            // The added names are then selected together.
            if (newFamily is object)
            {
                var familyName = new List<string>();
                // Add those new names to Universe
                foreach (var family in newFamily)
                {
                    if (family is object)
                    {
                        // On the on-demand path, PrepareUniverseforFamily already selects the node
                        // it created; SelectNextUniverseItem below replaces that with a selection
                        // of all added families.
                        PrepareUniverseData(family.Name);
                        familyName.Add(family.Name);
                    }
                }

                if (moduleData is object)
                {
                    // Find those new names in universe and select
                    SelectNextUniverseItem(familyName);
                }
            }
        }

        /// <summary>
        /// Add new Recipe Groups to Universe
        /// </summary>
        /// <param name="newGroups">List of Recipe Groups</param>
        private void AddRecipeGroups(List<IRecipeGroup> newGroups)
        {
            // All groups are placed under the family of the first group, looked up by ID, and then
            // selected. An empty list leaves familyName empty before the selection step.
            if (newGroups is object)
            {
                string familyName = string.Empty;
                var recipeGroup = newGroups.FirstOrDefault();
                if (recipeGroup is object)
                {
                    // recipeFamily is dereferenced for its Name after the loop, so the first
                    // group's FamilyID has to resolve in the service.
                    var recipeFamily = recipeService.FindRecipeFamilyByID(recipeGroup.FamilyID);
                    foreach (IRecipeGroup group in newGroups)
                    {
                        OnDemandPrepareUniverseDataGroup(recipeFamily, group.Name);
                    }

                    familyName = recipeFamily.Name;
                }

                if (moduleData is object)
                {
                    // Find those new names in universe and select
                    SelectNextGroupUniverseItem(familyName, newGroups.Select(x => x.Name));
                }
            }
        }

        /// <summary>
        /// Makes the node the sole selection and notifies bindings; the on-demand inserts use it so
        /// the new node becomes current.
        /// </summary>
        private void ClearAndAddToSelectedItems(IUniverseItem selectedItem)
        {
            ClearSelectedItems();
            selectedItem.IsSelected = true;
            selectedItems.Add(selectedItem);
            OnPropertyChanged(() => SelectedItems);
        }

        /// <summary>
        /// Remove every item from SelectedItems
        /// </summary>
        private void ClearSelectedItems()
        {
            // Deselects only the nodes in the selection list before emptying it. Nodes marked
            // selected in the tree but not listed keep IsSelected, unlike with
            // ClearSelectedModuleItems.
            foreach (var items in selectedItems)
            {
                if (items.IsSelected)
                {
                    items.IsSelected = false;
                }
            }

            selectedItems.Clear();
        }

        /// <summary>
        /// Method used to clear out the selections
        /// </summary>
        private void ClearSelectedModuleItems()
        {
            // Empties the selection list and clears IsSelected on every top-level node and its
            // direct children.
            if (SelectedItems.Any())
            {
                SelectedItems.Clear();
            }

            foreach (var universeItem in moduleData)
            {
                universeItem.IsSelected = false;
                var families = universeItem.Children;
                if (families is null)
                    continue;
                families.ToList().ForEach(family =>
                {
                    family.IsSelected = false;
                });
            }
        }

        /// <summary>
        /// Serializes each selected family or group model to JSON through GetSaveDictionary for the
        /// clipboard; the control node has neither model and is skipped. When both families and
        /// groups are selected, the group payload is assigned last and replaces the family one.
        /// With neither, null is returned.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            try
            {
                // ConsiderEnumItemsOnGetSaveDictionary is a static switch. The finally block
                // resets it to false even when serialization throws, so it stays on only for the
                // duration of this method.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var groupsData = new List<IDictionary<string, object>>();
                var familiesData = new List<IDictionary<string, object>>();
                SelectedItems.ForEach(item =>
                {
                    if (item is RecipeUniverseItem universeItem)
                    {
                        if (universeItem.Model is object)
                        {
                            familiesData.Add(universeItem.Model.GetSaveDictionary());
                        }
                        else if (universeItem.GroupModel is object)
                        {
                            groupsData.Add(universeItem.GroupModel.GetSaveDictionary());
                        }
                    }
                });
                CopyInformation info = null;
                if (familiesData.Any())
                {
                    info = new CopyInformation() { ClipboardData = Bellero.Utilities.JsonHelper.Serialize(familiesData, false) };
                    info.CopyProjectDetail.CopiedModelType = Bellero.DomainLayer.Interface.CopyModelType.RecipeFamily;
                }

                if (groupsData.Any())
                {
                    info = new CopyInformation() { ClipboardData = Bellero.Utilities.JsonHelper.Serialize(groupsData, false) };
                    info.CopyProjectDetail.CopiedModelType = Bellero.DomainLayer.Interface.CopyModelType.RecipeGroup;
                }

                return info;
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        /// <summary>
        /// Create RecipeFamily Object value for Universe
        /// </summary>
        /// <param name="recipeFamily">Recipe family to create the universe item for</param>
        /// <returns>RecipeUniverseItem for the recipe family with its groups as children</returns>
        private RecipeUniverseItem CreateRecipeFamilyUniverseItem(IRecipeFamily recipeFamily, RecipeUniverseItems ItemType = RecipeUniverseItems.RECIPEFAMILY)
        {
            // Builds a family node with one child node per group, sets the parents, and registers
            // the family node under the family holder. moduleData is not touched here; callers add
            // the node there. A null family returns null.
            if (recipeFamily is object)
            {
                var recipeGroups = new ObservableCollection<IUniverseItem>();
                RecipeUniverseItem recipeItem = new RecipeUniverseItem(recipeFamily.Name, recipeGroups, ItemType);
                recipeFamilyParentUniverseItem.Children.Add(recipeItem);
                recipeItem.UniverseParent = recipeFamilyParentUniverseItem;
                // Create child items
                foreach (var group in recipeFamily.Groups)
                {
                    var childItem = new RecipeUniverseItem(group.Name, null, RecipeUniverseItems.RECIPEGROUP);
                    childItem.GroupModel = group;
                    childItem.UniverseParent = recipeItem;
                    recipeItem.Children.Add(childItem);
                }

                return recipeItem;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Create RecipeUniverseItem types
        /// recipeControl universe item is default one
        /// </summary>
        /// <param name="RecipeFamilyModuleItem">List of Recipe Families</param>
        private void CreateUniverseItemTree(ObservableCollection<IUniverseItem> RecipeFamilyModuleItem)
        {
            if (moduleData is object)
            {
                // default Recipe Control Item
                {
                    // The localized text is looked up twice, once to test for null and once for
                    // the label; "Recipe Control" is used when the resource yields null.
                    RecipeUniverseItem recipeControlUniverseItem = new RecipeUniverseItem(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPE_CONTROL") is object ? LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPE_CONTROL") : "Recipe Control", null, RecipeUniverseItems.RECIPECONTROL);
                    recipeControlParentUniverseItem.Children.Add(recipeControlUniverseItem);
                    recipeControlUniverseItem.UniverseParent = recipeControlParentUniverseItem;
                    moduleData.Add(recipeControlUniverseItem);
                    foreach (IUniverseItem recipeItem in RecipeFamilyModuleItem)
                    {
                        moduleData.Add(recipeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Tears down the tree, unsubscribes the stored tokens and clears the holders. Unlike
        /// Clear, it disposes the holders through a direct cast without a null check, so each
        /// holder must implement IDisposable.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (moduleData is object)
                {
                    foreach (var family in moduleData)
                    {
                        var groups = family?.Children;
                        if (groups is object)
                        {
                            foreach (var group in groups)
                                (group as IDisposable)?.Dispose();
                        }

                        (family as IDisposable)?.Dispose();
                    }

                    moduleData.Clear();
                }

                // Unsubscribes against the same service the constructor subscribed to; the calls
                // are skipped when the service or its EventHandler is null.
                foreach(var token in subscriptionTokens)
                {
                    recipeService?.EventHandler?.Unsubscribe(token);
                }

                subscriptionTokens.Clear();

                selectedItems?.Clear();

                if (recipeControlParentUniverseItem is object)
                {
                    recipeControlParentUniverseItem?.Children?.Clear();
                    (recipeControlParentUniverseItem as IDisposable).Dispose();
                }

                if (recipeFamilyParentUniverseItem is object)
                {
                    recipeFamilyParentUniverseItem.Children?.Clear();
                    (recipeFamilyParentUniverseItem as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// Same label stripping as GetActualFamilyName, applied to group nodes, with the same
        /// example and the same negative-length case.
        /// </summary>
        private string GetActualGroupName(string displayName)
        {
            string label = displayName;
            if (displayName.Contains(" (") && displayName.Contains(" : "))
            {
                label = displayName.Substring(displayName.IndexOf(" : ", StringComparison.OrdinalIgnoreCase) + 3, displayName.LastIndexOf(" (", StringComparison.OrdinalIgnoreCase) - displayName.IndexOf(" : ", StringComparison.OrdinalIgnoreCase) - 3);
            }

            return label;
        }

        /// <summary>
        /// Called when the node after index is a recipe node. It prefers that next family unless it
        /// is also selected; if nextItem is still empty, it falls back to the previous family. The
        /// index != 1 guard keeps the fallback off index 0, the control node, whose name reads as
        /// empty.
        /// </summary>
        private void GetNextRecipeFamilyIfNextItemIsNotNull(ref string nextItem, int index)
        {
            var possibleNextItem = GetUniverseItemModelName(moduleData?.ElementAtOrDefault(index + 1));
            // Condition for checking the selecteditems has a item with possibleNextItem
            if (selectedItems.Where(x => GetUniverseItemModelName(x) == possibleNextItem).Count() == 0)
            {
                nextItem = possibleNextItem;
            }

            if (nextItem == "")
            {
                // nextItem may already hold a pick from an earlier selected node; the first step
                // above can overwrite it, while this fallback only fills an empty value.
                if (index != 1)
                {
                    possibleNextItem = GetUniverseItemModelName(moduleData?.ElementAtOrDefault(index - 1));
                    if (selectedItems.Where(x => GetUniverseItemModelName(x) == possibleNextItem).Count() == 0)
                    {
                        nextItem = possibleNextItem;
                    }
                }
            }
        }

        /// <summary>
        /// Called when no recipe node follows index, so the node sits at the end of the list. The
        /// first family (index 1), or a position whose predecessor is missing or not a recipe node,
        /// falls back to the control's name. Otherwise the previous family is chosen unless it is
        /// selected too.
        /// </summary>
        private void GetNextRecipeFamilyIfNextItemIsnull(ref string nextItem, int index)
        {
            // index>1 checks if the family to be deleted is the first family.
            // index>1 for first family would go to first index of moduleData(recipeControl node)
            if ((moduleData?.ElementAtOrDefault(index - 1) is null || !(moduleData?.ElementAtOrDefault(index - 1) is RecipeUniverseItem)) || index == 1)
            {
                // SelectNextUniverseItem matches this name against stripped node labels; when
                // nothing matches, it selects moduleData[0], the control node.
                nextItem = recipeService.RecipeControl.Name;
            }
            else
            {
                var possibleNextItem = GetUniverseItemModelName(moduleData?.ElementAtOrDefault(index - 1));
                if (selectedItems.Where(x => GetUniverseItemModelName(x) == possibleNextItem).Count() == 0)
                {
                    nextItem = possibleNextItem;
                }
            }
        }

        /// <summary>
        /// Group counterpart of the family helper, working on the family node's children: it
        /// prefers the next group, then the previous one while nextItem is empty. There is no index
        /// guard here because index 0 is a real group; ElementAtOrDefault(-1) yields null, whose
        /// name reads as empty.
        /// </summary>
        private void GetNextRecipeGroupIfNextItemIsNotNull(ref string nextItem, int index, int familyid, IUniverseItem FamilyUniverseItem)
        {
            var possibleNextItem = GetUniverseItemGroupModelName(FamilyUniverseItem.Children?.ElementAtOrDefault(index + 1));
            // Condition for checking the selecteditems has a item with possibleNextItem
            // Assuming below that the family is not to be deleted from universe;
            if (selectedItems.Where(x => GetUniverseItemGroupModelName(x) == possibleNextItem).Count() == 0)
            {
                nextItem = possibleNextItem;
            }

            if (nextItem == "")
            {
                possibleNextItem = GetUniverseItemGroupModelName(FamilyUniverseItem.Children?.ElementAtOrDefault(index - 1));
                if (selectedItems.Where(x => GetUniverseItemGroupModelName(x) == possibleNextItem).Count() == 0)
                {
                    nextItem = possibleNextItem;
                }
            }
        }

        /// <summary>
        /// Used when no recipe node follows index. A missing or non-recipe predecessor means the
        /// first or only group is going, so the family's own name is returned.
        /// SelectNextGroupUniverseItem then selects the family node when no group carries that
        /// name.
        /// </summary>
        private void GetNextRecipeGroupIfNextItemIsNull(ref string nextItem, int index, int familyid, IUniverseItem FamilyUniverseItem)
        {
            if (FamilyUniverseItem.Children?.ElementAtOrDefault(index - 1) is null || !(FamilyUniverseItem.Children?.ElementAtOrDefault(index - 1) is RecipeUniverseItem))
            {
                nextItem = recipeService.FindRecipeFamilyByID(familyid).Name;
            }
            else
            {
                var possibleNextItem = GetUniverseItemGroupModelName(FamilyUniverseItem.Children?.ElementAtOrDefault(index - 1));
                if (selectedItems.Where(x => GetUniverseItemGroupModelName(x) == possibleNextItem).Count() == 0)
                {
                    nextItem = possibleNextItem;
                }
            }
        }
        /// <summary>
        /// Function to get next recipe family/item to be selected after the current item being deleted
        /// </summary>
        /// <returns></returns>
        private string GetNextSelectedRecipeFamily()
        {
            // Runs from the Removing handler while the nodes to remove are still in the tree and
            // still selected, looking at each selected node's neighbors in turn. Example: with
            // [Control, A, B, C] and B and C selected, B yields A because C is selected. C then
            // finds no node after it and its predecessor B selected, so A stays and is returned.
            // An empty result falls back to the control's name.
            var nextItem = string.Empty;

            foreach (var family in selectedItems)
            {
                // Nodes are matched by DisplayLabel, not by reference, and index stays -1 when no
                // match is found.
                var actualFamily = moduleData.Where(x => x.DisplayLabel == family?.DisplayLabel).FirstOrDefault();
                int index = -1;
                if (actualFamily is object)
                {
                    index = moduleData.IndexOf(actualFamily);
                }

                // Index +1 crosses moduleData array length when deleting last family
                // hence GetNextRecipeFamilyIfNextItemIsNotNull
                // does not get called hence new selection will be child of recipe control item
                if (moduleData?.ElementAtOrDefault(index + 1) is null || !(moduleData?.ElementAtOrDefault(index + 1) is RecipeUniverseItem))
                {
                    {
                        GetNextRecipeFamilyIfNextItemIsnull(ref nextItem, index);
                    }
                }
                else
                {
                    {
                        GetNextRecipeFamilyIfNextItemIsNotNull(ref nextItem, index);
                    }
                }
            }

            if (nextItem == "")
            {
                nextItem = recipeService.RecipeControl.Name;
            }

            return nextItem;
        }

        private string GetNextSelectedRecipeGroup(int familyid, IEnumerable<int> groupIds)
        {
            // Mirrors GetNextSelectedRecipeFamily inside one family. The family node is found by
            // comparing stripped labels with the name the service returns for familyid, and then
            // each selected group is located among its children. An empty result falls back to the
            // family's name, which selects the family node itself.
            var nextItem = string.Empty;
            // If next node is not null and is of type UniverseRecipegroup
            foreach (var group in selectedItems)
            {
                IUniverseItem actualGroup = null;
                {
                    var family = moduleData.Where(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == recipeService.FindRecipeFamilyByID(familyid).Name).FirstOrDefault();
                    actualGroup = (family is object) ? family.Children.Where(x => x.DisplayLabel == group?.DisplayLabel).FirstOrDefault() : null;
                }

                int index = -1;
                if (actualGroup is object)
                {
                    // Position of the matched group among the family's children. It stays -1 when
                    // the group is not found, which makes the check below start with child 0.
                    index = moduleData.Where(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == recipeService.FindRecipeFamilyByID(familyid).Name).FirstOrDefault().Children.IndexOf(actualGroup);
                }

                {
                    var family = moduleData.Where(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == recipeService.FindRecipeFamilyByID(familyid).Name).FirstOrDefault();
                    if (family is object)
                    {
                        if (family.Children?.ElementAtOrDefault(index + 1) is null || !(family.Children?.ElementAtOrDefault(index + 1) is RecipeUniverseItem))
                        {
                            GetNextRecipeGroupIfNextItemIsNull(ref nextItem, index, familyid, family);
                        }
                        else
                        {
                            GetNextRecipeGroupIfNextItemIsNotNull(ref nextItem, index, familyid, family);
                        }
                    }
                }
            }

            if (nextItem == "")
            {
                nextItem = recipeService.FindRecipeFamilyByID(familyid).Name;
            }

            return nextItem;
        }

        /// <summary>
        /// Method to get UniverseItem which is selected else UniverseItem with selected children items
        /// </summary>
        private IUniverseItem GetSelectedUniverseItem()
        {
            // Returns the first top-level node that is selected itself or has a selected direct
            // child; deeper levels are not examined. Returns null when no node qualifies.
            if (moduleData is object)
            {
                foreach (IUniverseItem universeItem in moduleData)
                {
                    var getuniverseItem = universeItem.IsSelected ? universeItem : universeItem.Children is object && universeItem.Children.Any(x => x.IsSelected) ? universeItem : null;
                    if (getuniverseItem is object)
                        return getuniverseItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Reduces each family to an ID-only undo model. Every entry must be non-null, because each
        /// one's Groups and ID are read.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IRecipeFamily> recipeFamilies)
        {
            var recipeModels = new List<RecipeFamilyUndoRedoModel>();
            foreach (var family in recipeFamilies)
            {
                GetUndoRedoModel(family.Groups);
                recipeModels.Add(new RecipeFamilyUndoRedoModel { RecipeFamilyID = family.ID });
            }

            return recipeModels;
        }

        /// <summary>
        /// Each group becomes a model holding both its FamilyID and its own ID.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IRecipeGroup> recipeGroup)
        {
            var groupModels = new List<RecipeGroupUndoRedoModel>();
            foreach (var group in recipeGroup)
            {
                groupModels.Add(new RecipeGroupUndoRedoModel { RecipeFamilyID = group.FamilyID, RecipeGroupID = group.ID });
            }

            return groupModels;
        }

        /// <summary>
        /// Returns the group model's name, or an empty string for nodes without a group model, so
        /// control and family nodes compare as "" in the next-selection helpers.
        /// </summary>
        private string GetUniverseItemGroupModelName(IUniverseItem universeItem)
        {
            return (universeItem as RecipeUniverseItem)?.GroupModel is object ? ((RecipeUniverseItem)universeItem).GroupModel.Name : string.Empty;
        }

        /// <summary>
        /// Family-model counterpart; the control node and group nodes yield "".
        /// </summary>
        private string GetUniverseItemModelName(IUniverseItem universeItem)
        {
            return (universeItem as RecipeUniverseItem)?.Model is object ? ((RecipeUniverseItem)universeItem).Model.Name : string.Empty;
        }

        /// <summary>
        /// Added for On Demand loading of RecipeFamily
        /// </summary>
        /// <param name="folderName"></param>
        private bool OnDemandPrepareUniverseData(string folderName, string typeName = null)
        {
            // Refreshes a single family node in place. It returns true whenever a name is given
            // and the tree has nodes, even if nothing matched, which stops PrepareUniverseData
            // from rebuilding; only a call on an empty tree leads to a full build.
            if (!string.IsNullOrEmpty(folderName) && moduleData is object && moduleData.Count > 0)
            {
                var folderuniverseItem = moduleData?.FirstOrDefault(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == folderName);
                if (moduleData is object)
                {
                    int index = moduleData.IndexOf(folderuniverseItem);
                    var recipefamily = recipeService.RecipeFamilies.FirstOrDefault(x => x.Name == folderName);
                    // A node whose family the service no longer lists is dropped. It is detached
                    // from its holder, removed from moduleData and published through
                    // SyncRecipeUniverseAndEditorEvent, and only then are its children and the
                    // node itself disposed.
                    if (recipefamily is null && index != InvalidID && folderuniverseItem is object)
                    {
                        if (folderuniverseItem.UniverseParent is object && folderuniverseItem.UniverseParent.Children is object && folderuniverseItem.UniverseParent.Children.Contains(folderuniverseItem))
                        {
                            folderuniverseItem.UniverseParent.Children.Remove(folderuniverseItem);
                        }

                        moduleData.RemoveAt(index);
                        eventAggregator?.GetEvent<SyncRecipeUniverseAndEditorEvent>()?.Publish(folderuniverseItem);
                        foreach (var child in folderuniverseItem.Children)
                        {
                            (child as IDisposable)?.Dispose();
                        }

                        (folderuniverseItem as IDisposable)?.Dispose();
                    }

                    // With the family found, index says where its node goes: -1 appends a new
                    // node, and any other value replaces the old node at that position. After a
                    // removal, recipefamily is null and this call does nothing.
                    PrepareUniverseforFamily(recipefamily, index);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Added for On Demand loading of Recipe Group
        /// </summary>
        private bool OnDemandPrepareUniverseDataGroup(IRecipeFamily recipeFamily, string groupName)
        {
            // Group counterpart: it finds the family node and the group node by stripped labels,
            // removes a node whose group the service no longer has, and otherwise inserts or
            // replaces it. It returns true whenever the family name is non-empty and the tree has
            // nodes, even if the family node was not found.
            if (!string.IsNullOrEmpty(recipeFamily.Name) && moduleData is object && moduleData.Count > 0)
            {
                var parentuniverseItem = moduleData.FirstOrDefault(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == recipeFamily.Name);
                if (parentuniverseItem is object)
                {
                    var groupuniverseItem = parentuniverseItem.Children.FirstOrDefault(x => x.DisplayLabel != null && GetActualGroupName(x.DisplayLabel) == groupName);
                    if (moduleData is object)
                    {
                        int index = parentuniverseItem.Children.IndexOf(groupuniverseItem);
                        var group = recipeService.FindRecipeGroupByName(groupName, recipeFamily.ID);
                        if (group is null && index != InvalidID && groupuniverseItem is object)
                        {
                            parentuniverseItem.Children.RemoveAt(index);
                            eventAggregator?.GetEvent<SyncRecipeUniverseAndEditorEvent>()?.Publish(groupuniverseItem);
                            (groupuniverseItem as IDisposable)?.Dispose();
                        }

                        PrepareUniverseForGroup(parentuniverseItem, group, index);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Process for pasting recipe families
        /// </summary>
        /// <param name="info">information about clip data</param>
        private void PasteFamilies(CopyInformation info)
        {
            // Get the json data stored into the clipboard
            var data = Bellero.Utilities.JsonHelper.Deserialize(info.ClipboardData as string) as List<object>;
            // Deserializes the clipboard JSON, gathers per-group recipe and ingredient counts from
            // each family's "Groups" list, and asks the application limit whether the paste fits.
            // If it does not fit, the limit's info is created and nothing is pasted.
            if (data is object)
            {
                var ingredientsInfo = new List<KeyValuePair<int, int>>();
                var RecipeFamilies = new List<IDictionary<string, object>>();
                foreach (var family in data)
                {
                    if (family is IDictionary<string, object> recipeFamily)
                    {
                        // Group is only for counting ingredients
                        var groupsData = new List<object>();
                        // Groups are read only for the limit check; the whole family dictionary,
                        // groups included, goes to the service.
                        if (recipeFamily.TryGetValue("Groups", ref groupsData))
                        {
                            foreach (var group in groupsData)
                            {
                                updateChildCount(ingredientsInfo, group);
                            }
                        }

                        RecipeFamilies.Add(recipeFamily);
                    }
                }

                // Process clip and paste
                if (!recipeService.RecipeApplicationLimit.CanPast(ingredientsInfo))
                {
                    recipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
                }
                else
                {
                    // A null result from the service ends the paste without an undo entry.
                    // Otherwise all pasted families go into one Add command keyed 0, -1, -2 and so
                    // on, and the description carries a count when more than one family was
                    // pasted.
                    var PastedFamilies = recipeService?.PasteRecipeFamilies(RecipeFamilies, CopyPasteActionType.Copy)?.ToList();
                    if (PastedFamilies is null)
                        return;
                    {
                        var familyIDs = new Dictionary<int, RecipeUndoableCommands.RecipeRemoveIds>();
                        // Adding in reverese order because of the way old removed items are added to bottom of list 
                        int mindex = 0;
                        foreach (var family in PastedFamilies)
                        {
                            var removefamilyIds = new RecipeUndoableCommands.RecipeRemoveIds { FamilyID = family.ID };
                            familyIDs.Add((mindex--), removefamilyIds);
                        }

                        var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add, recipeService, eventAggregator, GetUndoRedoModel(PastedFamilies), RecipeEnums.RecipeObjectTypes.RecipeFamily, familyIDs));
                        if (PastedFamilies.Count == 1)
                        {
                            undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Paste_Label), PastedFamilies.First().Name, false).ToString();
                        }
                        else if (PastedFamilies.Count > 1)
                        {
                            undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Paste_Label), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.RecipeFamilies), true, PastedFamilies.Count).ToString();
                        }

                        UndoRedoStack.Push(undo, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// recipe group to be pasted into selected family
        /// </summary>
        /// <param name="info">information about clip data</param>
        private void PasteGroups(CopyInformation info)
        {
            // Get the json data stored into the clipboard
            var data = Bellero.Utilities.JsonHelper.Deserialize(info.ClipboardData as string) as List<object>;
            // Same flow as PasteFamilies, but each group is counted directly, and the groups are
            // pasted into the family of the first selected node.
            if (data is object)
            {
                var groups = new List<IDictionary<string, object>>();
                IList<KeyValuePair<int, int>> groupIngredients = new List<KeyValuePair<int, int>>();
                foreach (var group in data)
                {
                    if (group is IDictionary<string, object> copygroup)
                    {
                        updateChildCount(groupIngredients, copygroup);
                        groups.Add(copygroup);
                    }
                }

                // Process clip and paste
                if (!recipeService.RecipeApplicationLimit.CanPast(groupIngredients))
                {
                    recipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
                }
                else
                {
                    // GetFamilyID resolves the target from the first selected node. With no family
                    // or group selected, it returns 0 and the paste is skipped without any
                    // message.
                    var familyID = GetFamilyID();
                    if (familyID > 0)
                    {
                        var pastedGroups = recipeService?.PasteRecipeGroups(groups, CopyPasteActionType.Copy, familyID)?.ToList();
                        if (pastedGroups is null)
                            return;
                        {
                            var groupIDs = new Dictionary<int, RecipeRemoveIds>();
                            int mindex = 0;
                            foreach (var pastedgroup in pastedGroups)
                            {
                                var removeGroupIds = new RecipeRemoveIds { FamilyID = pastedgroup.FamilyID, GroupID = pastedgroup.ID };
                                groupIDs.Add(mindex--, removeGroupIds);
                            }

                            var undo = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add, recipeService, eventAggregator, GetUndoRedoModel(pastedGroups), RecipeEnums.RecipeObjectTypes.RecipeGroup, groupIDs));
                            if (pastedGroups.Count == 1)
                            {
                                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Paste_Label), pastedGroups.First().Name, false).ToString();
                            }
                            else if (pastedGroups.Count > 1)
                            {
                                undo.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.Paste_Label), LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + Bellero.Infrastructure.Constants.Localization.RecipeGroups), true, pastedGroups.Count).ToString();
                            }

                            UndoRedoStack.Push(undo, false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for the Removing event. It must run before the Removed handler, because the pick
        /// is derived from nodes and a selection that the removal then discards.
        /// </summary>
        private void PrepareRemovingRecipeFamilies(IEnumerable<int> ids)
        {
            // Get the selected family node before deleting node. Function also sets the family node to be selected after working on the node.
            nextSelectedRecipeFamily = GetNextSelectedRecipeFamily();
        }

        /// <summary>
        /// Group counterpart: Item1 is the family ID and Item2 the group IDs. The chosen name waits
        /// in nextSelectedRecipeGroup until the Removed handler reads it.
        /// </summary>
        private void PrepareRemovingRecipeGroups(Tuple<int, IEnumerable<int>> eventArgs)
        {
            // First tuple item is the family id and second is the ids of the groups to be removed
            int familyid = eventArgs.Item1;
            IEnumerable<int> groupIds = eventArgs.Item2;
            // Get the selected group node before deleting node. Function also sets the family node to be selected after working on the node.
            nextSelectedRecipeGroup = GetNextSelectedRecipeGroup(familyid, groupIds);
        }

        /// <summary>
        /// Added for Update UniverseItem with new recipe families
        /// </summary>
        /// <param name="newrecipefamily"></param>
        /// <param name="index"></param>
        private void PrepareUniverseforFamily(IRecipeFamily newrecipefamily, int index)
        {
            // Creates a node for the family and makes it the sole selection; a null family does
            // nothing.
            if (newrecipefamily is object)
            {
                var newUniverseItem = CreateRecipeFamilyUniverseItem(newrecipefamily);
                if (newUniverseItem is object)
                {
                    newUniverseItem.Model = newrecipefamily;
                    // -1 comes from IndexOf when no node had this name, so the node is appended;
                    // otherwise it takes the old node's slot.
                    if (index == InvalidID)
                    {
                        moduleData.Add(newUniverseItem);
                        ClearAndAddToSelectedItems(newUniverseItem);
                    }
                    else
                    {
                        moduleData[index] = newUniverseItem;
                        ClearAndAddToSelectedItems(newUniverseItem);
                    }
                }
            }
        }

        /// <summary>
        /// Adds or replaces a group node under the given family node and selects it, with the same
        /// -1 append rule as the family case. The family node's label is refreshed in every case,
        /// including after a plain removal.
        /// </summary>
        private void PrepareUniverseForGroup(IUniverseItem familyname, IRecipeGroup group, int index)
        {
            if (group is object)
            {
                var newGroupItem = new RecipeUniverseItem(group.Name, null, RecipeUniverseItems.RECIPEGROUP);
                newGroupItem.GroupModel = group;
                newGroupItem.UniverseParent = familyname;
                if (index == InvalidID)
                {
                    familyname.Children.Add(newGroupItem);
                    ClearAndAddToSelectedItems(newGroupItem);
                }
                else
                {
                    familyname.Children[index] = newGroupItem;
                    ClearAndAddToSelectedItems(newGroupItem);
                }
            }
            (familyname as RecipeUniverseItem)?.UpdateDisplayLabel();
        }

        /// <summary>
        /// Notifies SelectedItems bindings first, then the button listeners.
        /// </summary>
        private void RaiseSelectedItemsChanged()
        {
            OnPropertyChanged(() => SelectedItems);
            UpdateButtonsProperty();
        }

        /// <summary>
        /// Handler for the Removed event: it drops stale nodes, then selects the name chosen by the
        /// Removing handler.
        /// </summary>
        private void RemoveAndSelectNextRecipeFamily(IEnumerable<string> familyNames)
        {
            UpdateRecipeFamily(familyNames);
            UpdateButtonsProperty();
        }

        private void RemoveAndSelectNextRecipeGroup(Tuple<int, IEnumerable<string>> eventArgs)
        {
            UpdateRecipeGroups(eventArgs.Item1, eventArgs.Item2);
            UpdateButtonsProperty();
        }

        /// <summary>
        /// Replaces the selection with the named groups of the given family. A name without a
        /// matching group selects the family node instead, once per such name. The first selected
        /// node then drives the property inspector and the editor.
        /// </summary>
        private void SelectNextGroupUniverseItem(string familyName, IEnumerable<string> groupNames)
        {
            ClearSelectedItems();
            var universeItem = moduleData.FirstOrDefault(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == familyName);
            if (universeItem is object)
            {
                foreach (string nextgroupName in groupNames)
                {
                    var group = universeItem.Children.FirstOrDefault(x => x.DisplayLabel != null && GetActualGroupName(x.DisplayLabel) == nextgroupName);
                    if (group is object)
                    {
                        group.IsSelected = true;
                        selectedItems.Add(group);
                    }
                    else
                    {
                        universeItem.IsSelected = true;
                        selectedItems.Add(universeItem);
                    }
                }
            }

            RaiseSelectedItemsChanged();
            if (selectedItems is object && selectedItems.Count > 0)
            {
                SetSelectedObjectModels(selectedItems.FirstOrDefault());
                // calling function to set the selection
                ShowEditor(SelectedItems.FirstOrDefault() as RecipeUniverseItem);
            }
        }

        /// <summary>
        /// Replaces the selection with the named family nodes; for a name with no match, the first
        /// node is selected instead. Example: after the last family is removed, the control's name
        /// is passed here, and when it differs from the localized control label, moduleData[0] is
        /// used.
        /// </summary>
        private void SelectNextUniverseItem(IEnumerable<string> nextFamilyNames)
        {
            ClearSelectedItems();
            // Find those new names in universe and select
            foreach (string nextFamilyName in nextFamilyNames)
            {
                var universeItem = moduleData.FirstOrDefault(x => x.DisplayLabel != null && GetActualFamilyName(x.DisplayLabel) == nextFamilyName);
                if (universeItem is object)
                {
                    universeItem.IsSelected = true;
                    selectedItems.Add(universeItem);
                }
                else if (moduleData.Count > 0)
                {
                    universeItem = moduleData[0];
                    universeItem.IsSelected = true;
                    selectedItems.Add(universeItem);
                }
            }

            RaiseSelectedItemsChanged();
            if (selectedItems is object && selectedItems.Count > 0)
            {
                SetSelectedObjectModels(selectedItems.FirstOrDefault());
                // calling function to set the selection
                ShowEditor(SelectedItems.FirstOrDefault() as RecipeUniverseItem);
            }
        }

        /// <summary>
        /// add the selected item in tree to event to set focus
        /// </summary>
        /// <param name="item">item from method</param>
        private void SetSelectedObjectModels(IUniverseItem item)
        {
            // Points the property inspector at the node's model, its category metadata and the
            // matching undo callback, so later edits come back through UpdateUndoStackForFamily,
            // UpdateUndoStackForGroup or UpdateUndoStackFromPropertyInspectorForControl. Other
            // node types leave the inspector as it was.
            if (item is null)
                return;
            if (item as RecipeUniverseItem is RecipeUniverseItem universeItem && universeItem.ItemType == RecipeUniverseItems.RECIPEFAMILY)
            {
                selectedObject.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(universeItem.Model, RecipeEnums.RecipeObjectTypes.RecipeFamily, recipeService);
                selectedObject.SelectedObjectModels = new System.Collections.ObjectModel.ObservableCollection<IPropertyObject> { universeItem.Model };
                selectedObject.UpdateUndoStack = new Action<IPropertyObject, string, object, object>(UpdateUndoStackForFamily);
            }

            // The family check above is a separate if; this if/else pair covers groups and the
            // control, and a family node matches neither branch.
            if (item as RecipeUniverseItem is RecipeUniverseItem universeItem1 && universeItem1.ItemType == RecipeUniverseItems.RECIPEGROUP)
            {
                selectedObject.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(universeItem1.GroupModel, RecipeEnums.RecipeObjectTypes.RecipeGroup, recipeService);
                selectedObject.SelectedObjectModels = new System.Collections.ObjectModel.ObservableCollection<IPropertyObject> { universeItem1.GroupModel };
                selectedObject.UpdateUndoStack = new Action<IPropertyObject, string, object, object>(UpdateUndoStackForGroup);
            }
            else if (item as RecipeUniverseItem is RecipeUniverseItem universeItem2 && universeItem2.ItemType == RecipeUniverseItems.RECIPECONTROL)
            {
                selectedObject.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(recipeService.RecipeControl, RecipeEnums.RecipeObjectTypes.RecipeControl, recipeService);
                selectedObject.SelectedObjectModels = new System.Collections.ObjectModel.ObservableCollection<IPropertyObject> { recipeService.RecipeControl };
                selectedObject.UpdateUndoStack = new Action<IPropertyObject, string, object, object>(UpdateUndoStackFromPropertyInspectorForControl);
            }
        }

        /// <summary>
        /// Event is fired to notify UI for loading recipe in editor.
        /// </summary>
        /// <param name="item">recipe control tree that was selected.</param>
        private void ShowEditor(RecipeUniverseItem item)
        {
            // A null item, such as a node that is not a RecipeUniverseItem passed in by a click
            // handler, publishes nothing.
            if (item is object)
            {
                eventAggregator.GetEvent<RecipeChangedEvent>().Publish(item);
            }
        }

        /// <summary>
        /// Refreshes the display labels and the header when the UI culture changes
        /// </summary>
        /// <param name="sender">The source of this property change</param>
        /// <param name="e">The Culture property change event args that have occured</param>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Calls UpdateDisplayLabel on top-level nodes only, then re-raises Header, which is
            // read again from resources.
            foreach (var universeItem in moduleData)
            {
                universeItem.UpdateDisplayLabel();
            }

            OnPropertyChanged("Header");
        }

        /// <summary>
        /// Raises UpdateButtonsEvent with this instance as sender, but only when a handler is
        /// attached.
        /// </summary>
        private void UpdateButtonsProperty()
        {
            if (UpdateButtonsEvent is object)
                UpdateButtonsEvent(this, new EventArgs());
        }

        /// <summary>
        /// Finds the group node by family ID and group ID and refreshes its label. Nodes in other
        /// families are skipped by comparing the family node's Model ID first.
        /// </summary>
        private void UpdateIngredientsCount(IRecipeGroup eventArgs)
        {
            if (moduleData is object)
            {
                foreach (var family in moduleData)
                {
                    var recipeItem = family as RecipeUniverseItem;
                    if (recipeItem is object && recipeItem.Model is object && recipeItem.Model.ID == eventArgs.FamilyID)
                    {
                        foreach (var group in family.Children)
                        {
                            var item = group as RecipeUniverseItem;
                            if (item is object && item.ItemType == RecipeUniverseItems.RECIPEGROUP && item.GroupModel.ID == eventArgs.ID)
                            {
                                item.UpdateDisplayLabel();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes each removed family by name, which removes its node because the service no
        /// longer lists it. It then selects the pick from the Removing handler and clears it for
        /// the next removal.
        /// </summary>
        private void UpdateRecipeFamily(IEnumerable<string> recipeFamilies)
        {
            if (recipeService is object)
            {
                foreach (string family in recipeFamilies)
                {
                    PrepareUniverseData(family);
                }

                if (moduleData is object)
                {
                    // Find those new names in universe and select
                    SelectNextUniverseItem(new List<string>() { nextSelectedRecipeFamily });
                }

                nextSelectedRecipeFamily = string.Empty;
            }
        }

        /// <summary>
        /// Group counterpart: it refreshes each named group under the family fetched by ID, then
        /// selects the stored pick within that family. The family must still exist in the service,
        /// because its Name is read.
        /// </summary>
        private void UpdateRecipeGroups(int familyId, IEnumerable<string> recipeGroups)
        {
            if (recipeService is object)
            {
                var family = recipeService.FindRecipeFamilyByID(familyId);
                foreach (string group in recipeGroups)
                {
                    OnDemandPrepareUniverseDataGroup(family, group);
                }

                if (moduleData is object)
                {
                    // Find those new names in universe and select
                    SelectNextGroupUniverseItem(family.Name, new List<string>() { nextSelectedRecipeGroup });
                }

                nextSelectedRecipeGroup = string.Empty;
            }
        }

        /// <summary>
        /// Pushes an undo command for a property of the recipe control changed in the property inspector.
        /// </summary>
        private void UpdateUndoStackFromPropertyInspectorForControl(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            // Property inspector callback for the control node, where the ID map is passed as
            // null. A target that is not an IRecipeControl still yields a command, with
            // "RecipeControl" as the name in the description.
            var recipeControl = target as IRecipeControl;
            var args = new RecipeUndoableCommandArgs(UndoableAction.Set, recipeService, eventAggregator, recipeControl, RecipeEnums.RecipeObjectTypes.RecipeControl, null);
            args.PropertyName = propertyName;
            object priorValue = UndoRedoHelper.GetValueData(oldValue);
            object updatedValue = UndoRedoHelper.GetValueData(newValue);
            args.oldValue = priorValue;
            args.newValue = updatedValue;
            var undo = new RecipeUndoableCommand(args);
            string updatedObjectName = "RecipeControl";
            if (recipeControl is object)
                updatedObjectName = recipeControl.Name;
            undo.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", updatedObjectName, propertyName);
            UndoRedoStack.Push(undo, false, false);
        }
        #endregion
    }
}
