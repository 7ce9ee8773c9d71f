/*
 * Runs a recipe-group tab that hosts one child tab view model, either an ingredient list or a
 * recipe list, chosen by CurrentRecipeType. Copy, cut, paste, delete, selection, reload and undo
 * members forward to that child, while move and insert actions apply only in ingredient mode.
 * Changing the type rebuilds the child through SetViewModel, which resolves it from the Unity
 * container, and then refreshes command states. Group export and import go through file dialogs
 * and the recipe service. Import shows a progress bar that is fed by the service's progress events
 * and afterwards clears the recipe editor's undo history.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Modules.Recipe.ExportImportDialog;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.Modules.Recipes.ExportImportDialog;
using Bellero.SharedInterfaces.Defines;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using FormsDialogResult = System.Windows.Forms.DialogResult;
using System.IO;
using Bellero.Logging.Services;

namespace Bellero.Modules.Recipe.ViewModels
{
    /// <summary>
    /// Acts as a container tab: it holds no grid of its own and delegates nearly every operation to
    /// CurrentViewModel.
    /// </summary>
    public sealed class RecipeGroupViewModel : BindableBase, IRecipeTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
    {
        #region Fields

        private readonly ISelectedObjectViewModel _selectedObjectViewModel;
        /// <summary>
        /// Backing field for CurrentViewModel. SetViewModel clears it directly, without raising
        /// notifications, before it assigns the new child through the property setter.
        /// </summary>
        private IRecipeTabViewModel _mCurrentViewModel;
        /// <summary>
        /// Resolved once in the constructor and told to re-query its commands each time
        /// UpdateButtonsProperty runs.
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;
        /// <summary>
        /// Starts as Ingredient and is assigned directly in the constructor, bypassing the property
        /// setter, so the first child built by SetViewModel is an ingredient view model.
        /// </summary>
        private RecipeTypes currentRecipeType;
        private IDialogService dialogService;
        private IUnityContainer mContainer;
        private IEventAggregator mEventAggregator;
        private RecipeIngredientViewModel mIngredientViewModel;
        private RecipeUniverseItems mItemType;
        private IRecipeService mRecipeService;
        private RecipeViewModel mRecipeViewModel;
        private IUndoRedoFactory mUndoRedoFactory;
        /// <summary>
        /// Stays null until ShowProgressBar first runs, so OnPercentageUpdated ignores any progress
        /// reported before an import starts.
        /// </summary>
        private ProgressBarViewModel progressBarViewModel;
        /// <summary>
        /// Kept here so that each new child created by SetViewModel receives the current selection.
        /// </summary>
        private IRecipeUniverseItem selectedUniverseItem;
        /// <summary>
        /// Holds the tokens for subscriptions on the recipe service's own event handler, which
        /// Dispose releases.
        /// </summary>
        private List<Bellero.DomainLayer.Interface.IEventSubscriptionToken> subscriptionTokens;
        #endregion Fields

        /// <summary>
        /// Order matters here: the type and subscriptions are set up first, then SetViewModel
        /// builds the first child, and only then are the commands created whose can-execute
        /// delegates read that child.
        /// </summary>
        public RecipeGroupViewModel(IUnityContainer container,
            IEventAggregator eventAggregator,
            IRecipeService targetService,
            ISelectedObjectViewModel selectedObjectViewModel,
            IUndoRedoFactory undoRedoFactory,
            IDialogService dialogService)
        {
            mContainer = container;
            copyPasteGroup = mContainer.Resolve<ICopyPasteGroup>();

            mRecipeService = targetService;
            _selectedObjectViewModel = selectedObjectViewModel;
            mEventAggregator = eventAggregator;
            mUndoRedoFactory = undoRedoFactory;

            ItemType = RecipeUniverseItems.RecipeGroupItem;

            currentRecipeType = RecipeTypes.Ingredient;

            mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Subscribe(UpdateButtonsProperty);
            mEventAggregator.GetEvent<RecipeFeedbackSelectedEvent>()?.Subscribe(HandleRecipeFeedbackSelectedEvent);

            subscriptionTokens = new List<IEventSubscriptionToken>();
            this.dialogService = dialogService;
            // Import progress reported by the recipe service arrives here as an integer percentage
            // and is routed to the progress bar.
            subscriptionTokens.Add(mRecipeService.EventHandler.Subscribe<ImportRecipeProgressValueEvent>(e => OnPercentageUpdated(e.EventArgs)));

            SetViewModel();
            AddIngredientCommand = new DelegateCommand(AddIngredient, () => true);
            AddRecipeCommand = new DelegateCommand(AddRecipe, () => true);
            MoveUpCommand = new DelegateCommand(MoveUp, CanMoveUp);
            MoveDownCommand = new DelegateCommand(MoveDown, CanMoveDown);
            InsertCommand = new DelegateCommand<object>(Insert, InsertCommandCanExecute);
            InsertStoredCommand = new DelegateCommand<object>(InsertStored, InsertStoredCanExecute);
            ShowPopupCommand = new DelegateCommand(ShowPopup);
            ExportCommand = new DelegateCommand(ExportGroup);
            ImportCommand = new DelegateCommand(ImportGroup);
        }
        #region Properties
        /// <summary>
        /// The selected group is derived from the item: only a RecipeUniverseItem supplies a
        /// GroupModel, so any other implementation or null leaves SelectedRecipeGroup null, and
        /// export and import then do nothing.
        /// </summary>
        public IRecipeUniverseItem SelectedUniverseItem
        {
            get => selectedUniverseItem;
            set
            {
                selectedUniverseItem = value;
                SelectedRecipeGroup = (value as RecipeUniverseItem)?.GroupModel;
                if (CurrentViewModel != null)
                {
                    CurrentViewModel.SelectedUniverseItem = value;
                }
            }
        }

        /// <summary>
        /// A RecipeID below 1 marks ingredient feedback. For example, ID 0 switches to ingredient
        /// mode and flags the named ingredient, while ID 5 switches to recipe mode and flags recipe
        /// 5. Setting the type first ensures the matching child exists before SetError is called on
        /// it.
        /// </summary>
        public void HandleRecipeFeedbackSelectedEvent(RecipeFeedbackSelectedEventArgs obj)
        {
            if (obj.RecipeID < 1)
            {
                CurrentRecipeType = RecipeTypes.Ingredient;
                IngredientViewModel.SetError(obj.IngredientName, obj.PropertyName);
            }
            else
            {
                CurrentRecipeType = RecipeTypes.Recipe;
                RecipeViewModel.SetError(obj.RecipeID, obj.PropertyName);
            }
        }

        public void SelectObject()
        {
            CurrentViewModel?.SelectObject();
        }

        private void AddIngredient()
        {
            IngredientViewModel?.AddIngredient();
        }

        private void AddRecipe()
        {
            RecipeViewModel?.AddRecipe();
        }

        /// <summary>
        /// The short-circuit keeps IngredientViewModel, which is null in recipe mode, from being
        /// read unless the tab is in ingredient mode.
        /// </summary>
        private bool CanMoveDown()
        {
            return currentRecipeType == RecipeTypes.Ingredient && IngredientViewModel.CanMoveDown;
        }

        private bool CanMoveUp()
        {
            return currentRecipeType == RecipeTypes.Ingredient && IngredientViewModel.CanMoveUp;
        }

        [CoverageExclude]
        private void CloseProgressBar()
        {
            progressBarViewModel?.HideProgressBar();
        }

        /// <summary>
        /// IsOpen starts false and Value at 0. ShowProgressBar is what opens the bar, and
        /// OnPercentageUpdated later moves the value.
        /// </summary>
        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            return new ProgressBarParameter
            {
                IsIndeterminate = isIndeterminate,
                IsOpen = false,
                Title = title,
                Value = 0,
                IsValueTextVisible = true,
                Message = message
            };
        }

        /// <summary>
        /// The export runs only if a group is selected and the dialog returns OK. A dialog marked
        /// IsFailed produces an invalid-path feedback message. Any other result, such as a cancel,
        /// does nothing. The folder comes from the dialog type's static ExportFolderPath, while the
        /// name, extension and delimiter come from this dialog instance.
        /// </summary>
        [CoverageExclude("ExportRecipeGroup needs Dialogresult, which can not be achieved in UT")]
        private void ExportGroup()
        {
            if (SelectedRecipeGroup != null)
            {
                var exportRecipeGroupDialog = new ExportRecipeGroup(SelectedRecipeGroup.ID, SelectedRecipeGroup.Name);
                if (exportRecipeGroupDialog.ShowDialog() == FormsDialogResult.OK)
                {
                    mRecipeService.ExportRecipeGroup(SelectedRecipeGroup, ExportRecipeGroup.ExportFolderPath, exportRecipeGroupDialog.FileName, exportRecipeGroupDialog.FileExtension, exportRecipeGroupDialog.Delimiter);
                }
                else if (exportRecipeGroupDialog.IsFailed)
                {
                    mRecipeService.CreateFeedbackInformation(Bellero.Infrastructure.Constants.Localization.Message_Invalid_Path);
                }
            }
        }

        [CoverageExclude("importRecipeGroupFileDialog needs Dialogresult, which can not be achieved in UT")]
        private async void ImportGroup()
        {
                try
                {
                    if (SelectedRecipeGroup != null)
                    {
                        var importRecipeGroupDialog = new ImportRecipeGroupFileDialog("CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt");
                        var dialogResult = importRecipeGroupDialog.OpenDialog(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_GROUP_CAPTION", null, null));
                        if (dialogResult == FormsDialogResult.OK)
                        {
                            var progressBarTitle = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_TITLE", null, null);
                            var progressBarMessage = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.RecipeLocalizationAssembly + "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE", null, null);

                            ShowProgressBar(progressBarTitle, progressBarMessage);

                            // The import runs on the UI dispatcher at Background priority. That
                            // priority sits below rendering, so the progress bar opened just
                            // before can be drawn before the import work starts.
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                // Replace maps to ImportGroupChoice.ReplaceExisting; otherwise the
                                // group is imported with ImportGroupChoice.AddToExisting.
                                if (importRecipeGroupDialog.Replace)
                                {
                                    mRecipeService.ImportRecipeGroup(importRecipeGroupDialog.File, mRecipeService.FindRecipeFamilyByID(SelectedRecipeGroup.FamilyID), ImportGroupChoice.ReplaceExisting);
                                }
                                else
                                {
                                    mRecipeService.ImportRecipeGroup(importRecipeGroupDialog.File, mRecipeService.FindRecipeFamilyByID(SelectedRecipeGroup.FamilyID), ImportGroupChoice.AddToExisting);
                                }
                               
                                // After the group is replaced or extended, the RecipeEditor
                                // module's undo history is cleared, and the active undo/redo group
                                // is then pointed at this tab's current stack.
                                mUndoRedoFactory.ClearUndoRedoStack(UndoableModule.RecipeEditor);

                                mContainer.Resolve<IUndoRedoGroup>()?.SetActive(UndoRedoStack);

                                // This closes the bar even when no progress event reached 100.
                                CloseProgressBar();
                            }, DispatcherPriority.Background);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogService.LogError(e);
                    CloseProgressBar();
                }
            }

        private void MoveDown()
        {
            IngredientViewModel?.MoveDown();
        }

        private void MoveUp()
        {
            IngredientViewModel?.MoveUp();
        }

        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs)
        {
            if (progressBarViewModel != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
               {
                   progressBarViewModel.UpdateProgress(new ProgressBarParameter
                   {
                       Value = eventArgs
                   });
                   if (eventArgs >= 100)
                   {
                       CloseProgressBar();
                   }
               }, DispatcherPriority.Background);
            }
        }

        private void ShowPopup()
        {
            IngredientViewModel?.PrepareForPopup();
        }

        [CoverageExclude]
        private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
        {
            var progressBarParameter = CreateProgressBarParameter(title, message, isIndeterminate);
            progressBarViewModel = ProgressBarViewModel.GetInstance(dialogService, mEventAggregator);
            progressBarViewModel.ProgressBarParameter = progressBarParameter;
            progressBarViewModel.ShowProgressBar(showInstantly);
        }
        #endregion Properties


        public DelegateCommand AddIngredientCommand { get; private set; }

        public DelegateCommand AddRecipeCommand { get; private set; }

        public bool CanCopy => CurrentViewModel != null && CurrentViewModel.CanCopy;

        public bool CanCut => CurrentViewModel != null && CurrentViewModel.CanCut;

        public bool CanDelete => CurrentViewModel != null && CurrentViewModel.CanDelete;

        /// <summary>
        /// As with the move checks, insert is only offered in ingredient mode. The short-circuit
        /// avoids reading the null IngredientViewModel in recipe mode.
        /// </summary>
        public bool CanInsert => currentRecipeType == RecipeTypes.Ingredient && IngredientViewModel.CanInsert;

        public bool CanInsertStoredData => currentRecipeType == RecipeTypes.Ingredient && IngredientViewModel.CanInsertStoredData;

        public bool CanPaste => CurrentViewModel != null && CurrentViewModel.CanPaste;

        /// <summary>
        /// The child is rebuilt and the buttons refreshed only when the value actually changes, so
        /// setting the same type again keeps the existing child and its state.
        /// </summary>
        public RecipeTypes CurrentRecipeType
        {
            get => currentRecipeType;
            set
            {
                if (SetProperty(ref currentRecipeType, value))
                {
                    SetViewModel();
                    UpdateButtonsProperty(null);
                }
            }
        }

        /// <summary>
        /// Keeps the two typed references in step with the current child: an ingredient child
        /// clears RecipeViewModel, and anything else is stored as RecipeViewModel (null if it is
        /// not one) and clears IngredientViewModel. The typed setters also raise their own
        /// notifications before these three are raised.
        /// </summary>
        public IRecipeTabViewModel CurrentViewModel
        {
            get => _mCurrentViewModel;
            set
            {
                _mCurrentViewModel = value;
                var ingrView = _mCurrentViewModel as RecipeIngredientViewModel;
                var recView = _mCurrentViewModel as RecipeViewModel;

                if (ingrView != null)
                {
                    IngredientViewModel = ingrView;
                    RecipeViewModel = null;
                }
                else
                {
                    RecipeViewModel = recView;
                    IngredientViewModel = null;
                }
                OnPropertyChanged(() => CurrentViewModel);
                OnPropertyChanged(() => RecipeViewModel);
                OnPropertyChanged(() => IngredientViewModel);
            }
        }

        public DelegateCommand ExportCommand { get; private set; }

        public DelegateCommand ImportCommand { get; private set; }

        public RecipeIngredientViewModel IngredientViewModel
        {
            get => mIngredientViewModel;
            set
            {
                mIngredientViewModel = value;
                OnPropertyChanged(() => IngredientViewModel);
            }
        }

        public DelegateCommand<object> InsertCommand { get; private set; }

        public DelegateCommand<object> InsertStoredCommand { get; private set; }

        /// <summary>
        /// Reports false and ignores writes while no child exists.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                var res = false;
                if (CurrentViewModel != null)
                {
                    res = CurrentViewModel.IsSelected;
                }
                return res;
            }
            set
            {
                if (CurrentViewModel != null)
                {
                    CurrentViewModel.IsSelected = value;
                }
            }
        }

        public RecipeUniverseItems ItemType
        {
            get => mItemType;
            set => mItemType = value;
        }

        public DelegateCommand MoveDownCommand { get; private set; }

        public DelegateCommand MoveUpCommand { get; private set; }

        public RecipeViewModel RecipeViewModel
        {
            get => mRecipeViewModel;
            set
            {
                mRecipeViewModel = value;
                OnPropertyChanged(() => RecipeViewModel);
            }
        }

        public IRecipeGroup SelectedRecipeGroup { get; set; }

        public DelegateCommand ShowPopupCommand { get; private set; }

        /// <summary>
        /// Returns null when no child exists. ImportGroup passes this value to the undo/redo group
        /// after an import.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                if (CurrentViewModel != null)
                {
                    return CurrentViewModel.UndoRedoStack;
                }
                return null;
            }
        }

        /// <summary>
        /// In recipe mode CurrentViewModel is a RecipeViewModel and IngredientViewModel is null, so
        /// the comparison fails and the ingredient-only commands are left alone. The copy/paste
        /// group and the delete state are refreshed in both modes.
        /// </summary>
        private void UpdateButtonsProperty(object objEventArgs)
        {
            if (CurrentViewModel == IngredientViewModel)
            {
                MoveUpCommand.RaiseCanExecuteChanged();
                MoveDownCommand.RaiseCanExecuteChanged();
                InsertCommand.RaiseCanExecuteChanged();
                InsertStoredCommand.RaiseCanExecuteChanged();
                OnPropertyChanged("CanInsert");
                OnPropertyChanged("CanInsertStoredData");
            }
            copyPasteGroup?.CanExecuteChanged();
            // Every DeleteUpdateEvent subscriber receives the fixed string "CanExecuteChanged" as
            // its payload.
            mEventAggregator.GetEvent<DeleteUpdateEvent>().Publish("CanExecuteChanged");
        }

        public void CleanUp(bool isClose = false)
        {
            CurrentViewModel?.CleanUp(isClose);
        }

        public void Copy()
        {
            CurrentViewModel?.Copy();
        }

        /// <summary>
        /// The child is resolved as a named registration keyed by the class name. Any type other
        /// than Recipe falls to the ingredient view, and a registration that is not an
        /// IRecipeTabViewModel yields null through the as cast.
        /// </summary>
        public IRecipeTabViewModel CreateViewModel()
        {
            IRecipeTabViewModel res = null;
            switch (currentRecipeType)
            {
                case RecipeTypes.Recipe:
                    res = mContainer.Resolve<object>(typeof(RecipeViewModel).Name) as IRecipeTabViewModel;
                    break;
                default:
                    res = mContainer.Resolve<object>(typeof(RecipeIngredientViewModel).Name) as IRecipeTabViewModel;
                    break;
            }
            return res;
        }

        public void Cut()
        {
            CurrentViewModel?.Cut();
        }

        public void Delete()
        {
            CurrentViewModel?.Delete();
        }

        public void UpdateVariableNameInEditor()
        {
            CurrentViewModel?.UpdateVariableNameInEditor();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the parameter strings "Upper" and "Lower" act. Null or any other value is ignored,
        /// and InsertCommandCanExecute already disables the command for a null parameter.
        /// </summary>
        public void Insert(object commandParameter)
        {
            switch (commandParameter?.ToString())
            {
                case "Upper":
                    InsertUpper();
                    break;

                case "Lower":
                    InsertLower();
                    break;
            }
        }

        /// <summary>
        /// Uses the same "Upper" and "Lower" dispatch as Insert, but forwards to the stored-data
        /// insert methods on the ingredient view.
        /// </summary>
        public void InsertStored(object commandParameter)
        {
            switch (commandParameter?.ToString())
            {
                case "Upper":
                    InsertStoredUpper();
                    break;

                case "Lower":
                    InsertStoredLower();
                    break;
            }
        }

        public void Paste()
        {
            CurrentViewModel?.Paste();
        }

        public void ReloadGrid(bool fromEditor = false)
        {
            CurrentViewModel?.ReloadGrid(fromEditor);
        }

        /// <summary>
        /// Each token is released on the recipe service's event handler, and the list is then
        /// cleared, so a second Dispose call finds nothing to unsubscribe.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var subscriptionToken in subscriptionTokens)
                {
                    mRecipeService?.EventHandler?.Unsubscribe(subscriptionToken);
                }
                subscriptionTokens.Clear();
            }
        }

        /// <summary>
        /// The command needs both a parameter and ingredient mode with CanInsert true. Without a
        /// parameter, Insert would have no position to act on.
        /// </summary>
        private bool InsertCommandCanExecute(object commandParameter)
        {
            return (commandParameter != null) && CanInsert;
        }

        private void InsertLower()
        {
            IngredientViewModel?.InsertLower();
        }

        private bool InsertStoredCanExecute(object commandParameter)
        {
            return (commandParameter != null) && CanInsertStoredData;
        }

        private void InsertStoredLower()
        {
            IngredientViewModel?.InsertStoredLower();
        }

        private void InsertStoredUpper()
        {
            IngredientViewModel?.InsertStoredUpper();
        }

        private void InsertUpper()
        {
            IngredientViewModel?.InsertUpper();
        }

        /// <summary>
        /// The old child is deselected and cleaned up before the replacement is resolved. The new
        /// child is then selected, marked as a group item and given the current selection. Its grid
        /// is reloaded with fromEditor set to true, so it shows data at once.
        /// </summary>
        private void SetViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsSelected = false;
                CurrentViewModel.CleanUp();
            }
            _mCurrentViewModel = null;
            CurrentViewModel = CreateViewModel();
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsSelected = true;
                CurrentViewModel.ItemType = RecipeUniverseItems.RecipeGroupItem;
                CurrentViewModel.SelectedUniverseItem = selectedUniverseItem;
                CurrentViewModel.ReloadGrid(true);
            }
        }

        /// <summary>
        /// Focus is passed on only when the current child also implements IFocusableView; otherwise
        /// the call does nothing.
        /// </summary>
        public void Focus()
        {
            (CurrentViewModel as IFocusableView)?.Focus();
        }
    }
}
