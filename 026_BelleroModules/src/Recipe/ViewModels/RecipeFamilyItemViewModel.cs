/*
 * Wraps an IRecipeGroup for binding and records its edits as undoable commands. When a
 * Description, ID, Label or Name change reaches the model, this class raises a property-changed
 * notification and pushes a RecipeUndoableCommand onto the shared undo/redo stack. Each command
 * carries the old and new values, the group's family and group IDs, the recipe service, the event
 * aggregator and a readable description. Name changes must first pass two validation checks.
 * HighlightProperty is stored locally with no notification and no undo entry.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System;
    using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Localization = Bellero.Infrastructure.Constants.Localization;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Modules.Recipe.RecipeUndoableCommands;
    using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
    using Microsoft.Practices.Prism.PubSubEvents;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Extensions;

		public sealed class RecipeFamilyItemViewModel : WeakViewModelBase<IRecipeGroup>, IDisposable
    {
        private IEventAggregator eventAggregator;

        private string highlightProperty;

        private IRecipeService mRecipeService;

        private IUndoRedoStack mUndoRedoStack;

        /// <summary>
        /// The recipe group is handed to the base class, which exposes it through Model. The stack,
        /// service and aggregator are kept only to build and push undo commands.
        /// </summary>
        public RecipeFamilyItemViewModel(IRecipeGroup recipeGroup, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IRecipeService recipeService)
            : base(recipeGroup)
        {
            this.mUndoRedoStack = undoRedoStack;
            this.mRecipeService = recipeService;
            this.eventAggregator = eventAggregator;
        }

        public string Description
        {
            get
            {
                return this.Model.Description;
            }

            set
            {
                if (Model.Description != value)
                {
                    // For Description, ID and Label the undo command is pushed before the model is
                    // changed, with the old value passed in explicitly. Setting the same value
                    // again pushes nothing.
                    this.PushPropertyChangedUndoableCommand("Description", this.Model.Description, value);
                    this.Model.Description = value;
                    this.OnPropertyChanged(() => this.Description);
                }
            }
        }

        public string HighlightProperty
        {
            get
            {
                return this.highlightProperty;
            }

            set
            {
                // Stored without change notification, so bindings do not see later changes to it.
                this.highlightProperty = value;
            }
        }

        public int ID
        {
            get
            {
                return this.Model.ID;
            }

            set
            {
                if (Model.ID != value)
                {
                    this.PushPropertyChangedUndoableCommand("ID", this.Model.ID, value);
                    this.Model.ID = value;
                    this.OnPropertyChanged(() => this.ID);
                }
            }
        }

        public string Label
        {
            get
            {
                return this.Model.Label;
            }

            set
            {
                if (Model.Label != value)
                {
                    this.PushPropertyChangedUndoableCommand("Label", this.Model.Label, value);
                    this.Model.Label = value;
                    this.OnPropertyChanged(() => this.Label);
                }
            }
        }

        public IRecipeGroup Model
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
                return this.Model.Name;
            }

            set
            {
                // A null, empty or whitespace name is ignored without any message. Otherwise the
                // value continues only if NameValidation returns false and IsValidMultiByteName
                // returns null or empty.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (!ValidationHelper.NameValidation(value))
                    {
                        if (string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value)))
                        {
                            if (this.Model.Name != value)
                            {
                                string oldValue = this.Model.Name;
                                // Unlike the other setters, Name writes to the model and raises
                                // the notification before pushing the undo command.
                                this.Model.Name = value;
                                this.OnPropertyChanged(() => this.Name);
                                // Reading Model.Name again means no undo entry is pushed if the
                                // model did not keep the new value.
                                if (this.Model.Name != oldValue)
                                {
                                    // Passing true makes the description start with the old name,
                                    // because the model now already holds the new one.
                                    this.PushPropertyChangedUndoableCommand("Name", oldValue, value, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return this.mUndoRedoStack;
            }
        }

        public void Dispose()
        {
            // CleanUp comes from the base class; nothing here is released directly.
            this.CleanUp();
        }

        private object GetUndoRedoModel(IEnumerable<IRecipeGroup> recipeGroup)
        {
            // Builds one entry per group, holding its family ID and group ID. This class always
            // passes a single-element list, so the result has one entry.
            List<RecipeGroupUndoRedoModel> recipeGroupUndoRedoModels = new List<RecipeGroupUndoRedoModel>();
            foreach (var group in recipeGroup)
            {
                recipeGroupUndoRedoModels.Add(new RecipeGroupUndoRedoModel { RecipeFamilyID = group.FamilyID, RecipeGroupID = group.ID });
			}
            return recipeGroupUndoRedoModels;
        }

        /// <summary>
        /// Pushes the property changed undoable command.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="isNameProperty">if set to <c>true</c> [is name property].</param>
        private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isNameProperty = false)
        {
            // Despite the variable name, the single entry is keyed by the group's ID, and its
            // value holds both the family ID and the group ID.
            Dictionary<int, RecipeRemoveIds> familyIdToRemoveIdsMap = new Dictionary<int, RecipeRemoveIds>();
            RecipeRemoveIds removeIds = new RecipeRemoveIds() { FamilyID = this.Model.FamilyID, GroupID = this.Model.ID };
            familyIdToRemoveIdsMap.Add(this.Model.ID, removeIds);
            // The command is set up as a Set action on a RecipeGroup object, with the group and
            // its identifying IDs attached.
            RecipeUndoableCommandArgs args = new RecipeUndoableCommandArgs(UndoableAction.Set, this.mRecipeService, this.eventAggregator, this.GetUndoRedoModel(new List<IRecipeGroup>() { this.Model }), Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeObjectTypes.RecipeGroup, familyIdToRemoveIdsMap);
            args.PropertyName = propertyName;

            // The values are converted with UndoRedoHelper.GetValueData, and the converted values
            // serve both for the command and for its description text.
            var oldValueData = UndoRedoHelper.GetValueData(oldValue);
            var newValueData = UndoRedoHelper.GetValueData(newValue);

            args.oldValue = oldValueData;
            args.newValue = newValueData;
            args.RecipeGroup = this.Model;
            RecipeUndoableCommand command = new RecipeUndoableCommand(args);
            StringBuilder descritpion = new StringBuilder();
            // For a group "Mix" whose Label changes from "a" to "b", the text is "Mix Label
            // <localized changed-to text> b". For a rename from "Old" to "New", it is "Old Name
            // <localized changed-to text> New".
            if (isNameProperty)
            {
                descritpion.Append(oldValueData);
            }
            else
            {
                descritpion.Append(this.Model.Name);
            }

            descritpion.Append(" ");
            descritpion.Append(propertyName);
            descritpion.Append(" ");
            descritpion.Append(LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo, null, null));
            descritpion.Append(" ");
            descritpion.Append(newValueData);

            command.Description = descritpion.ToString();
            this.UndoRedoStack.Push(command, false, false);
        }
    }
}
