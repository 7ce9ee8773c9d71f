/*
 * Exports one recipe group to a CSV file and reads it back through the recipe-assembly import. It
 * checks that the value in the file replaces the value the ingredient holds at import time. The
 * value 500 is set before the export and overwritten with 1 between export and import, so a final
 * 500 can only come from the file.
 */
namespace Bellero.Tests.Recipes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>A recipe group written to its file and read back gives the group's recipes their values from the file.</summary>
    [Collection("UIServiceProvider")]
    public class RecipeGroupFileTests
    {
        [Fact]
        public async Task AnExportedGroupReadBackRestoresItsRecipeValues()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IRecipeService>(DomainServicesTests.OpenProject(provider));
            // The label holds quotes and the "," delimiter, so the round trip only passes if that
            // field is written and read back without breaking the row.
            var group = new RecipeGroup { UniqueId = Guid.NewGuid(), Name = "Mixes", Label = "a \"b\", c" };
            var ingredient = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Flour", GroupId = group.UniqueId, VariableType = "INT" };
            var recipe = new Recipe { UniqueId = Guid.NewGuid(), Name = "Bread", GroupId = group.UniqueId };
            await service.AddRangeAsync(new List<RecipeGroup> { group }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Ingredient> { ingredient }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Recipe> { recipe }, new AddOperationOptions());
            // The test relies on the added recipe having given the ingredient a RecipeData entry
            // at index 0.
            ingredient.RecipeData[0].Value = "500";
            var file = Path.GetTempFileName();

            var exported = await service.ExportGroupAsync(new ExportGroupInfo(file, group.UniqueId, ",", null));
            ingredient.RecipeData[0].Value = "1";
            var imported = await service.ImportRecipeAssemblyAsync(new ImportRecipeAssemblyInfo(file, ",", null));

            File.Delete(file);
            Assert.False(exported.HasError);
            Assert.Equal(ImportSoftwareResultStatus.Imported, imported.Status);
            // The assert reads the same ingredient object, so the test expects the import to
            // update it in place.
            Assert.Equal("500", ingredient.RecipeData[0].Value);
        }
    }
}
