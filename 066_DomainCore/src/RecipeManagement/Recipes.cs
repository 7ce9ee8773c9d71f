using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.RecipeManagement
{
    /// <summary>A recipe family of the project: its recipe groups.</summary>
    public class RecipeFamily : PropertyObject
    {
        public RecipeFamily()
        {
            Type = ObjectType.RecipeFamily;
        }


        public long Order { get; set; }

        public IList<RecipeGroup> RecipeGroups { get; set; } = new List<RecipeGroup>();
    }

    /// <summary>A recipe group of a family: its ingredients and its recipes.</summary>
    public class RecipeGroup : PropertyObject
    {
        public RecipeGroup()
        {
            Type = ObjectType.RecipeGroup;
        }

        public Guid FamilyId { get; set; }


        public string Label { get; set; }

        public string Description { get; set; }

        public long Order { get; set; }
    }

    /// <summary>A recipe of a group: one value for each ingredient of the group.</summary>
    public class Recipe : PropertyObject
    {
        public Recipe()
        {
            Type = ObjectType.Recipe;
        }

        public Guid GroupId { get; set; }


        public string Label { get; set; }

        public string Description { get; set; }

        public long Order { get; set; }
    }

    /// <summary>An ingredient of a group: a variable, and its value in each recipe of the group.</summary>
    public class Ingredient : PropertyObject
    {
        public Ingredient()
        {
            Type = ObjectType.Ingredient;
        }

        public Guid GroupId { get; set; }

        /// <summary>The name of the ingredient's variable type.</summary>
        public string VariableType { get; set; }

        public string Label { get; set; }

        public long Order { get; set; }

        /// <summary>The value of the ingredient in each recipe of its group.</summary>
        public IList<RecipeData> RecipeData { get; set; } = new List<RecipeData>();

        /// <summary>The variable the ingredient is bound to.</summary>
        public PropertySystem.BindingValue Value { get; set; }
    }

    /// <summary>How a patch of an ingredient is applied: the recipe values of an ingredient are named by their recipe's id.</summary>
    public static class IngredientPatch
    {
        /// <summary>
        /// Applies <paramref name="patch"/> to <paramref name="ingredient"/>: a replacement named by a recipe's id sets the
        /// ingredient's value (as text) in that recipe, any other sets the property it names.
        /// </summary>
        public static void ApplyTo(IPatch<Ingredient> patch, Ingredient ingredient)
        {
            foreach (var replacement in patch.Replacements)
            {
                if (Guid.TryParse(replacement.Key, out var recipeId))
                {
                    var data = ingredient.RecipeData.FirstOrDefault(d => d.RecipeId == recipeId)
                        ?? throw new InvalidOperationException($"The ingredient '{ingredient.Name}' has no value in the recipe {recipeId}.");
                    data.Value = replacement.Value?.ToString();
                }
                else
                {
                    PropertyPath.SetValue(ingredient, replacement.Key, replacement.Value);
                }
            }
        }
    }

    /// <summary>The value of an ingredient in one recipe, as text.</summary>
    public class RecipeData
    {
        public Guid RecipeId { get; set; }

        public string Value { get; set; }
    }

    /// <summary>The recipe control of the project: the variables the panel's recipe operations use.</summary>
    public class RecipeControl : PropertyObject
    {
        public RecipeControl()
        {
            Type = ObjectType.RecipeControl;
        }
    }

    /// <summary>The domain service of the recipe families, groups, recipes and ingredients of a store.</summary>
    public interface IRecipeService : IServiceBase
    {
        /// <summary>Applies <paramref name="patch"/> to the ingredient it names.</summary>
        Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Ingredient> patch, CancellationToken cancellationToken = default);

        /// <summary>Swaps the places (orders) of two ingredients of the group <paramref name="groupId"/>; no change when the group does not hold both.</summary>
        Task<ChangeInfoCollection> SwapOrderAsync(Guid ingredient1Id, Guid ingredient2Id, Guid groupId, CancellationToken cancellationToken = default);

        /// <summary>Adds <paramref name="ingredients"/> to the group <paramref name="groupId"/> in order from <paramref name="startingOrder"/>, moving the group's ingredients from there behind them.</summary>
        Task<ChangeInfoCollection> InsertIngredientsAsync(IList<Ingredient> ingredients, Guid groupId, long startingOrder, AddOperationOptions options, CancellationToken cancellationToken = default);

        /// <summary>Writes the group's ingredients, recipes and values to a text file.</summary>
        Task<ImportExport.ExportResult> ExportGroupAsync(ExportGroupInfo exportGroupInfo, CancellationToken cancellationToken = default);

        /// <summary>Reads an exported group's file into the project's group of its name.</summary>
        Task<ImportRecipeAssemblyResult> ImportRecipeAssemblyAsync(ImportRecipeAssemblyInfo info, CancellationToken cancellationToken = default);

        /// <summary>Writes each group of the family to its file in a folder.</summary>
        Task<ImportExport.ExportResult> ExportFamilyAsync(ExportFamilyInfo info, CancellationToken cancellationToken = default);

        /// <summary>Reads a group's file, or a folder of them, into the family.</summary>
        Task<ImportExport.ImportResult> ImportFamilyAsync(ImportFamilyInfo info, CancellationToken cancellationToken = default);

        /// <summary>Reads a group's file into the project's group of its name.</summary>
        Task<ImportExport.ImportResult> ImportFileIntoGroupsAsync(string source, ImportExport.ImportOptions options, CancellationToken cancellationToken = default);
    }
}
