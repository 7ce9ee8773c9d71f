/*
 * Adds a recipe group with two ingredients to an open project, then runs two commands through the
 * application context's undo stack: one adds a recipe to the group, the other sets one
 * ingredient's value in that recipe. A single undo reverts only the value change, so the
 * ingredient's value is empty again while the recipe itself stays.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>
    /// A recipe is added to a group of two ingredients as one undoable step; the value of an ingredient in the recipe is
    /// changed as another, and its undo gives the old value back.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class RecipeModuleTests
    {
        [Fact]
        public async Task ARecipeValueChangeIsUndoneToTheOldValue()
        {
            // The family id is never stored on an added object here; it is only passed to the two
            // commands.
            var familyId = Guid.NewGuid();
            var groupId = Guid.NewGuid();
            var sugar = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Sugar", GroupId = groupId };
            var flour = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Flour", GroupId = groupId };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IRecipeService>(project);
            // The group and both ingredients share groupId, and the same id is handed to both
            // commands below.
            await service.AddRangeAsync(new PropertyObject[] { new RecipeGroup { UniqueId = groupId, Name = "Mix", FamilyId = familyId }, sugar, flour }, null);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var recipe = new Recipe { UniqueId = Guid.NewGuid(), Name = "Summer", GroupId = groupId };

            // Adding the recipe gives the flour, an ingredient the test never edits, exactly one
            // recipe data entry, and that entry points at the new recipe.
            await context.AddToUndoStack(new AddRecipesWithBackupCommand(service, familyId, groupId, new[] { recipe }, new RecipeBackupData(service, null, ObjectType.Recipe), UndoableAction.AddItem));
            Assert.Equal(recipe.UniqueId, Assert.Single(flour.RecipeData).RecipeId);
            var factory = new PatchFactory();
            // The two patches are the do and undo values of the sugar cell, keyed by the recipe's
            // id: "12" to apply and an empty string to restore.
            await context.AddToUndoStack(new UpdateRecipeDataCommand(service, familyId, groupId, "Sugar", "Summer",
                factory.CreatePatch<Ingredient>(sugar.UniqueId).Replace(recipe.UniqueId.ToString(), "12"),
                factory.CreatePatch<Ingredient>(sugar.UniqueId).Replace(recipe.UniqueId.ToString(), string.Empty)));
            Assert.Equal("12", sugar.RecipeData.Single().Value);

            await context.Undo();

            Assert.Equal(string.Empty, sugar.RecipeData.Single().Value);
            // A count of 1 shows that the single Undo reverted only the last step and left the
            // recipe's addition in place.
            Assert.Equal(1, await service.GetCountAsync<Recipe>(r => r.UniqueId == recipe.UniqueId));
        }
    }
}
