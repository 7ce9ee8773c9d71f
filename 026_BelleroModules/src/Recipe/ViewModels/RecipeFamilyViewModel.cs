/*
 * Backs the recipe family tab: it lists the groups of the selected recipe family, filtered by
 * name, and shows either the family or the first selected group in the property inspector. Setting
 * SelectedUniverseItem picks the family, Filter and ReloadGrid rebuild RecipeGroups through
 * SetGroups, and grid selection flows through SelectionChangedCommand into
 * SetSelectedObjectModels. Inspector edits to a group return through UpdateUndoStackForFamilyItem
 * as commands on the Recipe editor undo stack, and removal events from the recipe service strip
 * matching commands from both its undo and redo sides. Export and the two imports run modal
 * dialogs and then call the recipe service, with imports showing a progress bar driven by service
 * progress events. Dispose drops the service subscriptions and disposes the item view models.
 */
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Modules.Recipe.ExportImportDialog;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Bellero.Modules.Recipes.ViewModels;
using Bellero.SharedInterfaces.Defines;
using Bellero.Shared.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Modules.Recipe.Dialog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ViewModels
{
    public sealed class RecipeFamilyViewModel : FocusableBindableBase, IRecipeTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
    {
        private readonly IEventAggregator mEventAggregator;
        private readonly IRecipeService mRecipeService;
        private readonly ISelectedObjectViewModel mSelectedObjectViewModel;
        private readonly RecipePropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private readonly IDialogService dialogService;
        private readonly IUndoRedoFactory mUndoRedoFactory;
        /// <summary>
        /// Container taken from application resources in the constructor; the import paths use it
        /// later to resolve the undo/redo group.
        /// </summary>
        private readonly IUnityContainer ioc;
        /// <summary>
        /// Tokens for the three recipe service subscriptions made in the constructor, kept so
        /// Dispose can unsubscribe each one.
        /// </summary>
        private readonly List<IEventSubscriptionToken> subscriptionTokens;
        private string _filter;
        /// <summary>
        /// Name of the field last reported changed for the highlighted group; set by
        /// OnRecipeItemUpdated.
        /// </summary>
        private string modifiedColumn;
        private RecipeUniverseItems mItemType;
        /// <summary>
        /// Group rows currently selected in the grid; when non-empty, the first entry decides what
        /// the property inspector shows instead of the family.
        /// </summary>
        private List<RecipeFamilyItemViewModel> selectedRecipeGroups;
        /// <summary>
        /// Held after ShowProgressBar so progress events and CloseProgressBar can reach the same
        /// bar; stays null until the first import starts.
        /// </summary>
        private ProgressBarViewModel progressBarViewModel;
        private IRecipeUniverseItem selectedUniverseItem;
        private ObservableCollection<RecipeFamilyItemViewModel> mRecipeGroups;
        private RecipeFamilyItemViewModel selectedItemViewModel;
        /// <summary>
        /// Notified whenever the highlighted row changes so copy/paste commands re-query their
        /// state; null when the container is unavailable.
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        #region public properties

        public string ModifiedColumn
        {
            get
            {
                return modifiedColumn;
            }
            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        public List<RecipeFamilyItemViewModel> SelectedItems { get; set; }

        public bool IsSelected { get; set; }

        public string Name { get; set; }

        public RecipeUniverseItems ItemType
        {
            get { return mItemType; }
            set { mItemType = value; }
        }

        public RecipeTypes CurrentRecipeType { get; set; }

        public IRecipeTabViewModel CurrentViewModel { get; set; }

        /// <summary>
        /// Also derives SelectedRecipeFamily: only a RecipeUniverseItem carries a family Model, so
        /// any other item type, or null, leaves no family selected.
        /// </summary>
        public IRecipeUniverseItem SelectedUniverseItem
        {
            get { return selectedUniverseItem; }
            set
            {
                selectedUniverseItem = value;
                var universeItem = value as RecipeUniverseItem;
                SelectedRecipeFamily = universeItem?.Model;
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }

        public ObservableCollection<RecipeFamilyItemViewModel> RecipeGroups
        {
            get
            {
                return mRecipeGroups;
            }
            set
            {
                mRecipeGroups = value;
                OnPropertyChanged("RecipeGroups");
            }
        }

        /// <summary>
        /// Notifies only on a real change, and then also asks the copy/paste group to re-evaluate
        /// its commands.
        /// </summary>
        public RecipeFamilyItemViewModel SelectedItemViewModel
        {
            get
            {
                return selectedItemViewModel;
            }
            set
            {
                if (selectedItemViewModel != value)
                {
                    selectedItemViewModel = value;
                    OnPropertyChanged(() => SelectedItemViewModel);

                    copyPasteGroup?.CanExecuteChanged();
                }
            }
        }

        public List<RecipeFamilyItemViewModel> SelectedRecipeGroups
        {
            get
            {
                return selectedRecipeGroups;
            }
            set
            {
                selectedRecipeGroups = value;
                OnPropertyChanged(() => SelectedRecipeGroups);
            }
        }

        public IRecipeFamily SelectedRecipeFamily { get; set; }

        /// <summary>
        /// Fetched from the factory on every access rather than cached, so every caller here uses
        /// the Recipe module's Editor stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return mUndoRedoFactory.GetUndoRedoStack(UndoableModule.Recipe,
                    UndoRedoStackType.Editor);
            }
        }

        public DelegateCommand<object> ImportCommand { get; private set; }

        public DelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// Setting the filter disposes and clears the current rows, then rebuilds them from the
        /// service with the new filter. The value must not be null, because SetGroups calls
        /// ToUpperInvariant on it.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                CleanUp();
                SetGroups(this);
            }
        }

        /// <summary>
        /// This view does not delete, copy, cut or paste; all four flags stay false and the
        /// matching methods below do nothing.
        /// </summary>
        public bool CanDelete
        {
            get { return false; }
        }

        public bool CanCopy
        {
            get { return false; }
        }

        public bool CanPaste
        {
            get { return false; }
        }

        public bool CanCut
        {
            get { return false; }
        }

        #endregion public properties

        #region ctor

        public RecipeFamilyViewModel(IEventAggregator eventAggregator, IRecipeService targetService, ISelectedObjectViewModel selectedObjectViewModel, IUndoRedoFactory undoRedoFactory, IDialogService dialogService)
        {
            mRecipeService = targetService;
            mEventAggregator = eventAggregator;
            mSelectedObjectViewModel = selectedObjectViewModel;
            ItemType = RecipeUniverseItems.Family;
            // At this point SelectedRecipeFamily and all the row collections are still null, so
            // the setter's CleanUp and SetGroups only store the value; the collections are created
            // further down.
            Filter = "";
            mUndoRedoFactory = undoRedoFactory;

            ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            copyPasteGroup = ioc?.Resolve<ICopyPasteGroup>();
            // The as cast yields null if the registered factory is of another type;
            // SetSelectedObjectModels guards its use with a null check.
            propertyInspectorMetadataFactory =
            ioc.Resolve<IPropertyInspectorMetadataFactory>("RecipePropertyInspectorMetadataFactory")
                   as RecipePropertyInspectorMetadataFactory;

            subscriptionTokens = new List<IEventSubscriptionToken>();
            // Removal events from the recipe service prune undo/redo entries that refer to the
            // removed families or groups.
            subscriptionTokens.Add(mRecipeService.EventHandler.Subscribe<RecipeFamiliesRemovingEvent>((e) =>
            {
                OnRecipeFamilyRemoved(e.EventArgs);
            }));

            subscriptionTokens.Add(mRecipeService.EventHandler.Subscribe<RecipeGroupsRemovingEvent>((e) =>
            {
                OnRecipeGroupRemoved(e.EventArgs);
            }));

            // Import progress percentages from the service drive the progress bar shown during an
            // import.
            subscriptionTokens.Add(this.mRecipeService.EventHandler.Subscribe<ImportRecipeProgressValueEvent>(e =>
            {
                OnPercentageUpdated(e.EventArgs);
            }));

            // Selection changes are always accepted; the handler receives the grid's raw selected
            // items.
            SelectionChangedCommand = new DelegateCommand<IList>(OnSelectionChanged, _ => true);
            mRecipeGroups = new ObservableCollection<RecipeFamilyItemViewModel>();
            selectedRecipeGroups = new List<RecipeFamilyItemViewModel>();

            ExportCommand = new DelegateCommand(ExportFamily);
            ImportCommand = new DelegateCommand<object>(Import, ImportCommandCanExecute);
            this.dialogService = dialogService;
            InitializeEvents();
        }

        #endregion ctor

        #region public methods

        [CoverageExclude("ExportRecipeFamilyFileDialog needs Dialogresult, which can not be achieved in UT")]
        public void ExportFamily()
        {
            var exportRecipeFamilyFileDialog = new ExportRecipeFamilyFileDialog();

            var exportRecipeFamily = new ExportRecipeFamily(this.dialogService);
            exportRecipeFamilyFileDialog.DataContext = exportRecipeFamily;

            var preExportDialogResult = this.dialogService.ShowDialogWindow(exportRecipeFamilyFileDialog, exportRecipeFamily);

            if (!preExportDialogResult)
            {
                return;
            }

            this.mRecipeService.ExportRecipeFamily(this.SelectedRecipeFamily, exportRecipeFamily.RecipeFamilyExportFolder, exportRecipeFamily.SelectedSaveAsType, exportRecipeFamily.SelectedFieldDelimiterType);
        }

        /// <summary>
        /// Publishes a blocking event first, so subscribers can clear CanSearchCancel to veto the
        /// import, for example while another operation is running. The command parameter then
        /// chooses the mode: "AllGroups" imports a whole folder and "Group" imports a single file.
        /// Any other value, including null, does nothing.
        /// </summary>
        public void Import(object commandParameter)
        {
            var isCancel = new IsSearchCancelEventArgs() { CanSearchCancel = true };
            mEventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(isCancel);
            if (!isCancel.CanSearchCancel)
            {
                return;
            }

            switch (commandParameter?.ToString())
            {
                case "AllGroups":
                    this.ImportAllGroups();
                    break;

                case "Group":
                    this.ImportGroup();
                    break;
            }
        }

        [CoverageExclude("RecipeFamilyAllGroupsImportDialog needs Dialogresult, which can not be achieved in UT")]
        private async void ImportAllGroups()
        {
            RecipeFamilyAllGroupsImportDialog dlg = new RecipeFamilyAllGroupsImportDialog();
            var viewmodel = new RecipeFamilyAllGroupsImportDialogViewModel(dialogService);
            dlg.DataContext = viewmodel;

            var result = this.dialogService.ShowDialogWindow(dlg, dlg);

            if (result)
            {
                string title = LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_TITLE");
                string message = LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE");
                ShowProgressBar(title, message, false, false);
                await Application.Current.Dispatcher.InvokeAsync(
                    () =>
                    {
                        // The dialog flags are checked in order: create-new takes precedence over
                        // add, and when neither is set the existing groups are replaced.
                        if (viewmodel.IsCreateNew)
                        {
                            mRecipeService.ImportRecipeFamily(viewmodel.SourceFolder, SelectedRecipeFamily, RecipeEnums.ImportGroupChoice.CreateNewGroups);
                        }
                        else if (viewmodel.IsAdd)
                        {
                            mRecipeService.ImportRecipeFamily(viewmodel.SourceFolder, SelectedRecipeFamily, RecipeEnums.ImportGroupChoice.AddToExisting);
                        }
                        else
                        {
                            mRecipeService.ImportRecipeFamily(viewmodel.SourceFolder, SelectedRecipeFamily, RecipeEnums.ImportGroupChoice.ReplaceExisting);
                        }

                        // After an import, undo history for the recipe universe is cleared, and
                        // this tab's editor stack is made the active one.
                        mUndoRedoFactory.ClearUndoRedoStack(UndoableModule.Recipe, UndoRedoStackType.Universe);
                        ioc.Resolve<IUndoRedoGroup>()?.SetActive(UndoRedoStack);

                        // The bar may already have closed when a 100 percent progress event
                        // arrived; CloseProgressBar copes with that through its null-conditional
                        // call.
                        CloseProgressBar();
                    }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Always enabled; the real veto happens inside Import through the blocking event.
        /// </summary>
        private bool ImportCommandCanExecute(object commandParameter)
        {
            return true;
        }

        [CoverageExclude("RecipeFamilyGroupImportDialog needs Dialogresult, which can not be achieved in UT")]
        private async void ImportGroup()
        {
            RecipeFamilyGroupImportDialog dlg = new RecipeFamilyGroupImportDialog();
            var viewmodel = new RecipeFamilyGroupImportDialogViewModel();
            dlg.DataContext = viewmodel;

            var result = this.dialogService.ShowDialogWindow(dlg, dlg);

            if (result)
            {
                string title = LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_TITLE");
                string message = LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE");
                ShowProgressBar(title, message, false, false);
                await Application.Current.Dispatcher.InvokeAsync(
                    () =>
                    {
                        mRecipeService.ImportRecipeGroup(viewmodel.FileToImport, SelectedRecipeFamily, RecipeEnums.ImportGroupChoice.CreateNewGroup);
                        mUndoRedoFactory.ClearUndoRedoStack(UndoableModule.Recipe, UndoRedoStackType.Universe);
                        ioc.Resolve<IUndoRedoGroup>()?.SetActive(UndoRedoStack);

                        CloseProgressBar();
                    }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        public void Paste()
        {
        }

        public void Copy()
        {
        }

        public void Cut()
        {
        }

        public void UpdateVariableNameInEditor()
        {
        }

        public void Focus()
        {
            SetSelectedObjectModels();
        }

        /// <summary>
        /// Unlike CleanUp, this clears the lists without disposing the rows. Passing
        /// isFamilyClicked as true keeps the current highlighted row instead of jumping to the
        /// first group.
        /// </summary>
        public void ReloadGrid(bool fromEditor = false)
        {
            selectedRecipeGroups.Clear();
            RecipeGroups.Clear();
            SetGroups(this, true);
        }

        public void SelectObject()
        {
            SetSelectedObjectModels();
        }

        /// <summary>
        /// Disposes and clears SelectedItems, the selected groups and all rows. Only a close
        /// (isClose true) also drops the selected family, so a later reload or filter change finds
        /// nothing to list.
        /// </summary>
        public void CleanUp(bool isClose = false)
        {
            if (isClose)
            {
                SelectedRecipeFamily = null;
            }

            if (SelectedItems != null)
            {
                foreach (var x in SelectedItems)
                {
                    x?.Dispose();
                }

                SelectedItems.Clear();
            }

            if (selectedRecipeGroups != null)
            {
                foreach (var x in selectedRecipeGroups)
                {
                    x?.Dispose();
                }

                selectedRecipeGroups.Clear();
            }

            if (mRecipeGroups != null && mRecipeGroups.Count > 0)
            {
                foreach (var x in mRecipeGroups)
                {
                    x?.Dispose();
                }

                mRecipeGroups.Clear();
            }
        }

        public void Delete()
        {
        }
        #endregion public methods

        #region privatemethods

        private void InitializeEvents()
        {
            mEventAggregator.GetEvent<RecipeFamilyPropertyChanged>()?.Subscribe(x => OnRecipeItemUpdated(x.Item1, x.Item2, x.Item3));
        }

        /// <summary>
        /// Handles RecipeFamilyPropertyChanged tuples of group ID, family ID and field name.
        /// ModifiedColumn is cleared first and is set again only if a loaded row matches both IDs.
        /// That row is selected if it is not already, so the view can point at the changed cell.
        /// </summary>
        private void OnRecipeItemUpdated(int groupID, int familyID, string modifiedField)
        {
            if (mRecipeGroups != null && mRecipeGroups.Count > 0)
            {
                ModifiedColumn = "";

                var RecipeGroup = mRecipeGroups?.Where(x => x.ID == groupID && x.Model.FamilyID == familyID).FirstOrDefault();

                if (RecipeGroup != null)
                {
                    if (!RecipeGroup.Equals(SelectedItemViewModel))
                    {
                        SelectedItemViewModel = RecipeGroup;
                    }

                    ModifiedColumn = modifiedField;
                }
            }
        }

        /// <summary>
        /// A removed family invalidates every command whose ids carry that family ID, in both the
        /// undo and redo stacks.
        /// </summary>
        private void OnRecipeFamilyRemoved(IEnumerable<int> familyIDs)
        {
            RemoveUndoableCommandsFromEditorStack(familyIDs.ToList());
        }

        /// <summary>
        /// Item1 is the owning family ID and Item2 the removed group IDs; group mode matches on
        /// both, so same-numbered groups in other families are kept.
        /// </summary>
        private void OnRecipeGroupRemoved(Tuple<int, IEnumerable<int>> eventArgs)
        {
            RemoveUndoableCommandsFromEditorStack(eventArgs.Item2.ToList(), eventArgs.Item1, true);
        }

        /// <summary>
        /// A null selection only resets the selected groups and leaves SelectedItems and the
        /// inspector unchanged. Otherwise both lists get the same RecipeFamilyItemViewModel
        /// instances, with other item types dropped. The view takes focus when at least one group
        /// is selected, and the inspector is updated either way.
        /// </summary>
        private void OnSelectionChanged(IList selectedItems)
        {
            if (selectedItems == null)
            {
                selectedRecipeGroups = new List<RecipeFamilyItemViewModel>();
                return;
            }

            List<RecipeFamilyItemViewModel> tempList = new List<RecipeFamilyItemViewModel>(selectedItems.Count);
            tempList.AddRange(selectedItems.OfType<RecipeFamilyItemViewModel>());

            SelectedItems = tempList;

            selectedRecipeGroups = selectedItems.OfType<RecipeFamilyItemViewModel>().ToList();
            if (selectedRecipeGroups != null && selectedRecipeGroups.Any())
            {
                TryFocusMe();
            }

            SetSelectedObjectModels();
        }

        /// <summary>
        /// Walks the stack from the top index down, so removing the command at index i does not
        /// shift the entries still to be visited. Each command is checked against every ID, and the
        /// handler is chosen by the command's type; other command types are left alone. In group
        /// mode each ID is a group ID and groupFamilyID is its family.
        /// </summary>
        private void RemoveUndoableCommands(List<int> familyIDs, IObservableStack observableStack, int groupFamilyID = 0, bool isGroup = false)
        {
            for (int i = observableStack.Count - 1; i >= 0; --i)
            {
                var command = observableStack[i];
                foreach (var id in familyIDs)
                {
                    if (command is RecipeUndoableCommand)
                    {
                        RemoveRecipeUndoableCommand(command, observableStack, id, groupFamilyID, isGroup);
                    }
                    else if (command is RecipeValueUndoableCommand)
                    {
                        RemoveRecipeValueUndoableCommand(command, observableStack, id, groupFamilyID, isGroup);
                    }
                    else if (command is ReorderUndoableCommand)
                    {
                        RemoveReorderUndoableCommand(command, observableStack, id, groupFamilyID, isGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Matches on the Ids values of the command's args. In family mode any entry with FamilyID
        /// equal to id matches. In group mode both must match: with groupFamilyID 3 and id 7, only
        /// an entry with FamilyID 3 and GroupID 7 removes the command. Commands without an ids map
        /// are kept.
        /// </summary>
        private void RemoveRecipeUndoableCommand(object command, IObservableStack observableStack, int id, int groupFamilyID = 0, bool isGroup = false)
        {
            IList<RecipeUndoableCommand> recipeCommandsToRemove = new List<RecipeUndoableCommand>();
            var recipeUndoableCommand = command as RecipeUndoableCommand;

            ICollection<RecipeRemoveIds> ids = recipeUndoableCommand.RecipeUndoableCommandArgs.Ids?.Values;
            if (ids != null)
            {
                if (!isGroup)
                {
                    if (ids.Any(x => x.FamilyID == id))
                    {
                        recipeCommandsToRemove.Add(recipeUndoableCommand);
                    }
                }
                else if (ids.Any(x => x.FamilyID == groupFamilyID && x.GroupID == id))
                {
                    recipeCommandsToRemove.Add(recipeUndoableCommand);
                }

                foreach (var commandToRemove in recipeCommandsToRemove)
                {
                    if (observableStack.Count > 0)
                    {
                        observableStack.Remove(commandToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as for RecipeUndoableCommand, but read from the command's own Ids. The
        /// command is listed once per matching entry, so it may appear more than once in the
        /// removal list.
        /// </summary>
        private void RemoveRecipeValueUndoableCommand(object command, IObservableStack observableStack, int id, int groupFamilyID = 0, bool isGroup = false)
        {
            IList<RecipeValueUndoableCommand> recipeCommandsToRemove = new List<RecipeValueUndoableCommand>();
            var recipeValueUndoableCommand = command as RecipeValueUndoableCommand;

            var ids = recipeValueUndoableCommand.Ids?.Values;

            if (ids != null)
            {
                foreach (var x in ids)
                {
                    if (!isGroup)
                    {
                        if (x.FamilyID == id)
                        {
                            recipeCommandsToRemove.Add(recipeValueUndoableCommand);
                        }
                    }
                    else if (x.FamilyID == groupFamilyID && x.GroupID == id)
                    {
                        recipeCommandsToRemove.Add(recipeValueUndoableCommand);
                    }
                }

                foreach (var commandToRemove in recipeCommandsToRemove)
                {
                    if (observableStack.Count > 0)
                    {
                        observableStack.Remove(commandToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Reorder commands use the same family or family-plus-group matching on their own Ids map.
        /// </summary>
        private void RemoveReorderUndoableCommand(object command, IObservableStack observableStack, int id, int groupFamilyID = 0, bool isGroup = false)
        {
            IList<ReorderUndoableCommand> recipeCommandsToRemove = new List<ReorderUndoableCommand>();
            var reorderUndoableCommand = command as ReorderUndoableCommand;

            var ids = reorderUndoableCommand.Ids?.Values;

            if (ids != null)
            {
                foreach (var x in ids)
                {
                    if (!isGroup)
                    {
                        if (x.FamilyID == id)
                        {
                            recipeCommandsToRemove.Add(reorderUndoableCommand);
                        }
                    }
                    else if (x.FamilyID == groupFamilyID && x.GroupID == id)
                    {
                        recipeCommandsToRemove.Add(reorderUndoableCommand);
                    }
                }

                foreach (var commandToRemove in recipeCommandsToRemove)
                {
                    if (observableStack.Count > 0)
                    {
                        observableStack.Remove(commandToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Both halves of the editor stack are pruned, so neither undo nor redo can replay an
        /// action on a removed family or group.
        /// </summary>
        private void RemoveUndoableCommandsFromEditorStack(List<int> familyIDs, int groupFamilyID = 0, bool isGroup = false)
        {
            RemoveUndoableCommands(familyIDs, UndoRedoStack.UndoStack, groupFamilyID, isGroup);
            RemoveUndoableCommands(familyIDs, UndoRedoStack.RedoStack, groupFamilyID, isGroup);
        }

        /// <summary>
        /// Appends rather than replaces, so callers clear RecipeGroups first. Groups come fresh
        /// from the service, looked up by the selected family's name, and are kept when their
        /// upper-cased name contains the upper-cased filter: filter "mix" keeps "Mixer A". Each row
        /// shares the event aggregator, the editor undo stack and the service. Without
        /// isFamilyClicked, the first row, or null when none match, is written to the backing
        /// field, which skips the copy/paste refresh done by the property setter.
        /// </summary>
        private void SetGroups(RecipeFamilyViewModel vm, bool isFamilyClicked = false)
        {
            if (SelectedRecipeFamily != null)
            {
                vm.RecipeGroups.AddRange(vm.mRecipeService.FindRecipeFamilyByName(SelectedRecipeFamily.Name).Groups
                    .Where(x => x.Name.ToUpperInvariant().Contains(vm.Filter.ToUpperInvariant()))
                    .Select(y => new RecipeFamilyItemViewModel(y, vm.mEventAggregator, vm.UndoRedoStack, this.mRecipeService)).ToObservableCollection());
                vm.OnPropertyChanged(() => vm.RecipeGroups);
                if (!isFamilyClicked)
                {
                    selectedItemViewModel = RecipeGroups?.FirstOrDefault();
                    vm.OnPropertyChanged(() => vm.SelectedItemViewModel);
                }
            }
        }

        /// <summary>
        /// With no group selected, the inspector shows the family itself, or is left unchanged when
        /// there is none. Otherwise the first selected row's ID is looked up in a fresh copy of the
        /// family, so the inspector edits the service's group object. The undo callback is attached
        /// only in that case, so group edits become undo commands.
        /// </summary>
        private void SetSelectedObjectModels()
        {
            if (selectedRecipeGroups == null || selectedRecipeGroups.Count < 1)
            {
                if (SelectedRecipeFamily != null)
                {
                    mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(SelectedRecipeFamily, RecipeEnums.RecipeObjectTypes.RecipeFamily, this.mRecipeService);
                    mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>() { SelectedRecipeFamily };
                }
            }
            else
            {
                var source = mRecipeService.FindRecipeFamilyByName(SelectedRecipeFamily.Name);
                var selected = source?.Groups.FirstOrDefault(x => x.ID == selectedRecipeGroups.First().ID);

                if (selected != null)
                {
                    mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(selected, RecipeEnums.RecipeObjectTypes.RecipeGroup, this.mRecipeService);
                    mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>() { selected };
                    mSelectedObjectViewModel.UpdateUndoStack = UpdateUndoStackForFamilyItem;
                }
            }
        }

        /// <summary>
        /// Builds one Set command for a single group edit. Its ids map is keyed by group ID
        /// and carries the family ID, so the removal handlers can later match it by family or by
        /// group.
        /// </summary>
        private void UpdateUndoStackForFamilyItem(IPropertyObject propertyObject, string propertyName,
            object oldValue, object newValue)
        {
            // Edits to any object that is not a recipe group are ignored and leave the stack
            // unchanged.
            if (propertyObject is IRecipeGroup recipeGroup)
            {
                Dictionary<int, RecipeRemoveIds> ids = new Dictionary<int, RecipeRemoveIds>();
                RecipeRemoveIds recipeRemoveId = new RecipeRemoveIds() { FamilyID = recipeGroup.FamilyID, GroupID = recipeGroup.ID };
                ids.Add(recipeGroup.ID, recipeRemoveId);

                RecipeUndoableCommandArgs recipeUndoableCommandArgs = new RecipeUndoableCommandArgs(UndoableAction.Set, mRecipeService, mEventAggregator, GetUndoRedoModel(new List<IRecipeGroup>() { recipeGroup }), RecipeEnums.RecipeObjectTypes.RecipeGroup, ids);

                // Old and new values are converted through UndoRedoHelper before storing, and the
                // command keeps the group itself for later replay.
                recipeUndoableCommandArgs.PropertyName = propertyName;
                var undoValue = UndoRedoHelper.GetValueData(oldValue);
                var newVal = UndoRedoHelper.GetValueData(newValue);
                recipeUndoableCommandArgs.oldValue = undoValue;
                recipeUndoableCommandArgs.newValue = newVal;
                recipeUndoableCommandArgs.RecipeGroup = recipeGroup;

                RecipeUndoableCommand recipeUndoableCommand = new RecipeUndoableCommand(recipeUndoableCommandArgs);

                var name = recipeGroup.Name;

                // For a Name edit, the description uses the old name taken from the edit rather
                // than the group's current Name.
                if (propertyName == "Name")
                {
                    name = undoValue.ToString();
                }

                // With the fallback format, a Speed change on group G1 reads "Change Value G1
                // [Speed]".
                recipeUndoableCommand.Description = String.Format(CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]",
                    name,
                    propertyName);
                UndoRedoStack.Push(recipeUndoableCommand, false, false);
            }
        }

        /// <summary>
        /// Wraps each group's family and group ID pair in a RecipeGroupUndoRedoModel and returns
        /// the list as object for the command args.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IRecipeGroup> recipeGroup)
        {
            List<Modules.Recipe.RecipeUndoableCommands.UndoRedoModels.RecipeGroupUndoRedoModel> recipeGroupUndoRedoModelList = new List<Modules.Recipe.RecipeUndoableCommands.UndoRedoModels.RecipeGroupUndoRedoModel>();
            foreach (var group in recipeGroup)
            {
                recipeGroupUndoRedoModelList.Add(new Modules.Recipe.RecipeUndoableCommands.UndoRedoModels.RecipeGroupUndoRedoModel() { RecipeFamilyID = group.FamilyID, RecipeGroupID = group.ID });
            }

            return recipeGroupUndoRedoModelList;
        }

        #endregion privatemethods

        #region Progressbar

        [CoverageExclude]
        private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
        {
            var progressBarParameter = CreateProgressBarParameter(title, message, isIndeterminate);
            this.progressBarViewModel = ProgressBarViewModel.GetInstance(this.dialogService, this.mEventAggregator);
            this.progressBarViewModel.ProgressBarParameter = progressBarParameter;
            this.progressBarViewModel.ShowProgressBar(showInstantly);
        }

        [CoverageExclude]
        private void CloseProgressBar()
        {
            this.progressBarViewModel?.HideProgressBar();
        }

        /// <summary>
        /// Starts closed at zero, with the percentage text visible; showing the bar is left to the
        /// progress bar view model.
        /// </summary>
        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            var progressBarParameter = new ProgressBarParameter
            {
                IsIndeterminate = isIndeterminate,
                IsOpen = false,
                Title = title,
                Value = 0,
                IsValueTextVisible = true,
                Message = message
            };

            return progressBarParameter;
        }

        #endregion Progressbar

        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs)
        {
            if (this.progressBarViewModel != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var param = new ProgressBarParameter
                    {
                        Value = eventArgs
                    };

                    this.progressBarViewModel.UpdateProgress(param);

                    if (eventArgs >= 100)
                    {
                        this.CloseProgressBar();
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Unsubscribes every stored token from the service's event handler and clears the list,
        /// then disposes the rows through CleanUp without dropping the selected family.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var subscriptionToken in this.subscriptionTokens)
                {
                    this.mRecipeService?.EventHandler?.Unsubscribe(subscriptionToken);
                }
                this.subscriptionTokens.Clear();

                CleanUp();
            }
        }

        #endregion IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
