/*
 * Presents one recipe model to the view and routes name edits through validation, a duplicate-name
 * check and the undo stack. The constructor subscribes weakly to the model's cancelable
 * property-change event, and the handler cancels a proposed name that the recipe service already
 * finds in the same family and group. The Name setter assigns the value, re-reads the model, and
 * pushes an undo command only if the name actually changed. Dispose removes that subscription
 * before it clears the model, so the order of those steps matters.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System;
    using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
    using System.Collections.Generic;
    using System.Windows;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Modules.Recipe.RecipeUndoableCommands;
    using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
    using Microsoft.Practices.Prism.PubSubEvents;
    using BRASANO.MiviTia.Interfaces.Internal;

    public sealed class RecipeItemViewModel : WeakViewModelBase<IRecipe>, IDisposable
    {
        /// <summary>
        /// WeakEventManager finds the event on the source by this name, so the string must match
        /// the event the model type declares.
        /// </summary>
        private const string PropertyChangedCancelEvent = "PropertyChangedCancelEvent";
        private IEventAggregator eventAggregator;
        private string highlightProperty;
        private IRecipeService mRecipeService;
        private IUndoRedoStack mUndoRedoStack;

        public RecipeItemViewModel(IRecipe recipe, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IRecipeService recipeService)
            : base(recipe)
        {
            this.mUndoRedoStack = undoRedoStack;
            this.mRecipeService = recipeService;
            this.eventAggregator = eventAggregator;
            // The weak subscription keeps the model from holding this view model alive. Dispose
            // removes the handler with the same source, name and method.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(Model, PropertyChangedCancelEvent, OnRecipeCancelPropertyChanged);
        }

        public string HighlightProperty
        {
            get
            {
                return highlightProperty;
            }

            set
            {
                highlightProperty = value;
            }
        }

        public int ID
        {
            get
            {
                return Model.ID;
            }
        }

        /// <summary>
        /// Dispose sets base.Model to null, so after disposal this returns null.
        /// </summary>
        public IRecipe Model
        {
            get
            {
                return base.Model;
            }
        }

        public string Name
        {
            get
            {
                return Model.Name;
            }

            set
            {
                // A value is taken only when it is non-blank, when ValidationHelper.NameValidation
                // returns false for it, and when IsValidMultiByteName returns null or empty. Any
                // other value is ignored: no assignment, no change notification and no undo entry.
                if (!string.IsNullOrWhiteSpace(value) && !ValidationHelper.NameValidation(value) && string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value)))
                {

                    // Skips a null model, which is the state after Dispose. It also skips an
                    // unchanged name, so re-entering the same text records nothing.
                    if (this.Model != null && Model.Name != value)
                    {
                        // Captured before the assignment so the undo command can restore the
                        // previous name.
                        string oldValue = Model.Name;
                        Model.Name = value;
                        // Raised even if the model kept its old name, so a binding re-reads Name
                        // and shows the model's actual value.
                        OnPropertyChanged(() => Name);
                        // Re-reading the model after assignment detects a set the model did not
                        // keep, for example one cancelled by OnRecipeCancelPropertyChanged. In
                        // that case no undo entry is pushed.
                        if (Model.Name != oldValue)
                        {
                            PushPropertyChangedUndoableCommand("Name", oldValue, value, true);
                        }
                    }
                }
            }
        }

        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return mUndoRedoStack;
            }
        }

        public void Dispose()
        {
            // This must run before base.Model is cleared, because RemoveHandler needs the same
            // source object that was passed to AddHandler.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, PropertyChangedCancelEvent, OnRecipeCancelPropertyChanged);
            CleanUp();
            base.Model = null;
        }

        /// <summary>
        /// Reduces each recipe to its family, group and recipe IDs, the form the undo command
        /// stores. An empty sequence yields an empty list.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IRecipe> recipes)
        {
            List<RecipeUndoRedoModel> rObjects = new List<RecipeUndoRedoModel>();
            foreach (IRecipe recipe in recipes)
            {
                rObjects.Add(
                    new RecipeUndoRedoModel() { RecipeFamilyID = recipe.FamilyID, RecipeGroupID = recipe.GroupID, RecipeID = recipe.ID }
                    );
            }
            return rObjects;
        }

        /// <summary>
        /// Only "Name" changes from IRecipe senders are checked. The change is cancelled when the
        /// service finds a recipe with the proposed name in the sender's family and group. Other
        /// properties and senders pass through untouched.
        /// </summary>
        private void OnRecipeCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                IRecipe recipe = sender as IRecipe;
                if (recipe != null)
                {
                    string name = e.Value.ToString();
                    e.Cancel = mRecipeService.FindRecipeByName(name, recipe.FamilyID, recipe.GroupID) != null;
                }
            }
        }

        /// <summary>
        /// The removed-items map holds a single entry, keyed by this recipe's ID and carrying its
        /// family and group IDs. It goes with a Set action and the single-recipe ID list into the
        /// arguments. RecipeHelper builds the command, which receives the model's current name
        /// (already the new one) alongside the old and new values.
        /// </summary>
        private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isNameProperty = false)
        {
            Dictionary<int, RecipeRemoveIds> rRemovedItems = new Dictionary<int, RecipeRemoveIds>();
            RecipeRemoveIds ids = new RecipeRemoveIds() { FamilyID = this.Model.FamilyID, GroupID = this.Model.GroupID };
            rRemovedItems.Add(this.Model.ID, ids);
            RecipeUndoableCommandArgs rArgs = new RecipeUndoableCommandArgs(UndoableAction.Set, mRecipeService, eventAggregator, GetUndoRedoModel(new List<IRecipe>() { Model }), RecipeObjectTypes.Recipe, rRemovedItems);
            rArgs.PropertyName = propertyName;
            UndoRedoStack.Push(RecipeHelper.PushPropertyChangedUndoableCommand(propertyName, oldValue, newValue, isNameProperty, rArgs, this.Model.Name), false);
        }
    }
}
