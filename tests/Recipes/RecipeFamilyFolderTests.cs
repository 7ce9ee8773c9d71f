/*
 * Exports every recipe group of one family to a folder of CSV files, imports the whole folder into
 * a second, empty family, and checks that the copied ingredient carries the recipe value. One
 * group with one ingredient and one recipe is added through the recipe service. The value 500 is
 * set on the ingredient before the export, so the other family can only get it through the files.
 */
namespace Bellero.Tests.Recipes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ImportExport;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>A family's groups written to a folder and read into another family give it the groups, ingredients and values.</summary>
    [Collection("UIServiceProvider")]
    public class RecipeFamilyFolderTests
    {
        [Fact]
        public async Task AllGroupsOfAnExportedFamilyAreImportedIntoAnotherFamily()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IRecipeService>(DomainServicesTests.OpenProject(provider));
            var group = new RecipeGroup { UniqueId = Guid.NewGuid(), Name = "Mixes", FamilyId = Guid.NewGuid(), Id = 42 };
            var ingredient = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Flour", GroupId = group.UniqueId, VariableType = "INT" };
            await service.AddRangeAsync(new List<RecipeGroup> { group }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Ingredient> { ingredient }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Recipe> { new Recipe { Name = "Bread", GroupId = group.UniqueId } }, new AddOperationOptions());
            // The test relies on the added recipe having given the ingredient a RecipeData entry
            // at index 0. Setting it here, after the recipe is added and before the export, is
            // what puts 500 into the files.
            ingredient.RecipeData[0].Value = "500";
            // A folder named by a fresh GUID under the temp path, so test runs don't share files.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var otherFamily = Guid.NewGuid();

            // The family is written as ".csv" files with "," as the delimiter, and the import then
            // reads the same folder.
            await service.ExportFamilyAsync(new ExportFamilyInfo(folder, ".csv", group.FamilyId, ",", null));
            var result = await service.ImportFamilyAsync(new ImportFamilyInfo(folder, ImportOption.ImportAllGroups, otherFamily, null));

            // It is removed before the asserts so that a failing assert still leaves no folder
            // behind.
            Directory.Delete(folder, true);
            Assert.Equal((int)RecipeImportResultStatus.Success, result.Status);
            // The Single() on the next line also checks that exactly one group landed in the other
            // family, and that group's ingredient must hold the one exported value.
            var imported = await service.GetByFilterAsync<RecipeGroup>(g => g.FamilyId == otherFamily).ToListAsync();
            var importedIngredient = await service.GetByFilterAsync<Ingredient>(i => i.GroupId == imported.Single().UniqueId).SingleAsync();
            Assert.Equal("500", importedIngredient.RecipeData.Single().Value);
        }
    }
}
