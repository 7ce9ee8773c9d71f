using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Services.Recipe.ApplicationLimit;

namespace Bellero.DomainLayer.Interface.Services.Recipe
{
    /// <summary>
    /// Defines members for Recipe features
    /// </summary>
    public interface IRecipeService : IServiceBase, IEventHandler, System.IDisposable, ICodeGenerateService, IQueryProvider
    {
        /// <summary>
        /// Gets the recipe control
        /// </summary>
        IRecipeControl RecipeControl { get; }

        /// <summary>
        /// Gets the list of recipe families
        /// </summary>
        IEnumerable<IRecipeFamily> RecipeFamilies { get; }

        /// <summary>
        /// Gets the recipe application limit for data count & child count
        /// </summary>
        IRecipeApplicationLimit RecipeApplicationLimit { get; }

        /// <summary>
        /// Adds Recipe Families
        /// </summary>
        /// <param name="familiesData">families data</param>
        void AddRecipeFamilies(List<IDictionary<string, object>> familiesData);

        /// <summary>
        /// Adds Recipe Groups
        /// </summary>
        /// <param name="groupsData">groups data</param>
        void AddRecipeGroups(List<IDictionary<string, object>> groupsData, bool isInternalCall = false);

        /// <summary>
        /// Adds Recipe Ingredients
        /// </summary>
        /// <param name="ingredientsData">ingredients are list of key-value pairs</param>
        void AddRecipeIngredients(List<IDictionary<string, object>> ingredientsData);

        /// <summary>
        /// Adds Recipe
        /// </summary>
        /// <param name="recipesData">recipes data</param>
        /// <param name="recipeDictionary">recipe value suggestion dictionary</param>
        void AddRecipes(List<IDictionary<string, object>> recipesData, Dictionary<int, Dictionary<string, string>> recipeDictionary);

        /// <summary>
        /// Get the bind location data
        /// </summary>
        /// <param name="ingredientName">ingredient name</param>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <returns>cloned(csv, binding expression) value</returns>
        Dictionary<string, object> GetBindingData(string ingredientName, int familyID, int groupID);

        /// <summary>
        /// Gets binding Dictionary from source
        /// </summary>
        /// <param name="expression">source expression</param>
        /// <returns>binding dictionary</returns>
        IDictionary<string, object> GetBindingDictionary(string expression);

        /// <summary>
        /// Get the binding expression, name
        /// </summary>
        /// <param name="propertyString">property string</param>
        /// <param name="mode">binding mode</param>
        /// <param name="fallbackValue">fallback value</param>
        /// <param name="recipeType">recipe type</param>
        /// <param name="ingredient">ingredient</param>
        /// <returns>binding expression info</returns>
        IDictionary<string, object> GetBindingDictionary(string propertyString, string mode, IPropertyValue fallbackValue, string recipeType, IIngredient ingredient);

        /// <summary>
        /// Get the selected values for recipe control datalocation property
        /// </summary>
        /// <returns>selected values of the recipe control datalocation property</returns>
        IDictionary<string, object> GetDBDataLocationValues();

        /// <summary>
        /// Gets the count of recipe ingredient folder
        /// </summary>
        /// <returns>Returns the maximum recipe ingredient count</returns>
        int GetMaxRecipeIngredients();

        /// <summary>
        /// Gets the count of recipe folder
        /// </summary>
        /// <returns>Returns the maximum recipe count</returns>
        int GetMaxRecipes();

        /// <summary>
        /// Gets the count of recipe data
        /// </summary>
        /// <returns>Returns the maximum recipe data count</returns>
        int GetMaxRecipeTotalDataCount();

        /// <summary>
        /// Gets recipe control binding info
        /// </summary>
        /// <returns>binding data</returns>
        Dictionary<string, object> GetRecipeControlBindingInfo();

        /// <summary>
        /// Gets Variable model by given value property
        /// </summary>
        /// <param name="valueProperty">value property</param>
        /// <returns>Variable model</returns>
        Models.Variable.IVariable GetVariable(IProperty valueProperty);

        /// <summary>
        /// Get variable type by the given value property
        /// </summary>
        /// <param name="valueProperty">value property</param>
        /// <returns>variable type</returns>
        VariableTypes GetVariableType(IProperty valueProperty);

        /// <summary>
        /// Checks whetherthe variable type is numeric type or not
        /// </summary>
        /// <param name="variableType">variable type</param>
        /// <returns>whether the variable type is numeric type or not</returns>
        bool IsNumericVariableType(VariableTypes variableType);

        /// <summary>
        /// Whether feedback item is invalid
        /// </summary>
        /// <param name="item">recipe feedback item</param>
        /// <returns>item is invalid or not</returns>
        bool IsInvalidError(Models.Validations.RecipeFeedbackItem item);

        /// <summary>
        /// save recipe file to specified location
        /// </summary>
        /// <param name="downloadPath">saved location</param>
        void Save(string downloadPath);

        /// <summary>
        /// Sets the count of recipe ingredient folder
        /// </summary>
        /// <param name="count">the count of recipe ingredient folder</param>
        void SetMaxRecipeIngredients(int count);

        /// <summary>
        /// Sets the maximum recipe folder count
        /// </summary>
        /// <param name="count">the count of recipe folder</param>
        void SetMaxRecipes(int count);

        /// <summary>
        /// Sets the maximum recipe data folder count
        /// </summary>
        /// <param name="count">the count of recipe data folder</param>
        void SetMaxRecipeTotalDataCount(int count);

        /// <summary>
        /// Perform recipe undo redo
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="recipeID">recipe id</param>
        /// <param name="ingredientName">ingredient name</param>
        /// <param name="newRecipeValue">new recipe value</param>
        void UndoRedoRecipeValues(int familyID, int groupID, int recipeID, string ingredientName, string newRecipeValue);

        /// <summary>
        /// Update the DB DataLocation value for Import/Export settings configuration
        /// </summary>
        /// <param name="property">DB DataLocation property</param>
        void UpdateExportImportDataLocationValue(IProperty property);

        /// <summary>
        /// Creates recipe ingredient
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="index">index for insertion</param>
        /// <param name="name">ingredient name</param>
        /// <returns>Returns the created ingredient</returns>
        IIngredient CreateIngredient(int familyID, int groupID, int index, string name = null);

        /// <summary>
        /// Creates recipe
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="name">recipe name</param>
        /// <returns> created recipe</returns>
        IRecipe CreateRecipe(int familyID, int groupID, string name = null);

        /// <summary>
        /// Creates recipe family
        /// </summary>
        /// <param name="name">family name</param>
        /// <returns>recipe family</returns>
        IRecipeFamily CreateRecipeFamily(string name = null);

        /// <summary>
        /// Creates recipe group
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="name">recipe group name</param>
        /// <returns>recipe group</returns>
        IRecipeGroup CreateRecipeGroup(int familyID, string name = null);

        /// <summary>
        /// Export the recipe family
        /// </summary>
        /// <param name="recipeFamily">recipe family</param>
        /// <param name="folderPath">folder path</param>
        /// <param name="fileExtension">file extension</param>
        /// <param name="delimiter">delimiter</param>
        /// <returns>whether the family is exported or not</returns>
        bool ExportRecipeFamily(IRecipeFamily recipeFamily, string folderPath, string fileExtension, string delimiter);

        /// <summary>
        /// Export the recipe group
        /// </summary>
        /// <param name="recipeGroup">recipe group</param>
        /// <param name="folderPath">file path</param>
        /// <param name="fileName">file name</param>
        /// <param name="fileExtension">file extension</param>
        /// <param name="delimiter">delimiter</param>
        /// <returns>whether the group is exported or not</returns>
        bool ExportRecipeGroup(IRecipeGroup recipeGroup, string folderPath, string fileName, string fileExtension, string delimiter);

        /// <summary>
        /// Imports the recipe family
        /// </summary>
        /// <param name="folderPath">folder path</param>
        /// <param name="family">family</param>
        /// <param name="choice">the importing group behavior</param>
        void ImportRecipeFamily(string folderPath, IRecipeFamily family, RecipeEnums.ImportGroupChoice choice);

        /// <summary>
        /// Imports the Recipe Group
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="family">recipe family</param>
        /// <param name="choice">the importing group behavior</param>
        void ImportRecipeGroup(string fileName, IRecipeFamily family, RecipeEnums.ImportGroupChoice choice);

        /// <summary>
        /// Finds recipe ingredient by name
        /// </summary>
        /// <param name="name">ingredient name</param>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <returns> found recipe ingredient</returns>
        IIngredient FindIngredientByName(string name, int familyID, int groupID);

        /// <summary>
        /// Finds recipe by specified id
        /// </summary>
        /// <param name="id">recipe id</param>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <returns>Returns found recipe</returns>
        IRecipe FindRecipeByID(int id, int familyID, int groupID);

        /// <summary>
        /// Finds recipe by name
        /// </summary>
        /// <param name="name">recipe name</param>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <returns>Returns found recipe</returns>
        IRecipe FindRecipeByName(string name, int familyID, int groupID);

        /// <summary>
        /// Finds recipe family by id
        /// </summary>
        /// <param name="id">recipe family id</param>
        /// <returns>Returns found recipe family</returns>
        IRecipeFamily FindRecipeFamilyByID(int id);

        /// <summary>
        /// Finds recipe family by name
        /// </summary>
        /// <param name="name">recipe family name</param>
        /// <returns>Returns found recipe family</returns>
        IRecipeFamily FindRecipeFamilyByName(string name);

        /// <summary>
        /// Finds recipe group by id
        /// </summary>
        /// <param name="id">recipe group id</param>
        /// <param name="familyID">recipe family id</param>
        /// <returns>Returns found recipe group</returns>
        IRecipeGroup FindRecipeGroupByID(int id, int familyID);

        /// <summary>
        /// Finds recipe group by name
        /// </summary>
        /// <param name="name">recipe group name</param>
        /// <param name="familyID">recipe family id</param>
        /// <returns>Returns found recipe group</returns>
        IRecipeGroup FindRecipeGroupByName(string name, int familyID);

        /// <summary>
        /// Gets the index of recipe ingredient
        /// </summary>
        /// <param name="ingredient">recipe ingredient</param>
        /// <returns>ingredient index</returns>
        int GetIngredientIndex(IIngredient ingredient);

        /// <summary>
        /// Gets variable name from given family id and group id and ingredient name
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="ingredientName">ingredient name</param>
        /// <returns>the variable name</returns>
        string GetVariableNameFromRecipeBinding(int familyID, int groupID, string ingredientName);

        /// <summary>
        /// Insert the recipe ingredient at specified index
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="index">index of ingredient</param>
        /// <param name="name">ingredient name</param>
        /// <returns> created ingredient</returns>
        IIngredient InsertIngredient(int familyID, int groupID, int index, string name = null);

        /// <summary>
        /// updates the recipe ingredient order from current to next order
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="currentOrder">current order</param>
        /// <param name="nextOrder">next order</param>
        void MoveDownIngredientOrder(int familyID, int groupID, int currentOrder, int nextOrder);

        /// <summary>
        /// updates the recipe ingredient order from current to next order
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="currentOrder">current order</param>
        /// <param name="nextOrder">next order</param>
        void MoveUpIngredientOrder(int familyID, int groupID, int currentOrder, int nextOrder);

        /// <summary>
        /// Inserts recipe ingredients into recipe group
        /// </summary>
        /// <param name="ingredientsData">ingredients are list of key-value pairs</param>
        /// <param name="actionType">copywithoutloss or copy</param>
        /// <param name="destinationFamilyID">destination family id</param>
        /// <param name="destinationGroupID">destination group id</param>
        /// <param name="index">insert index</param>
        /// <param name="isInternalCall">internal call</param>
        /// <returns>list of ingredients</returns>
        IEnumerable<IIngredient> InsertIngredients(List<IDictionary<string, object>> ingredientsData, CopyPasteActionType actionType, int destinationFamilyID, int destinationGroupID, int index, bool isInternalCall = false);

        /// <summary>
        /// Pastes the ingredients
        /// </summary>
        /// <param name="ingredientsData">ingredients are list of key-value pairs</param>
        /// <param name="actionType">copy or cut</param>
        /// <param name="destinationFamilyID">destination family id</param>
        /// <param name="destinationGroupID">destination group id</param>
        /// <param name="index">paste index</param>
        /// <param name="isInternalCall">internal call</param>
        /// <returns>list of ingredients</returns>
        IEnumerable<IIngredient> PasteIngredients(List<IDictionary<string, object>> ingredientsData, CopyPasteActionType actionType, int destinationFamilyID, int destinationGroupID, int index, bool isInternalCall = false);

        /// <summary>
        /// Pastes the recipe families
        /// </summary>
        /// <param name="familiesData">families are list of key-value pairs</param>
        /// <param name="actionType">copy or cut</param>
        /// <returns>list of families</returns>
        IEnumerable<IRecipeFamily> PasteRecipeFamilies(List<IDictionary<string, object>> familiesData, CopyPasteActionType actionType);

        /// <summary>
        /// Pastes the recipe groups
        /// </summary>
        /// <param name="groupsData">groups are list of key-value pairs</param>
        /// <param name="actionType">copy or cut</param>
        /// <param name="destinationFamilyID">destination family id</param>
        /// <param name="isInternalCall">internal call</param>
        /// <returns>list of groups</returns>
        IEnumerable<IRecipeGroup> PasteRecipeGroups(List<IDictionary<string, object>> groupsData, CopyPasteActionType actionType, int destinationFamilyID, bool isInternalCall = false);

        /// <summary>
        /// Pastes the recipes
        /// </summary>
        /// <param name="recipesData">recipes are list of key-value pairs</param>
        /// <param name="destinationFamilyID">destination family id</param>
        /// <param name="destinationGroupID">destination group id</param>
        /// <param name="isInternalCall">internal call</param>
        /// <returns>list of recipes</returns>
        IEnumerable<IRecipe> PasteRecipes(List<IDictionary<string, object>> recipesData, int destinationFamilyID, int destinationGroupID, bool isInternalCall = false);

        /// <summary>
        /// Raises the adding recipe families event
        /// </summary>
        /// <param name="newRecipeFamilies">new recipe family list</param>
        void RaiseEventForAddedRecipeFolders(IEnumerable<IRecipeFamily> newRecipeFamilies);

        /// <summary>
        /// Raises adding groups event
        /// </summary>
        /// <param name="newRecipeGroup">new recipe group list</param>
        void RaiseEventForAddedRecipeGroups(IEnumerable<IRecipeGroup> newRecipeGroup);

        /// <summary>
        /// Raise for removed recipe folders
        /// </summary>
        /// <param name="deletedFamilies">deleted recipe families</param>
        void RaiseEventForRemovedRecipeFolders(IEnumerable<string> deletedFamilies);

        /// <summary>
        /// Raises when recipe groups are removed
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="removedGroups">removed groups</param>
        void RaiseEventForRemovedRecipeGroups(int familyID, IEnumerable<string> removedGroups);

        /// <summary>
        /// Send recipe folder remove message
        /// </summary>
        /// <param name="deletedFamilies">deleted families</param>
        void RaiseEventForRemovingRecipeFolders(IEnumerable<int> deletedFamilies);

        /// <summary>
        /// Send recipe group remove message
        /// </summary>
        /// <param name="familyID">family id</param>
        /// <param name="deletedGroups">deleted groups</param>
        void RaiseEventForRemovingRecipeGroups(int familyID, IEnumerable<int> deletedGroups);

        /// <summary>
        /// Removes recipe ingredients
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="ingredientNames">ingredient name</param>
        void RemoveIngredients(int familyID, int groupID, ICollection<string> ingredientNames);

        /// <summary>
        /// Removes recipe famiy/families
        /// </summary>
        /// <param name="ids">Removing recipe family ids</param>
        void RemoveRecipeFamilies(ICollection<int> ids);

        /// <summary>
        /// Removes recipe group/groups
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupIds">removing group ids</param>
        void RemoveRecipeGroups(int familyID, ICollection<int> groupIds);

        /// <summary>
        /// Removes recipe/recipes
        /// </summary>
        /// <param name="familyID">recipe family id</param>
        /// <param name="groupID">recipe group id</param>
        /// <param name="recipeIds">recipe ids</param>
        void RemoveRecipes(int familyID, int groupID, ICollection<int> recipeIds);
        /// <summary>
        /// Raises the event that reports a change to one recipe value, identified by family id,
        /// group id, recipe id and the name of the changed entry. Together with
        /// UndoRedoRecipeValues, the value is addressed through the same family, group and recipe
        /// ids used by the Find and Remove methods, so those ids are the only way to locate the
        /// value; an id that matches no family, group or recipe gives nothing to point the event
        /// at. The method takes the ids rather than model objects, which keeps callers that hold
        /// only ids, such as undo and redo, from needing to look the recipe up first. The name is
        /// kept as a string because ingredients in this service are found by name inside a group
        /// (see FindIngredientByName and RemoveIngredients), so a renamed ingredient must be
        /// reported with the name it has at the time of the call. Callers that change several
        /// values raise this once per value, since the signature carries a single recipe id and a
        /// single name.
        /// </summary>
        void RaiseEventForUpdateRecipeValue(int familyId, int groupId, int recipeId, string name);
    }
}
