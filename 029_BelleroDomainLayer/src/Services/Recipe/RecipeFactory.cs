/*
 * Builds recipe-domain objects (ingredients, recipes, recipe families, recipe groups and a recipe
 * control) in four ways: blank from shared defaults, as copies of existing objects, from database
 * records, and from imported key/value dictionaries. Each object starts from
 * propertyFactory.SharedDefaults for its object type and receives the script service and event
 * publisher, and all except the recipe control also receive this factory. The constructor must
 * therefore run before any Create or Clone call. The dictionary import methods read IDs and names
 * from the data and hand the name and source ID back through ref parameters. They also append
 * nested child dictionaries (groups, recipes, ingredients) or resolved recipe values to
 * caller-supplied lists for the caller to process next.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.Recipe;
using Bellero.ScriptServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Recipe
{
    using Recipe = Bellero.DomainLayer.Models.Recipe.Recipe;

    [Serializable()]
    class RecipeFactory : IRecipeFactory
    {
        /// <summary>
        /// These three fields are static, so every RecipeFactory instance shares them and each
        /// constructor call replaces them for all instances; _propFactory below belongs to the
        /// instance.
        /// </summary>
        static IRecipePropertyFactory propertyFactory;
        static IEventPublisher publisher;
        static IScriptAccessService script;
        IPropertyFactory _propFactory;

        public RecipeFactory(IRecipePropertyFactory _propertyFactory, IScriptAccessService _script, IEventPublisher _publisher, IPropertyFactory propFactory)
        {
            propertyFactory = _propertyFactory;
            script = _script;
            publisher = _publisher;
            _propFactory = propFactory;
        }

        /// <summary>
        /// Makes the copy in three steps: a new ingredient is built on the shared defaults, the
        /// properties the property factory reads from the source are laid over it, and then the
        /// name is copied.
        /// </summary>
        public IIngredient CloneIngredient(IIngredient ingredient)
        {
            Ingredient newIngredient = new Ingredient(propertyFactory.SharedDefaults(RecipeObjectTypes.Ingredient), this, script, publisher);
            newIngredient.SetProperties(propertyFactory.GetIngredientProperties(ingredient));
            newIngredient.Name = ingredient.Name;
            return newIngredient;
        }

        /// <summary>
        /// Same three steps as CloneIngredient; only the object type and the property reader
        /// differ.
        /// </summary>
        public IRecipe CloneRecipe(IRecipe recipe)
        {
            Recipe newRecipe = new Recipe(propertyFactory.SharedDefaults(RecipeObjectTypes.Recipe), this, script, publisher);
            newRecipe.SetProperties(propertyFactory.GetRecipeProperties(recipe));
            newRecipe.Name = recipe.Name;
            return newRecipe;
        }

        /// <summary>
        /// Same three steps as CloneIngredient, for a recipe family.
        /// </summary>
        public IRecipeFamily CloneRecipeFamily(IRecipeFamily recipeFamily)
        {
            RecipeFamily newRecipeFamily = new RecipeFamily(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeFamily), this, script, publisher);
            newRecipeFamily.SetProperties(propertyFactory.GetRecipeFamilyProperties(recipeFamily));
            newRecipeFamily.Name = recipeFamily.Name;
            return newRecipeFamily;
        }

        /// <summary>
        /// Same three steps as CloneIngredient, for a recipe group.
        /// </summary>
        public IRecipeGroup CloneRecipeGroup(IRecipeGroup recipeGroup)
        {
            RecipeGroup newGroup = new RecipeGroup(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeGroup), this, script, publisher);
            newGroup.SetProperties(propertyFactory.GetRecipeGroupProperties(recipeGroup));
            newGroup.Name = recipeGroup.Name;
            return newGroup;
        }

        /// <summary>
        /// A blank ingredient carrying only the shared defaults; unlike CreateRecipe,
        /// CreateRecipeFamily and CreateRecipeGroup, no ID is assigned.
        /// </summary>
        public IIngredient CreateIngredient()
        {
            return new Ingredient(propertyFactory.SharedDefaults(RecipeObjectTypes.Ingredient), this, script, publisher);
        }

        /// <summary>
        /// Imports one ingredient from a dictionary. name is always reset to empty first. When a
        /// Name entry exists, name becomes that entry if it is a string, or null otherwise. On null
        /// data nothing else happens and null is returned. When a Children entry exists, the recipe
        /// values it resolves are appended to copiedRecipeValues, which must then be non-null.
        /// </summary>
        public IIngredient CreateIngredientFromData(IDictionary<string, object> data, int destinationFamilyID, int destinationGroupID, List<IRecipeValue> copiedRecipeValues, IRecipeService recipeService, ref string name)
        {
            int groupID = 0;
            int familyID = 0;
            name = String.Empty;
            Ingredient importedIngredient = null;
            if (data != null)
            {
                object foundData;
                if (data.TryGetValue("FamilyID", out foundData))
                {
                    // int.TryParse leaves familyID at 0 when the text is not an integer, and the
                    // fallback below treats that the same as a missing entry.
                    int.TryParse(foundData.ToString(), out familyID);
                }
                if (data.TryGetValue("GroupID", out foundData))
                {
                    int.TryParse(foundData.ToString(), out groupID);
                }
                if (data.TryGetValue("Name", out foundData))
                {
                    name = foundData as string;
                }
                importedIngredient = new Ingredient(propertyFactory.SharedDefaults(RecipeObjectTypes.Ingredient), this, script, publisher);
                // A positive ID from the data wins, while zero or a negative value falls back to
                // the destination. For example, FamilyID "0" with destinationFamilyID 7 gives 7,
                // and FamilyID "3" gives 3.
                importedIngredient.FamilyID = ((familyID > 0) ? familyID : destinationFamilyID);
                importedIngredient.GroupID = ((groupID > 0) ? groupID : destinationGroupID);
                // Runs after FamilyID and GroupID are set and before the recipe values are
                // gathered.
                importedIngredient.FromDictionary(data,_propFactory);
                // Recipe values are resolved against the destination family and group, not against
                // the IDs read from data.
                CreateRecipeValuesFromData(data, copiedRecipeValues, destinationFamilyID, destinationGroupID, recipeService);
            }
            return importedIngredient;
        }

        /// <summary>
        /// Only the ID is set; every property stays at the shared defaults.
        /// </summary>
        public IRecipe CreateRecipe(int id)
        {
            return new Recipe(propertyFactory.SharedDefaults(RecipeObjectTypes.Recipe), this, script, publisher) { ID = id };
        }

        public IRecipeControl CreateRecipeControl()
        {
            // Unlike the other objects, a recipe control is built without a reference to this
            // factory.
            return new RecipeControl(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeControl), script, publisher);
        }

        public IRecipeFamily CreateRecipeFamily(int ID)
        {
            return new RecipeFamily(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeFamily), this, script, publisher) { ID = ID };
        }

        /// <summary>
        /// Works like CreateIngredientFromData but also reads ID into the caller's id. id keeps its
        /// incoming value when there is no ID entry and becomes 0 when the entry does not parse. No
        /// recipe values are gathered here.
        /// </summary>
        public IRecipe CreateRecipeFromData(IDictionary<string, object> data, int destinationFamilyID, int destinationGroupID, ref string name, ref int id)
        {
            int groupID = 0;
            int familyID = 0;
            name = string.Empty;
            Recipe importedRecipe = null;
            if (data != null)
            {
                object foundData;
                if (data.TryGetValue("FamilyID", out foundData))
                {
                    int.TryParse(foundData.ToString(), out familyID);
                }

                if (data.TryGetValue("GroupID", out foundData))
                {
                    int.TryParse(foundData.ToString(), out groupID);
                }

                if (data.TryGetValue("Name", out foundData))
                {
                    name = foundData as string;
                }
                if (data.TryGetValue("ID", out foundData))
                {
                    int.TryParse(foundData.ToString(), out id);
                }
                importedRecipe = new Recipe(propertyFactory.SharedDefaults(RecipeObjectTypes.Recipe), this, script, publisher);
                importedRecipe.FamilyID = ((familyID > 0) ? familyID : destinationFamilyID);
                importedRecipe.GroupID = ((groupID > 0) ? groupID : destinationGroupID);
                // The new recipe gets ID -1 whatever the source ID was; the source ID reaches the
                // caller only through id.
                importedRecipe.ID = -1;
                importedRecipe.FromDictionary(data, _propFactory);
            }
            return importedRecipe;
        }

        public IRecipeGroup CreateRecipeGroup(int ID)
        {
            return new RecipeGroup(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeGroup), this, script, publisher) { ID = ID };
        }

        /// <summary>
        /// Reads the ID and Value of each child under Children. A child that is not a
        /// Dictionary&lt;string, object&gt; keeps ID 0 and an empty value but is still looked up,
        /// and a non-string Value becomes null. Only a child whose ID resolves to a recipe in the
        /// destination family and group produces a RecipeValue. For example, child {ID: "12",
        /// Value: "5"} adds a value pairing recipe 12 with "5" when that recipe exists there, and
        /// adds nothing otherwise.
        /// </summary>
        private void CreateRecipeValuesFromData(IDictionary<string, object> data, List<IRecipeValue> copiedRecipeValues, int destinationFamilyID, int destinationGroupID, IRecipeService recipeService)
        {
            List<object> recipeValues;
            if (data.TryGetValue("Children", out recipeValues))
            {
                IDictionary<string, object> dictionaryValue;
                IRecipe findRecipeValue;
                foreach (var recipeValue in recipeValues)
                {
                    int valueID = 0;
                    string value = string.Empty;
                    if ((dictionaryValue = recipeValue as Dictionary<string, object>) != null)
                    {
                        object foundValue;
                        if (dictionaryValue.TryGetValue("ID", out foundValue))
                        {
                            int.TryParse(foundValue.ToString(), out valueID);
                        }
                        if (dictionaryValue.TryGetValue("Value", out foundValue))
                        {
                            value = foundValue as string;
                        }
                    }
                    findRecipeValue = recipeService.FindRecipeByID(valueID, destinationFamilyID, destinationGroupID);
                    if (findRecipeValue != null)
                    {
                        RecipeValue copiedRecipeValue = new RecipeValue(findRecipeValue, value);
                        copiedRecipeValues.Add(copiedRecipeValue);
                    }
                }
            }
        }

        /// <summary>
        /// The properties come from the whole record through the property factory, and the name
        /// comes from the ingredient_name column.
        /// </summary>
        public IIngredient CreateIngredient(IDataRecord record)
        {
            Ingredient newIngredient = new Ingredient(propertyFactory.SharedDefaults(RecipeObjectTypes.Ingredient), this, script, publisher);
            newIngredient.SetProperties(propertyFactory.GetProperties(RecipeObjectTypes.Ingredient, record));
            newIngredient.Name = record.GetString(record.GetOrdinal("ingredient_name"));
            return newIngredient;
        }

        /// <summary>
        /// Only the ID and Label properties are taken from the record and validated. The object's
        /// ID comes from the id argument, so Properties["ID"] (from the recipe_id column) and ID
        /// can differ.
        /// </summary>
        public IRecipe CreateRecipe(int id, IDataRecord record)
        {
            Recipe newRecipe = new Recipe(propertyFactory.SharedDefaults(RecipeObjectTypes.Recipe), this, script, publisher);
            newRecipe.Properties["ID"] = record.GetInt32(record.GetOrdinal("recipe_id"));
            newRecipe.Properties["Label"] = record.GetString(record.GetOrdinal("label"));
            newRecipe.ValidateProperties(newRecipe.Properties);
            newRecipe.ID = id;
            newRecipe.Name = record.GetString(record.GetOrdinal("recipe_name"));
            return newRecipe;
        }

        /// <summary>
        /// Same steps as CreateRecipe(int, IDataRecord), using the family_id and family_name
        /// columns.
        /// </summary>
        public IRecipeFamily CreateRecipeFamily(int ID, IDataRecord record)
        {
            RecipeFamily newFamily = new RecipeFamily(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeFamily), this, script, publisher);
            newFamily.Properties["ID"] = record.GetInt32(record.GetOrdinal("family_id"));
            newFamily.Properties["Label"] = record.GetString(record.GetOrdinal("label"));
            newFamily.ValidateProperties(newFamily.Properties);
            newFamily.ID = ID;
            newFamily.Name = record.GetString(record.GetOrdinal("family_name"));
            return newFamily;
        }

        /// <summary>
        /// Same steps as CreateRecipe(int, IDataRecord), using the group_id and group_name columns.
        /// </summary>
        public IRecipeGroup CreateRecipeGroup(int ID, IDataRecord record)
        {
            RecipeGroup newGroup = new RecipeGroup(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeGroup), this, script, publisher);
            newGroup.Properties["ID"] = record.GetInt32(record.GetOrdinal("group_id"));
            newGroup.Properties["Label"] = record.GetString(record.GetOrdinal("label"));
            newGroup.ValidateProperties(newGroup.Properties);
            newGroup.ID = ID;
            newGroup.Name = record.GetString(record.GetOrdinal("group_name"));
            return newGroup;
        }

        /// <summary>
        /// The property factory receives the freshly built ingredient together with the variable
        /// name; no name is set here.
        /// </summary>
        public IIngredient CreateIngredientWithVariableBinding(string variableName)
        {
            var ingredient = new Ingredient(propertyFactory.SharedDefaults(RecipeObjectTypes.Ingredient), this, script, publisher);
            ingredient.SetProperties(propertyFactory.GetIngredientPropertiesWithVariableBinding(ingredient, variableName));
            return ingredient;
        }

        /// <summary>
        /// Imports a family: name and id follow the same rules as in CreateRecipeFromData, and the
        /// family gets ID -1. Each group dictionary under Groups is appended to groupsData for the
        /// caller to import separately.
        /// </summary>
        public IRecipeFamily CreateRecipeFamilyFromData(IDictionary<string, object> data, List<IDictionary<string, object>> groupsData, ref string name, ref int id)
        {
            name = string.Empty;
            RecipeFamily importedFamily = null;
            if (data != null)
            {
                object foundData;
                if (data.TryGetValue("Name", out foundData))
                {
                    name = foundData as string;
                }
                GetId(data, ref id);
                importedFamily = new RecipeFamily(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeFamily), this, script, publisher);
                importedFamily.ID = -1;
                importedFamily.FromDictionary(data, _propFactory);
                CreateGroupsData(data, groupsData);
            }
            return importedFamily;
        }

        /// <summary>
        /// Imports a group: only FamilyID is read, using the same positive-or-destination fallback,
        /// and the group gets ID -1. Recipe and ingredient child dictionaries are appended to
        /// recipesData and ingredientsData.
        /// </summary>
        public IRecipeGroup CreateRecipeGroupFromData(IDictionary<string, object> data, int destinationFamilyID, List<IDictionary<string, object>> recipesData, List<IDictionary<string, object>> ingredientsData, ref string name, ref int id)
        {
            int familyID = 0;
            name = string.Empty;
            RecipeGroup importedGroup = null;
            if (data != null)
            {
                object foundData;
                if (data.TryGetValue("FamilyID", out foundData))
                {
                    int.TryParse(foundData.ToString(), out familyID);
                }
                if (data.TryGetValue("Name", out foundData))
                {
                    name = foundData as string;
                }
                GetId(data, ref id);
                importedGroup = new RecipeGroup(propertyFactory.SharedDefaults(RecipeObjectTypes.RecipeGroup), this, script, publisher);
                importedGroup.FamilyID = ((familyID > 0) ? familyID : destinationFamilyID);
                importedGroup.ID = -1;
                importedGroup.FromDictionary(data, _propFactory);
                CreateRecipesData(data, recipesData);
                CreateIngredientsData(data, ingredientsData);
            }
            return importedGroup;
        }

        /// <summary>
        /// Writes into id only when an ID entry exists; a value that does not parse sets id to 0.
        /// </summary>
        private static void GetId(IDictionary<string, object> data, ref int id)
        {
            object foundData;
            if (data.TryGetValue("ID", out foundData))
            {
                int.TryParse(foundData.ToString(), out id);
            }
        }

        /// <summary>
        /// Appends without clearing, so groupsData keeps whatever the caller already put in it.
        /// Entries that are not a Dictionary&lt;string, object&gt; are skipped without notice.
        /// </summary>
        private void CreateGroupsData(IDictionary<string, object> data, List<IDictionary<string, object>> groupsData)
        {
            List<object> loadedGroupsData;
            if (data.TryGetValue("Groups", out loadedGroupsData))
            {
                IDictionary<string, object> dictionaryValue;
                foreach (var groupDataValue in loadedGroupsData)
                {
                    if ((dictionaryValue = groupDataValue as Dictionary<string, object>) != null)
                    {
                        groupsData.Add(dictionaryValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same append-and-skip behaviour as CreateGroupsData, for the Ingredients entry.
        /// </summary>
        private void CreateIngredientsData(IDictionary<string, object> data, List<IDictionary<string, object>> ingredientsData)
        {
            List<object> loadedIngredientsData;
            if (data.TryGetValue("Ingredients", out loadedIngredientsData))
            {
                IDictionary<string, object> dictionaryValue;
                foreach (var ingredientDataValue in loadedIngredientsData)
                {
                    if ((dictionaryValue = ingredientDataValue as Dictionary<string, object>) != null)
                    {
                        ingredientsData.Add(dictionaryValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same append-and-skip behaviour as CreateGroupsData, for the Recipes entry.
        /// </summary>
        private void CreateRecipesData(IDictionary<string, object> data, List<IDictionary<string, object>> recipesData)
        {
            List<object> loadedRecipesData;
            if (data.TryGetValue("Recipes", out loadedRecipesData))
            {
                IDictionary<string, object> dictionaryValue;
                foreach (var recipeDataValue in loadedRecipesData)
                {
                    if ((dictionaryValue = recipeDataValue as Dictionary<string, object>) != null)
                    {
                        recipesData.Add(dictionaryValue);
                    }
                }
            }
        }
    }
}
