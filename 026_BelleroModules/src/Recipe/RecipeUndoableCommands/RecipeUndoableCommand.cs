/*
 * Applies one recipe edit as an undoable step: adding, removing or changing a property of recipe
 * families, groups, ingredients, recipes or the recipe control. Removal is made reversible by
 * serializing the affected objects to a numbered JSON file in the temp directory. Re-adding reads
 * that file back and hands the dictionaries to the recipe service. A Remove command writes its
 * snapshot once, in the constructor, and reuses it on every undo. An Add command writes one on
 * each undo just before removal and deletes it after redo restores it, while property changes
 * apply newValue on redo and oldValue on undo and then publish aggregator events.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Logging;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Bellero.Modules.Recipe.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    /// <summary>
    /// Holds the command arguments and a single snapshot path; ConcreteRedo and ConcreteUndo
    /// dispatch on args.Action.
    /// </summary>
    public class RecipeUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Shared by every instance to number snapshot files: it goes up by one per snapshot
        /// attempt and down by one when an Add command restores and deletes its file. Example: two
        /// snapshots give 1Recipe.dat and 2Recipe.dat; restoring the second drops the counter back
        /// to 1, so the next snapshot writes 2Recipe.dat again.
        /// </summary>
        private static int tempFileID;
        private RecipeUndoableCommandArgs args;
        /// <summary>
        /// Full path of the snapshot file; stays null until a snapshot is written, and also when
        /// the temp directory is not set.
        /// </summary>
        private string fileName; // temporary saving object with info
   
        public RecipeUndoableCommandArgs RecipeUndoableCommandArgs
        {
            get{return args;}
        }

        /// <summary>
        /// Remove commands snapshot here, while the objects still exist in the service, because the
        /// first redo deletes them and undo later needs the saved copy to recreate them.
        /// </summary>
        public RecipeUndoableCommand(RecipeUndoableCommandArgs args)
            : base(null)
        {
            this.args = args;

            if (args.Action == UndoableAction.Remove)
            {
                PrepareSerializableData();
            }
        }

        protected override void ConcreteRedo()
        {
            // Redo repeats the recorded action: Add restores from the snapshot, Remove deletes,
            // and Set applies newValue.
            switch (args.Action)
            {
                case UndoableAction.Add:
                    Add();
                    break;
                case UndoableAction.Remove:
                    Delete();
                    break;
                case UndoableAction.Set:
                    SetProperty(args.newValue, false);
                    break;
            }              
        }

        /// <summary>
        /// Undo runs the inverse action; isUndo true makes ingredient updates take the old values
        /// of dependent items.
        /// </summary>
        protected override void ConcreteUndo()
        {
            switch (args.Action)
            {
                case UndoableAction.Add:
                    Delete();
                    break;
                case UndoableAction.Remove:
                    Add();
                    break;
                case UndoableAction.Set:
                    SetProperty(args.oldValue, true);
                    break;
            }
        }

        private void Add()
        {
            // File.Exists returns false for a null path, so when no snapshot exists, for example
            // on the first redo of an Add command, nothing is restored.
            if (File.Exists(fileName))
            {
                switch (args.RecipeObjectType)
                {
                    case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                        AddFamilies();
                        break;
                    case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                        AddGroups();
                        break;
                    case RecipeEnums.RecipeObjectTypes.Ingredient:
                        AddIngredients();
                        break;
                    case RecipeEnums.RecipeObjectTypes.Recipe:
                        AddRecipes();
                        break;
                    default:
                        break;
                }
            }
        }

        private void AddFamilies()
        {
            // Nothing is restored if the content is not a dictionary or lacks the Families key.
            // Entries that are not dictionaries are skipped, and a missing or empty list still
            // calls the service with an empty list.
            var fileContent = JsonHelper.Deserialize(File.ReadAllText(fileName)) as Dictionary<string,object>;
            if (fileContent == null)
                return;

            object familiesObject;

            if(!fileContent.TryGetValue("Families", out familiesObject))
                return;

            var familiesList = familiesObject as IList<object>;
            var lstFamily = new List<IDictionary<string, object>>();
            if (familiesList != null && familiesList.Count > 0)
            {
                foreach (var item in familiesList)
                {
                    var familyDict = item as IDictionary<string, object>;
                    if (familyDict != null)
                    {
                        lstFamily.Add(familyDict);
                    }
                }
            }            
            args.RecipeService.AddRecipeFamilies(lstFamily);

            // Only Add commands discard the file after restoring, since their next undo writes a
            // fresh snapshot. A Remove command keeps its constructor snapshot for every later
            // undo.
            if (args.Action == UndoableAction.Add)
            {
                File.Delete(fileName);
                --tempFileID;
            }
        }

        private void AddGroups()
        {
            // Same steps as AddFamilies, reading the Groups key written by
            // GroupSaveToTemporaryLocation.
            var fileContent = JsonHelper.Deserialize(File.ReadAllText(fileName)) as Dictionary<string, object>;
            if (fileContent == null)
                return;

            object groupsObject;

            if (!fileContent.TryGetValue("Groups", out groupsObject))
                return;

            var groupsList = groupsObject as IList<object>;
            var lstGroup = new List<IDictionary<string, object>>();
            if (groupsList != null && groupsList.Count > 0)
            {
                foreach (var item in groupsList)
                {
                    var groupDict = item as IDictionary<string, object>;
                    if (groupDict != null)
                    {
                        lstGroup.Add(groupDict);
                    }
                }                
            }
            args.RecipeService.AddRecipeGroups(lstGroup, false);

            if (args.Action == UndoableAction.Add)
            {
                File.Delete(fileName);
                --tempFileID;
            }
        }

        private void AddIngredients()
        {
            // Same steps as AddFamilies, reading the Ingredients key written by
            // IngredientSaveToTemporaryLocation.
            var fileContent = JsonHelper.Deserialize(File.ReadAllText(fileName)) as Dictionary<string, object>;
            if (fileContent == null)
                return;

            object ingredientsObject;

            if (!fileContent.TryGetValue("Ingredients", out ingredientsObject))
                return;

            var ingredientsList = ingredientsObject as IList<object>;
            var lstIngredients = new List<IDictionary<string, object>>();
            if (ingredientsList != null && ingredientsList.Count > 0)
            {
                foreach (var item in ingredientsList)
                {
                    var ingredientDict = item as IDictionary<string, object>;
                    if (ingredientDict != null)
                    {
                        lstIngredients.Add(ingredientDict);
                    }
                }
            }
            args.RecipeService.AddRecipeIngredients(lstIngredients);

            if (args.Action == UndoableAction.Add)
            {
                File.Delete(fileName);
                --tempFileID;
            }
        }

        private void AddRecipes()
        {
            var fileContent = JsonHelper.Deserialize(File.ReadAllText(fileName)) as Dictionary<string, object>;
            if (fileContent == null)
                return;

            object recipesObject;

            if (!fileContent.TryGetValue("Recipes", out recipesObject))
                return;

            // The Recipes value is the two-element list written by RecipeSaveToTemporaryLocation:
            // first the recipe save dictionaries, then the recipe values keyed by recipe ID.
            var recipeList = recipesObject as IList<object>;
            var recipeParamDic = new Dictionary<int, Dictionary<string, string>>();
            var lstRecipes = new List<IDictionary<string, object>>();
              
            if(recipeList!=null && recipeList.Count > 0 )
            {
                foreach (var item in recipeList)
                {
                    if (item != null)
                    {
                        // The nested list holds the saved recipes, and each of its dictionaries
                        // goes to lstRecipes; continue keeps it from also being read as recipe
                        // values.
                        var recipeDicList = item as List<object>;
                        if (recipeDicList != null)
                        {
                            foreach (var dictObj in recipeDicList)
                            {
                                var iDict = dictObj as IDictionary<string, object>;
                                if (iDict != null)
                                {
                                    lstRecipes.Add(iDict);
                                }
                            }
                            continue;
                        }
                        // Any other dictionary is read as recipe values: each key is a recipe ID
                        // and each value maps names to values converted to strings. Example:
                        // {"7":{"Sugar":10}} yields recipeParamDic[7] = {"Sugar":"10"}. Keys that
                        // don't parse as integers are dropped, and the same ID appearing twice
                        // makes Dictionary.Add throw.
                        var recipeDic = item as IDictionary<string, object>;
                        if (recipeDic == null)
                            continue;

                        foreach (var param in recipeDic)
                        {
                            var paramValue = new Dictionary<string, string>();
                            var paramDic = param.Value as IDictionary<string, object>;
                            if (paramDic != null)
                            {
                                foreach (var paramItem in paramDic)
                                {
                                    paramValue.Add(paramItem.Key, paramItem.Value.ToString());
                                }
                            }

                            int recipeId;
                            if (Int32.TryParse(param.Key, out recipeId))
                            {
                                recipeParamDic.Add(recipeId, paramValue);
                            }
                        }
                    }
                }
                // Unlike the other kinds, the service call and the file deletion happen only when
                // the Recipes list has entries.
                args.RecipeService.AddRecipes(lstRecipes, recipeParamDic);

                if (args.Action == UndoableAction.Add)
                {
                    File.Delete(fileName);
                    --tempFileID;
                }
            }
        }

        private void Delete()
        {
            // IDs come from the first model list that is set, checked in the order families,
            // groups, ingredients, recipes, so one command handles one kind.
            var familyIds = new List<int>();
            var groupIds = new List<int>();
            var ingredientIds = new List<string>();
            var recipeIds = new List<int>();

            if (args.RecipeFamilyModels != null)
            {
                foreach (RecipeFamilyUndoRedoModel familyModel in args.RecipeFamilyModels)
                    familyIds.Add(familyModel.RecipeFamilyID);
            }
            else if (args.RecipeGroupModels != null)
            {
                foreach (RecipeGroupUndoRedoModel groupModel in args.RecipeGroupModels)
                {
                    familyIds.Add(groupModel.RecipeFamilyID);
                    groupIds.Add(groupModel.RecipeGroupID);
                }
            }
            else if (args.RecipeIngredientModels != null)
            {
                foreach (RecipeIngredientUndoRedoModel ingredientModel in args.RecipeIngredientModels)
                {
                    familyIds.Add(ingredientModel.RecipeFamilyID);
                    groupIds.Add(ingredientModel.RecipeGroupID);
                    ingredientIds.Add(ingredientModel.RecipeIngredientName);
                }
            }
            else if (args.RecipeModels != null)
            {
                foreach (RecipeUndoRedoModel recipeModel in args.RecipeModels)
                {
                    familyIds.Add(recipeModel.RecipeFamilyID);
                    groupIds.Add(recipeModel.RecipeGroupID);
                    recipeIds.Add(recipeModel.RecipeID);
                }
            }

            // An Add command snapshots here, right before removal, so the following redo can
            // recreate the objects; Remove commands already did this in the constructor.
            if (args.Action == UndoableAction.Add)
                PrepareSerializableData();

            switch (args.RecipeObjectType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    args.RecipeService.RemoveRecipeFamilies(familyIds);
                    break;
                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    // Groups, ingredients and recipes are removed under one parent only, the
                    // family and group of the first model; FirstOrDefault gives 0 for an empty
                    // list.
                    args.RecipeService.RemoveRecipeGroups(familyIds.FirstOrDefault(), groupIds);
                    break;
                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    args.RecipeService.RemoveIngredients(familyIds.FirstOrDefault(), groupIds.FirstOrDefault(), ingredientIds);
                    break;
                case RecipeEnums.RecipeObjectTypes.Recipe:
                    args.RecipeService.RemoveRecipes(familyIds.FirstOrDefault(), groupIds.FirstOrDefault(), recipeIds);
                    break;
                default:
                    break;
            }
        }

        private void FamilySaveToTemporaryLocation()
        {
            try
            {
                // The static flag is on only while the save dictionaries are built and written;
                // finally turns it off again even if a lookup or the write throws.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var savedList = new List<IDictionary<string, object>>();
                foreach (RecipeFamilyUndoRedoModel recipeFamilyModel in args.RecipeFamilyModels)
                {
                    var recipeFamily = args.RecipeService.FindRecipeFamilyByID(recipeFamilyModel.RecipeFamilyID);
                    savedList.Add(recipeFamily.GetSaveDictionary());
                }
               
                // The counter advances before the directory check, so a missing temp directory
                // still uses up a number and leaves fileName unchanged.
                ++tempFileID;
                if (ProjectPaths.TempDirectoryName == null)
                    return;

                // FileMode.Create makes or truncates the file. The stream only yields the full
                // path for fileName and is closed before WriteAllText opens the file again.
                // Example: counter 3 gives 3Recipe.dat in the temp directory.
                using (var fs = File.Open(ProjectPaths.TempDirectoryName + @"\" + tempFileID + "Recipe.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    fileName = fs.Name;
                }
                // Wrapped under the Families key that AddFamilies looks up.
                var valuesForFamilies = new Dictionary<string, object>{{"Families",savedList }};
                File.WriteAllText(fileName, JsonHelper.Serialize(valuesForFamilies,false));
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void GroupSaveToTemporaryLocation()
        {
            try
            {
                // Same steps as FamilySaveToTemporaryLocation, writing under the Groups key read
                // by AddGroups.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var savedList = new List<IDictionary<string, object>>();
                foreach (RecipeGroupUndoRedoModel groupModel in args.RecipeGroupModels)
                {
                    var recipeGroup = args.RecipeService.FindRecipeGroupByID(groupModel.RecipeGroupID, groupModel.RecipeFamilyID);
                    savedList.Add(recipeGroup.GetSaveDictionary());
                }

                ++tempFileID;
                if (ProjectPaths.TempDirectoryName == null)
                    return;

                using (var fs = File.Open(ProjectPaths.TempDirectoryName + @"\" + tempFileID + "Recipe.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    fileName = fs.Name;
                }
                var valuesForGroups = new Dictionary<string, object> { { "Groups", savedList } };
                File.WriteAllText(fileName, JsonHelper.Serialize(valuesForGroups, false));
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void IngredientSaveToTemporaryLocation()
        {
            try
            {
                // Same steps as FamilySaveToTemporaryLocation, writing under the Ingredients key
                // read by AddIngredients.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var savedList = new List<IDictionary<string, object>>();
                foreach (RecipeIngredientUndoRedoModel ingredientModel in args.RecipeIngredientModels)
                {
                    var ingredient = args.RecipeService.FindIngredientByName(ingredientModel.RecipeIngredientName, ingredientModel.RecipeFamilyID, ingredientModel.RecipeGroupID);
                    savedList.Add(ingredient.GetSaveDictionary());
                }

                ++tempFileID;
                if (ProjectPaths.TempDirectoryName == null)
                    return;

                using (var fs = File.Open(ProjectPaths.TempDirectoryName + @"\" + tempFileID + "Recipe.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    fileName = fs.Name;
                }
                var valuesForIngredients = new Dictionary<string, object> { { "Ingredients", savedList } };
                File.WriteAllText(fileName, JsonHelper.Serialize(valuesForIngredients, false));
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void PrepareSerializableData()
        {
            // Picks the snapshot writer for the object kind; other kinds, such as the recipe
            // control, get no snapshot and fileName stays as it was.
            switch (args.RecipeObjectType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    FamilySaveToTemporaryLocation();
                    break;
                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    GroupSaveToTemporaryLocation();
                    break;
                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    IngredientSaveToTemporaryLocation();
                    break;
                case RecipeEnums.RecipeObjectTypes.Recipe:
                    RecipeSaveToTemporaryLocation();
                    break;
                default:
                    break;
            }
        }

        private void RecipeSaveToTemporaryLocation()
        {
            try
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var savedList = new List<IDictionary<string, object>>();
                foreach (RecipeUndoRedoModel recipeModel in args.RecipeModels)
                {
                    var recipe = args.RecipeService.FindRecipeByID(recipeModel.RecipeID, recipeModel.RecipeFamilyID, recipeModel.RecipeGroupID);
                    savedList.Add(recipe.GetSaveDictionary());
                }
                // Recipes are stored as a list of the save dictionaries followed by
                // args.RecipeValues, which AddRecipes tells apart by type: a list versus a
                // dictionary.
                var valuesForFamilies = new List<object> {savedList, args.RecipeValues};

                ++tempFileID;
                if (ProjectPaths.TempDirectoryName == null)
                    return;

                using (var fs = File.Open(ProjectPaths.TempDirectoryName + @"\" + tempFileID + "Recipe.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    fileName = fs.Name;
                }
                var recipeValues = new Dictionary<string, object> { { "Recipes", valuesForFamilies } };
                File.WriteAllText(fileName, JsonHelper.Serialize(recipeValues, false));
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void SetProperty(object value, bool isUndo)
        {
            switch (args.RecipeObjectType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeControl:
                    SetPropertyForRecipeControl(value);
                    break;
                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    SetPropertyForRecipeFamily(value);
                    break;
                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    SetPropertyForRecipeGroup(value);
                    break;
                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    SetPropertyForIngredient(value, isUndo);
                    break;
                case RecipeEnums.RecipeObjectTypes.Recipe:
                    SetPropertyForRecipe(value);
                    break;
                default:
                    break;
            }
        }

        private void SetPropertyForIngredient(object value, bool isUndo)
        {
            if (args.RecipeIngredientModels != null && args.RecipeIngredientModels.Count > 0)
            {
                foreach (RecipeIngredientUndoRedoModel ingredientModel in args.RecipeIngredientModels)
                {
                    IIngredient ingredient;
                    if (args.PropertyName == "Name")
                    {
                        // Renames find the ingredient by the name it has now. When applying
                        // newValue that name is oldValue, and when applying oldValue it is
                        // newValue. The test compares references, which works because redo and
                        // undo pass args.newValue or args.oldValue itself.
                        object oldValue = value != args.oldValue ? args.oldValue : args.newValue;
                        ingredient = args.RecipeService.FindIngredientByName(oldValue.ToString(), ingredientModel.RecipeFamilyID, ingredientModel.RecipeGroupID);
                        if (ingredient == null)
                            return;
                        ingredient.Name = value.ToString();
                        args.EventAggregator.GetEvent<RecipeIngredientPropertyChanged>()
                            .Publish(new Tuple<string, int, int, string>(ingredient.Name, ingredientModel.RecipeFamilyID, ingredientModel.RecipeGroupID, args.PropertyName));
                        // Only the first model is renamed, since the method returns after it.
                        return;
                    }
                    else
                    {
                        // Other properties look up the ingredient by the model's stored name and
                        // skip models whose ingredient is not found.
                        ingredient = args.RecipeService.FindIngredientByName(ingredientModel.RecipeIngredientName, ingredientModel.RecipeFamilyID, ingredientModel.RecipeGroupID);
                        if (ingredient == null)
                            continue;

                        UpdateIngredientProperty(ingredient, args.PropertyName, value);
                       
                        bool hasRecipeValueProperties = false;
                        // Dependent items are extra changes recorded with the main one.
                        // Recipe-value items carry a recipe ID as PropertyName and set that
                        // recipe's value for this ingredient, while the rest are set as ingredient
                        // properties. A recipe-value item whose name isn't an integer is ignored.
                        foreach (var undoItem in args.RecipeUndoDependedItems)
                        {
                            if (undoItem.IsRecipeValue)
                            {
                                int recipeId;
                                if (Int32.TryParse(undoItem.PropertyName.ToString(), out recipeId))
                                {
                                    args.RecipeService.UndoRedoRecipeValues(
                                        ingredientModel.RecipeFamilyID,
                                        ingredientModel.RecipeGroupID,
                                        recipeId,
                                        ingredient.Name,
                                        isUndo ? undoItem.OldValue.ToString() : undoItem.NewValue.ToString()
                                    );
                                    hasRecipeValueProperties = true;
                                }
                            }
                            else
                            {
                                UpdateIngredientProperty(ingredient, undoItem.PropertyName.ToString(), isUndo ? undoItem.OldValue : undoItem.NewValue);
                            }
                        }

                        // The update event is raised once after all dependent values of this
                        // ingredient, not once per recipe.
                        if (hasRecipeValueProperties)
                        {
                            args.RecipeService.RaiseEventForUpdateRecipeValue(
                                ingredientModel.RecipeFamilyID,
                                ingredientModel.RecipeGroupID,
                                0,
                                ingredient.Name
                            );
                        }

                        // Published with the model's stored name rather than ingredient.Name.
                        args.EventAggregator.GetEvent<RecipeIngredientPropertyChanged>()
                          .Publish(new Tuple<string, int, int, string>(ingredientModel.RecipeIngredientName, ingredientModel.RecipeFamilyID, ingredientModel.RecipeGroupID, args.PropertyName));                        
                    }
                }
            }
        }

        private void UpdateIngredientProperty(IIngredient ingredient, string propertyName, object value)
        {
            // Adjusts the value to the ingredient's current state before setting it. InputMin and
            // InputMax become empty when the range is not enabled, and OverwriteInputRange is
            // forced false for non-numeric variable types. Example: with OverwriteInputRange true,
            // restoring InputMin 5 writes an empty string, so the order of dependent items affects
            // the result.
            object propertyValue = value;
            switch (propertyName)
            {
                case "InputMin":
                case "InputMax":
                    if (!IsMinMaxEnabled(ingredient))
                        propertyValue = string.Empty;
                    break;
                case "OverwriteInputRange":
                    if (!args.RecipeService.IsNumericVariableType(args.RecipeService.GetVariableType(ingredient.VariableType)))
                        propertyValue = false;
                    break;
                default:
                    break;
            }
            UpdateProperty(ingredient, propertyName, propertyValue, true);
        }

        private bool IsMinMaxEnabled(IIngredient ingredient)
        {
            // Min and max are enabled only for numeric variable types whose input range is not
            // overwritten.
            return
                    !ingredient.OverwriteInputRange &&
                    args.RecipeService.IsNumericVariableType(
                        args.RecipeService.GetVariableType(ingredient.VariableType));
        }

        private void SetPropertyForRecipe(object value)
        {
            if (args.RecipeModels != null && args.RecipeModels.Count > 0)
            {
                foreach (RecipeUndoRedoModel recipeModel in args.RecipeModels)
                {
                    IPropertyObject recipe = null;
                    if (args.PropertyName == "Name")
                    {
                        IRecipe foundRecipe = args.RecipeService.FindRecipeByID(recipeModel.RecipeID, recipeModel.RecipeFamilyID, recipeModel.RecipeGroupID);
                        if (foundRecipe == null)
                            return;
                        // The old name is read before the rename so RecipeNameChangedEvent can
                        // carry both names.
                        string oldName = foundRecipe.Name;
                        foundRecipe.Name = value.ToString();
                        args.EventAggregator.GetEvent<RecipeViewPropertyChanged>()
                        .Publish(new Tuple<int,int, int, string>
                        (recipeModel.RecipeID,recipeModel.RecipeFamilyID, recipeModel.RecipeGroupID, args.PropertyName));
                        args.EventAggregator.GetEvent<RecipeNameChangedEvent>()
                              .Publish(new RecipeNameChangedArgs() { familyId = recipeModel.RecipeFamilyID, GroupId = recipeModel.RecipeGroupID, OldName = oldName, NewName = foundRecipe.Name });
                        // Only the first model is renamed; other properties below apply to every
                        // model whose recipe is found.
                        return;
                    }
                    else
                    {
                        recipe = args.RecipeService.FindRecipeByID(recipeModel.RecipeID, recipeModel.RecipeFamilyID, recipeModel.RecipeGroupID);
                        if (recipe == null)
                            continue;
                        UpdateProperty(recipe, args.PropertyName, value, true);
                        args.EventAggregator.GetEvent<RecipeViewPropertyChanged>()
                          .Publish(new Tuple<int, int, int, string>(recipeModel.RecipeID, recipeModel.RecipeFamilyID, recipeModel.RecipeGroupID, args.PropertyName));
                    }
                }
            }
        }

        private void SetPropertyForRecipeControl(object value)
        {
            // The recipe control is a single object on the service, so no model list is consulted.
            IPropertyObject recipeControl = args.RecipeService.RecipeControl;
            UpdateProperty(recipeControl, args.PropertyName, value, true);
            args.EventAggregator.GetEvent<RecipeItemPropertyChanged>().Publish(args.PropertyName);
        }

        private void SetPropertyForRecipeFamily(object value)
        {
            // Only the first family model is used, and neither branch publishes an event.
            var recipeModel = args.RecipeFamilyModels.FirstOrDefault();
            if (recipeModel != null)
            {
                IRecipeFamily recipeFamily = args.RecipeService.FindRecipeFamilyByID(recipeModel.RecipeFamilyID);
                if (recipeFamily != null)
                {
                    if (args.PropertyName == "Name")
                    {
                        recipeFamily.Name = value.ToString();
                    }
                    else
                    {
                        UpdateProperty(recipeFamily, args.PropertyName, value, true);
                    }
                }
            }
        }

        private void SetPropertyForRecipeGroup(object value)
        {
            var groupModel = args.RecipeGroupModels.FirstOrDefault();
            if (groupModel != null)
            {
                IRecipeGroup recipeGroup = args.RecipeService.FindRecipeGroupByID(groupModel.RecipeGroupID, groupModel.RecipeFamilyID);
                if (recipeGroup != null)
                {
                    // Both branches publish RecipeFamilyPropertyChanged with the group and family
                    // IDs; Name is set directly, and other properties go through UpdateProperty.
                    if (args.PropertyName == "Name")
                    {
                        recipeGroup.Name = value.ToString();
                        args.EventAggregator.GetEvent<RecipeFamilyPropertyChanged>()
                            .Publish(new Tuple<int, int, string>(groupModel.RecipeGroupID, groupModel.RecipeFamilyID, args.PropertyName));
                    }
                    else
                    {
                        UpdateProperty(recipeGroup, args.PropertyName, value, true);
                        args.EventAggregator.GetEvent<RecipeFamilyPropertyChanged>()
                            .Publish(new Tuple<int, int, string>(groupModel.RecipeGroupID, groupModel.RecipeFamilyID, args.PropertyName));
                    }
                }
            }
        }
    }
}
