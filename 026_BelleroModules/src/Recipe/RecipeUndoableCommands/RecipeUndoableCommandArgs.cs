/*
 * Bundles what an undoable recipe command needs: the action, the recipe service, the event
 * aggregator, the affected models and an optional ID map. The constructor takes the models as an
 * untyped object. SetModel then casts that object to the list type that matches RecipeObjectType
 * and leaves the other three model lists null. The cast uses "as", so a list of the wrong type for
 * the object type also ends as null, with no error raised. RecipeUndoDependedItems starts empty so
 * callers can add to it directly. newValue, oldValue, PropertyName, RecipeGroup and RecipeValues
 * are left for callers to set.
 */
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Collections.Generic;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;

namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public class RecipeUndoableCommandArgs
    {
        #region Local Variables

        public UndoableAction Action;
        public IEventAggregator EventAggregator;
        public object newValue;
        public object oldValue;
        public string PropertyName;
        public List<RecipeFamilyUndoRedoModel> RecipeFamilyModels;

        public IRecipeGroup RecipeGroup;
        public List<RecipeGroupUndoRedoModel> RecipeGroupModels;
        public List<RecipeIngredientUndoRedoModel> RecipeIngredientModels;
        public List<RecipeUndoRedoModel> RecipeModels;
        public RecipeObjectTypes RecipeObjectType;
        public IRecipeService RecipeService;
        public Dictionary<int, Dictionary<string, string>> RecipeValues;

        public IList<RecipeUndoDependedItem> RecipeUndoDependedItems = new List<RecipeUndoDependedItem>();

        #endregion Local Variables
        #region Constructor

        public RecipeUndoableCommandArgs(UndoableAction action, IRecipeService recipeService,
            IEventAggregator eventAggregator, object model, RecipeObjectTypes recipeObjectType, IDictionary<int, RecipeRemoveIds> ids = null)
        {
            Action = action;
            RecipeService = recipeService;
            EventAggregator = eventAggregator;
            RecipeObjectType = recipeObjectType;
            // SetModel switches on RecipeObjectType, so that field must be assigned before this
            // call; otherwise the switch would see the enum's default value.
            SetModel(model);
            Ids = ids;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Null when the caller omits the ids argument.
        /// </summary>
        public IDictionary<int, RecipeRemoveIds> Ids { get; private set; }

        #endregion Properties

        #region Methods

        private void SetModel(object model)
        {
            // An object type that matches none of these cases leaves all four model lists null.
            switch (RecipeObjectType)
            {
                case RecipeObjectTypes.RecipeFamily:
                    RecipeFamilyModels = model as List<RecipeFamilyUndoRedoModel>;
                    break;

                case RecipeObjectTypes.RecipeGroup:
                    RecipeGroupModels = model as List<RecipeGroupUndoRedoModel>;
                    break;

                case RecipeObjectTypes.Ingredient:
                    RecipeIngredientModels = model as List<RecipeIngredientUndoRedoModel>;
                    break;

                case RecipeObjectTypes.Recipe:
                    RecipeModels = model as List<RecipeUndoRedoModel>;
                    break;
            }
        }

        #endregion Methods
    }
}
