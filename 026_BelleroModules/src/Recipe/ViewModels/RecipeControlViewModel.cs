/*
 * Drives the recipe-control tab of the recipe editor, which shows a single row for the recipe
 * service's one recipe control. ReloadGrid clears the rows and rebuilds that row, handing it the
 * editor undo stack for the control-recipe module so its edits are undoable. SelectObject sends
 * the control and its categorization metadata to the property inspector, and Focus repeats that
 * only when the inspector is not already showing it. RecipeItemPropertyChanged events select the
 * row and republish the modified field name. Copy, cut, paste, delete and remove are reported
 * unavailable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;



namespace Bellero.Modules.Recipe.ViewModels
{
	public sealed class RecipeControlViewModel : BindableBase, IRecipeTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
	{
		#region Attributes

		private IRecipeService _recipeService;

		private RecipeControlItemViewModel _selectedItemViewModel;

		private IEventAggregator mEventAggregator;

		private RecipeUniverseItems mItemType;

		/// <summary>
		/// Name of the last field reported through RecipeItemPropertyChanged; empty while it is
		/// being reset.
		/// </summary>
		private string modifiedColumn;

		private ObservableCollection<RecipeControlItemViewModel> mRecipeControlViewModels;

		private ISelectedObjectViewModel mSelectedObjectViewModel;

		private IUndoRedoFactory mUndoRedoFactory;

		/// <summary>
		/// Resolved by name from the container and cast with as, so it is null if the registration
		/// has another type; SelectObject then assigns null categorization metadata.
		/// </summary>
		private RecipePropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

		#endregion

		#region Properties
		/// <summary>
		/// This property is use to get or set Observable ViewModel recipe control.
		/// </summary>
		public ObservableCollection<RecipeControlItemViewModel> RecipeControlViewModels
		{
			get => mRecipeControlViewModels;
			set
			{
				// CleanUp empties the current collection in place before it is replaced, so anyone
				// still holding the old collection sees it empty.
				this.CleanUp();
				mRecipeControlViewModels = value;
				OnPropertyChanged("RecipeControlViewModels");
			}
		}
		public DelegateCommand<System.Collections.IList> SelectionChangedCommand { get; set; }
		#endregion

		#region Ctor


		/// <summary>
		/// Constructor
		/// </summary>
		public RecipeControlViewModel(
			IEventAggregator eventAggregator,
			ISelectedObjectViewModel selectedObjectViewModel,
			IUndoRedoFactory undoRedoFactory,
			IRecipeService recipeService
			)
		{
			mEventAggregator = eventAggregator;
			mSelectedObjectViewModel = selectedObjectViewModel;
			// Starts as the recipe-control item type; the ItemType setter lets the owner overwrite
			// it.
			mItemType = RecipeUniverseItems.RECIPE_CONTROL;
			mUndoRedoFactory = undoRedoFactory;
			mRecipeControlViewModels = new ObservableCollection<RecipeControlItemViewModel>();
			var ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			propertyInspectorMetadataFactory = ioc.Resolve<IPropertyInspectorMetadataFactory>("RecipePropertyInspectorMetadataFactory") as RecipePropertyInspectorMetadataFactory;
			this._recipeService = recipeService;
			InitializeEvents();
		}
		#endregion

		public bool CanCopy
		{
			get { return false; }
		}

		public bool CanCut
		{
			get { return false; }
		}

		public bool CanPaste
		{
			get { return false; }
		}

		public bool CanRemove
		{
			get
			{
				return false;
			}

		}

		public RecipeUniverseItems ItemType { get => mItemType; set => mItemType = value; }

		public string ModifiedColumn
		{
			get { return modifiedColumn; }
			set
			{
				modifiedColumn = value;
				OnPropertyChanged(() => ModifiedColumn);
			}
		}
		public string Name { get; set; }

		public bool CanDelete
		{
			get { return false; }
		}

		public RecipeTypes CurrentRecipeType { get; set; }

		public IRecipeTabViewModel CurrentViewModel { get; set; }

		public bool IsSelected { get; set; }

		public List<object> SelectedItems { get; set; }


		/// <summary>
		/// This property is use to get or set SelectedItemViewModel for RecipeControl in RecipeControlCollectiontions
		/// </summary>
		public RecipeControlItemViewModel SelectedItemViewModel
		{
			get { return _selectedItemViewModel; }
			set
			{
				_selectedItemViewModel = value; OnPropertyChanged(() => SelectedItemViewModel);
			}
		}


		public DomainLayer.Interface.Models.Recipe.IRecipeGroup SelectedRecipeGroup { get; set; }

		public IRecipeUniverseItem SelectedUniverseItem { get; set; }

		public IUndoRedoStack UndoRedoStack
		{
			get
			{
				// Fetched from the factory on every read, keyed by the control-recipe module and
				// the editor stack type.
				return this.mUndoRedoFactory.GetUndoRedoStack(UndoableModule.ControlRecipe, UndoRedoStackType.Editor);
			}
		}

		public void CleanUp(bool isClose = false)
		{

			// The selected row is released and unset before all rows are released and the
			// collection is cleared.
			this.SelectedItemViewModel?.CleanUp();
			this.SelectedItemViewModel = null;
			if (this.RecipeControlViewModels != null)
			{
				foreach (var m in this.RecipeControlViewModels)
				{
					m.CleanUp();
				}
				this.RecipeControlViewModels.Clear();

			}
		}

		public void Copy()
		{
		}

		public void Cut()
		{
		}

		public void Delete()
		{
		}

		/// <summary>
		/// Implemented to follow IDisposable interface.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		public void Paste()
		{
		}

		public void ReloadGrid(bool fromEditor = false)
		{
			// Each reload cleans up the existing rows and adds one row for the single recipe control.
			this.CleanUp();
			var recipeControl = this._recipeService.RecipeControl;
			// The row receives the same undo stack this view model exposes, so its undo commands
			// appear in the editor's undo history.
			RecipeControlItemViewModel recipeControlItemViewModel = new RecipeControlItemViewModel(recipeControl,mEventAggregator, this.UndoRedoStack, this._recipeService);
			mRecipeControlViewModels.Add(recipeControlItemViewModel);
		}

		public void SelectObject()
		{
			// Metadata is built for the current recipe control as a RecipeControl object type,
			// then a new one-item collection makes it the inspector's only selection.
			mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(this._recipeService.RecipeControl, RecipeEnums.RecipeObjectTypes.RecipeControl, this._recipeService);
			mSelectedObjectViewModel.SelectedObjectModels =
				new ObservableCollection<IPropertyObject>() { this._recipeService.RecipeControl };
		}

		#region Private Methods

		/// <summary>
		/// Method for Initializing all internal events
		/// </summary>
		private void InitializeEvents()
		{
			// If the event is not available, nothing is subscribed; the subscription token is
			// discarded.
			_ = mEventAggregator.GetEvent<RecipeItemPropertyChanged>()?.Subscribe(this.OnRecipeItemUpdated);

		}

		private void OnRecipeItemUpdated(string modifiedField)
		{
			// Resetting to empty first means listeners always see the value go from empty to the
			// field name, even when the same field is reported twice in a row.
			ModifiedColumn = "";
			// After ReloadGrid the collection holds the one recipe-control row, so that row is
			// selected; with no rows the selection is left unchanged.
			RecipeControlItemViewModel recipeEditorItemViewModel = mRecipeControlViewModels?.FirstOrDefault();
			if (recipeEditorItemViewModel != null)
			{
				SelectedItemViewModel = recipeEditorItemViewModel;
			}

			ModifiedColumn = modifiedField;
		}

		//Which recipe is selected in PI
		private bool IsSameRecipeControlInPi(IRecipeControl recipeControl)
		{
			// True only when exactly one object is selected and it equals the given control; a
			// null selection collection gives a null count, which is not 1.
			return (mSelectedObjectViewModel.SelectedObjectModels?.Count == 1)
				&& object.Equals(mSelectedObjectViewModel.SelectedObjectModels?.FirstOrDefault(), recipeControl);
		}

		public void Focus()
		{
			// Rebuilding the inspector selection is skipped when it already shows only this
			// control.
			if (this.IsSameRecipeControlInPi(_recipeService.RecipeControl) == false)
			{
				this.SelectObject();
			}
		}

		public void UpdateVariableNameInEditor()
		{
		}
		#endregion
	}
}
