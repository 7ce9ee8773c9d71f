namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>
    /// A recipe group with two ingredients and a recipe is added as one undoable step; a value of an ingredient in the recipe
    /// is changed as another, and its undo gives the old value back.
    /// </summary>
    public class RecipeModuleTests
    {
        [Fact]
        public async Task ARecipeValueChangeIsUndoneToTheOldValue()
        {
            var familyId = Guid.NewGuid();
            var recipe = new Recipe { UniqueId = Guid.NewGuid(), Name = "Summer" };
            Ingredient IngredientOf(string name, string value) => new Ingredient
            {
                UniqueId = Guid.NewGuid(), Name = name, VariableType = "Quantity",
                RecipeData = new List<RecipeData> { new RecipeData { RecipeId = recipe.UniqueId, Value = value } }
            };
            var group = new RecipeGroup { UniqueId = Guid.NewGuid(), Name = "Mix", FamilyId = familyId };
            group.Ingredients.Add(IngredientOf("Sugar", "10"));
            group.Ingredients.Add(IngredientOf("Flour", "20"));
            group.Recipes.Add(recipe);
            var service = new ModuleStore();
            var context = new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            context.SetCurrentEditor(new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project }));

            await context.AddToUndoStack(new AddGroupsWithBackupCommand(service, new[] { group }, new RecipeBackupData(service, null, ObjectType.RecipeGroup), UndoableAction.AddItem));
            var sugar = service.Items.OfType<Ingredient>().Single(i => i.Name == "Sugar");
            Assert.Equal(2, service.Items.OfType<Ingredient>().Count());
            var factory = new PatchFactory();
            await context.AddToUndoStack(new UpdateRecipeDataCommand(service, familyId, group.UniqueId, "Sugar", "Summer",
                factory.CreatePatch<Ingredient>(sugar.UniqueId).Replace(recipe.UniqueId.ToString(), "12"),
                factory.CreatePatch<Ingredient>(sugar.UniqueId).Replace(recipe.UniqueId.ToString(), "10")));
            Assert.Equal("12", sugar.RecipeData.Single().Value);

            await context.Undo();

            Assert.Equal("10", sugar.RecipeData.Single().Value);
            Assert.Equal("20", service.Items.OfType<Ingredient>().Single(i => i.Name == "Flour").RecipeData.Single().Value);
        }
    }
}
