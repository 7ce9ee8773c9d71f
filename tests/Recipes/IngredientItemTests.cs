namespace Bellero.Tests.Recipes
{
    using System;
    using Bellero.Core;
    using Bellero.UI.Shared.Common;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>
    /// A time ingredient's row shows its stored seconds as hh:mm:ss and stores an edit as seconds; an edit that no
    /// editor takes puts the stored text back.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class IngredientItemTests
    {
        [Fact]
        public void AnEditNoEditorSavesIsRevertedToTheStoredSeconds()
        {
            var recipeId = Guid.NewGuid();
            var ingredient = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Mixing", VariableType = "FormattedTime" };
            ingredient.RecipeData.Add(new RecipeData { RecipeId = recipeId, Value = "3723" });
            new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var item = new IngredientItem(ingredient);
            var column = recipeId.ToString().ToUpperInvariant();
            Assert.Equal("01:02:03", item[column]);

            item[column] = "00:00:10";

            Assert.Equal("3723", ingredient.RecipeData[0].Value);
            Assert.Equal("01:02:03", item[column]);
        }
    }
}
