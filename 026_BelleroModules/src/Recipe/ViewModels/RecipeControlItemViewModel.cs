/*
 * Wraps one recipe control model as a grid row, reading and writing the model directly. The
 * FamilyId, GroupId and RecipeId setters skip equal values; otherwise they push an undoable set
 * command holding the old and new value, then write the model and raise the change. Name is only
 * validated and written, with no undo entry, and Dispose hands cleanup to the base class.
 */
using System;
using System.ComponentModel;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Text;
using WPFLocalizeExtension.Extensions;
using static Bellero.Infrastructure.Constants.Localization;
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.Infrastructure.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;


namespace Bellero.Modules.Recipe.ViewModels
{
	/// <summary>
	/// Represents a row within the recipe context in recipe tool's Grid.
	/// </summary>
	public sealed class RecipeControlItemViewModel : WeakViewModelBase<IRecipeControl>, IDisposable
	{
		#region Attributes
		private IEventAggregator eventAggregator;

		private IRecipeService recipeService;

		/// <summary>
		/// Stack supplied by the owning editor; all property-change commands from this row go onto
		/// it.
		/// </summary>
		private IUndoRedoStack undoRedoStack;
		#endregion

		#region Ctor

		/// <summary>
		/// Constructor
		/// </summary>
		public RecipeControlItemViewModel(IRecipeControl recipeControl, IEventAggregator eventAggregator, 
			IUndoRedoStack undoRedoStack, IRecipeService recipeService) 
			: base(recipeControl)
		{
			this.undoRedoStack = undoRedoStack;
			this.eventAggregator = eventAggregator;
			this.recipeService = recipeService;
		}
		#endregion

		#region Properties
		public int FamilyId
		{
			get { return this.Model.FamilyID; }
			set
			{
				if (this.Model.FamilyID != value)
				{
					// The command is built before the assignment so the model still holds the old
					// value; the string is the model's member name FamilyID, not this property's
					// name.
					PushPropertyChangedUndoableCommand("FamilyID", this.Model.FamilyID, value);
					this.Model.FamilyID = value;
					this.OnPropertyChanged(() => this.FamilyId);
				}
			}
		}

		public int GroupId
		{
			get
			{
				return this.Model.GroupID;
			}
			set
			{
				if (this.Model.GroupID != value)
				{
					PushPropertyChangedUndoableCommand("GroupID", this.Model.GroupID, value);
					this.Model.GroupID = value;
					this.OnPropertyChanged(() => this.GroupId);
				}
			}
		}

		public IRecipeControl Model { get { return base.Model; } }

		public string Name
		{
			get
			{
				return this.Model.Name;
			}
			set
			{
				// A name rejected by ValidationHelper is dropped silently: the model keeps its
				// name and no change is raised.
				if (ValidationHelper.NameValidation(value))
				{
					if (this.Model.Name != value)
					{
						this.Model.Name = value;
						this.OnPropertyChanged(() => this.Name);
					}
				}
			}
		}

		public int RecipeId
		{
			get
			{
				return this.Model.RecipeID;
			}
			set
			{
				if (this.Model.RecipeID != value)
				{
					PushPropertyChangedUndoableCommand("RecipeID", this.Model.RecipeID, value);
					this.Model.RecipeID = value;
					this.OnPropertyChanged(() => this.RecipeId);
				}
			}
		}

		public IUndoRedoStack UndoRedoStack { get => undoRedoStack; }
		#endregion

		#region Public Methods

		public void Dispose()
		{
			base.CleanUp();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Method to push property change command to  UndoRedo Framework
		/// </summary>
		/// <param name="propertyName">The name of the changed property.</param>
		/// <param name="oldValue">The old property value.</param>
		/// <param name="newValue">The new property value.</param>
		private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue)
		{
			// The command records a Set on the model as a RecipeControl object, together with the
			// recipe service, the event aggregator and the changed member name.
			RecipeUndoableCommandArgs args
				= new RecipeUndoableCommandArgs(			
							UndoableAction.Set,
							this.recipeService,
							this.eventAggregator,
							this.Model,
							RecipeObjectTypes.RecipeControl){PropertyName = propertyName};
			// Old and new values are converted by UndoRedoHelper before being stored in the
			// command and used in the description.
			var oldValueData = UndoRedoHelper.GetValueData(oldValue);
			var newValueData = UndoRedoHelper.GetValueData(newValue);
			args.oldValue = oldValueData;
			args.newValue = newValueData;
			RecipeUndoableCommand propertyChange = new RecipeUndoableCommand(args);
			// The description joins the model name, property name, localized changed-to text and
			// converted new value with single spaces; for example, setting GroupID to 4 reads as
			// the control's name, GroupID, the changed-to text, then the converted 4.
			StringBuilder description = new StringBuilder();
			description.Append(this.Model.Name);
			description.Append(" ");
			description.Append(propertyName);
			description.Append(" ");
			description.Append(LocExtension.GetLocalizedValue<string>(MainLocalizationAssembly + ChangedTo));
			description.Append(" ");
			description.Append(newValueData);
			propertyChange.Description = description.ToString();
			this.UndoRedoStack.Push(propertyChange, false, false);
		}
		#endregion
	}
}
