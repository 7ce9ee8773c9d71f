using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.Modules.Recipe.ViewModels.PropertyInspectorMetadata;
using Caliburn.Micro;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.PubSubEvents;
using WPFLocalizeExtension.Extensions;
using WPFLocalizeExtension.Engine;
using BRASANO.MiviTia.Interfaces.Internal;
using static Bellero.Infrastructure.Constants.Localization;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Microsoft.Practices.Prism.Composition;

namespace Bellero.Modules.Recipe.ViewModels
{
	public class RecipeContainerViewModel : Screen, IDocument, ILayoutItem, ICopyPaste, IUndoable, IDocumentChangedNotification, IDelete, IFocusableView
	{
		#region Attributes 

		private readonly IEventAggregator _mEventAggregator;
		private readonly IRecipeViewModelFactory _mViewModelFactory;
		private IRecipeTabViewModel _mCurrentViewModel;
		private IProjectService _projectService;
		private string displayName;
		private IEventSubscriptionToken token;
		#endregion

		public event EventHandler DocumentDataChanged;

		#region Ctor Event Handlers

		/// <summary>
		/// Default constructor
		/// </summary>
		public RecipeContainerViewModel(IProjectService projectService, IEventAggregator eventAggregator, IRecipeViewModelFactory viewModelFactory)
		{
			this._projectService = projectService;
			_mEventAggregator = eventAggregator;
			_mViewModelFactory = viewModelFactory;
			LocalizeDictionary.Instance.PropertyChanged += ApplicationLanguageChanged;

			InitializeEvents();
		}

		/// <summary>
		/// Event Handler For Application Language Change Triggers Re-Evaluation of Displayed Text
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
		{
			SetViewTitle();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Method to allow for determining current display text of view title.
		/// NOTE: Separating This from property is necessary since dynamic strings cannot
		/// be defined as base.NotifyOfPropertyChange( () => this.DisplayName); will throw
		/// a runtime error if no defined field for DisplayName Exists.
		/// </summary>
		private void SetViewTitle()
		{
			// NotifyOfPropertyChange is raised by name because the title comes from a localized
			// string rather than a field.
			DisplayName = LocExtension.GetLocalizedValue<string>(RecipeLocalizationAssembly + RecipeTitle);
			NotifyOfPropertyChange("DisplayName");
		}

		#endregion

		#region Properties


		public bool CanCopy
		{
			get
			{
				return this.CurrentViewModel != null && this.CurrentViewModel.CanCopy;
			}
		}

		public bool CanCut
		{
			get
			{
				return this.CurrentViewModel != null && this.CurrentViewModel.CanCut;
			}
		}

		public bool CanDelete
		{
			get
			{
				return this.CurrentViewModel != null && this.CurrentViewModel.CanDelete;
			}
		}

		public bool CanPaste
		{
			get
			{
				return this.CurrentViewModel != null && this.CurrentViewModel.CanPaste;
			}
		}

		public IRecipeTabViewModel CurrentViewModel
		{
			get => _mCurrentViewModel;
			set
			{
				_mCurrentViewModel = value;
				NotifyOfPropertyChange("CurrentViewModel");
			}
		}

		public override string DisplayName
		{
			get
			{
				// The title is resolved lazily on first read and again whenever the application
				// language changes.
				if (displayName == null)
				{
					SetViewTitle();
				}
				return displayName;
			}
			set => displayName = value;
		}
		/// <summary>
		/// ID property for IDocument
		/// </summary>
		public string Id
		{
			get
			{
				// ID Property not used as Screen already has required property
				return "Recipe";
			}
		}

		public bool IsSelected { get; set; }

		public IUndoRedoStack UndoRedoStack
		{
			get
			{
				// With no current tab there is no stack, so callers must handle null.
				if (this.CurrentViewModel != null)
				{
					return (this.CurrentViewModel as IUndoable)?.UndoRedoStack;
				}
				else
				{
					return null;
				}
			}
		}
		#endregion

		#region Public Methods

		public void Copy()
		{
			(CurrentViewModel as ICopyPaste)?.Copy();
		}

		public void Cut()
		{
			(CurrentViewModel as ICopyPaste)?.Cut();
		}

		public void Delete()
		{
			(CurrentViewModel as IDelete)?.Delete();
		}

		public void Paste()
		{
			(CurrentViewModel as ICopyPaste)?.Paste();
		}


		/// <summary>
		/// This method is use to deRegister from incoming notification.
		/// </summary>
		public void DeregisterFromNotification()
		{
			// Unsubscribe, dispose and null the token so a second call does nothing.
			if (token != null)
			{
				_projectService.EventHandler.Unsubscribe(token);
				token.Dispose();
				token = null;
			}
		}

		#endregion

		/// <summary>
		/// This method is use to get tool box view model.
		/// </summary>
		public IList<object> GetToolboxViewModels()
		{
			return new List<object>();
		}

		/// <summary>
		/// This method is use to register for event notification
		/// </summary>
		public void RegisterForNotification()
		{
			// Each call replaces the stored token without unsubscribing the earlier one, so only
			// the latest subscription can be removed by DeregisterFromNotification.
			token = _projectService.EventHandler.Subscribe<RecipeServiceDataChangedArgs>((args) =>
			{
				DocumentDataChanged?.Invoke(this, new EventArgs());

			});
		}

		#region Private Methods

		protected override void OnActivate()
		{
			base.OnActivate();

			// On activation the tab refreshes variable names and pushes its object to the property
			// inspector.
			this.CurrentViewModel?.UpdateVariableNameInEditor();
			this.CurrentViewModel?.SelectObject();
		}
		
		protected override void OnDeactivate(bool close)
		{
			base.OnDeactivate(close);

			// Only a real close clears the undo history and releases the tab; a plain deactivation
			// keeps both for reactivation.
			if (close)
			{
				this.UndoRedoStack?.Clear();
				this.CurrentViewModel?.CleanUp(close);
				//Forcing GC collection:
				GC.Collect();
			}
		}

		/// <summary>
		/// Method for Initializing all internal events
		/// </summary>
		private void InitializeEvents()
		{
			// Switching recipe items always cleans up and drops the previous tab before building a
			// new one, so two tabs never stay selected together.
			_mEventAggregator.GetEvent<RecipeChangedEvent>().Subscribe(x =>
			{
				if (this.CurrentViewModel != null)
				{
					this.CurrentViewModel.IsSelected = false;
					this.CurrentViewModel.CleanUp();
				}
				this.CurrentViewModel = null;

				if (x is RecipeUniverseItem)
				{
					// The factory may return null for an item type it does not handle, leaving the
					// editor empty.
					this.CurrentViewModel = _mViewModelFactory.Create(x.ItemType);
				}

				if (this.CurrentViewModel != null)
				{
					this.CurrentViewModel.IsSelected = true;

					if (x is RecipeUniverseItem)
					{
						this.CurrentViewModel.ItemType = ((RecipeUniverseItem)x).ItemType;
						this.CurrentViewModel.SelectedUniverseItem = (RecipeUniverseItem)x;
					}

					// The grid is reloaded only after ItemType and SelectedUniverseItem are set,
					// so the tab loads with the new item.
					this.CurrentViewModel.ReloadGrid();
				}
			});

			// To Synchronize Universe and Editor On item Delete 
			_mEventAggregator.GetEvent<SyncRecipeUniverseAndEditorEvent>()?.Subscribe(e => SyncRecipeUniverseAndEditorOnUniverseItemDelete(e));

			// To Reset Editor On Project Close
			_mEventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe((x) =>
			{
				if (CurrentViewModel != null)
				{

					CurrentViewModel.CleanUp(true);
					CurrentViewModel = null;
				}

				if (this.CurrentViewModel != null)
				{
					this.CurrentViewModel = null;
				}
			});
		}

		/// <summary>
		/// This method Synchronize Editor and Universe On Deleting item from Universe
		/// </summary>
		/// <param name="e">e is instance of deleted universe item in universe</param>
		private void SyncRecipeUniverseAndEditorOnUniverseItemDelete(DomainLayer.Interface.Models.Universe.IUniverseItem e)
		{
			if (e is RecipeUniverseItem deletedUniverseItem && this.CurrentViewModel != null)
			{
				switch (deletedUniverseItem.ItemType)
				{
					case RecipeUniverseItems.FAMILY:
						var deletedFamily = deletedUniverseItem.Model;
						var openedFamily = (this.CurrentViewModel.SelectedUniverseItem as RecipeUniverseItem)?.Model;
						// Two null models compare equal here, so a deleted family with no model
						// also clears an opened item with no model.
						if (deletedFamily?.ID == openedFamily?.ID)
						{
							CurrentViewModel.CleanUp();
						}
						break;
					case RecipeUniverseItems.GROUP:
						var deletedGroup = deletedUniverseItem.GroupModel;
						var openedGroup = (this.CurrentViewModel.SelectedUniverseItem as RecipeUniverseItem)?.GroupModel;
						// A group is only matched when both its family and its own id agree with
						// the opened group.
						if (deletedGroup?.FamilyID == openedGroup?.FamilyID)
						{
							if (deletedGroup?.ID == openedGroup?.ID)
							{
								CurrentViewModel.CleanUp();
							}
						}
						break;
				}
			}
		}
		public void Focus()
		{
			(CurrentViewModel as IFocusableView)?.Focus();
		}
		#endregion
	}
}
