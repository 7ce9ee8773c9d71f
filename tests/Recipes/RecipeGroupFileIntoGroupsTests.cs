/*
 * Checks the group-file import that puts a file into the project group whose name the file
 * carries. A file exported from group Mixes fails once no group has that name. A path with no file
 * behind it raises an exception instead of returning a result.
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
    using global::Domain.Core.ImportExport;
    using global::Domain.Core.RecipeManagement;
    using Xunit;

    /// <summary>The ingredient editor's import: a group's file goes into the group of its name, or fails when the project has none.</summary>
    [Collection("UIServiceProvider")]
    public class RecipeGroupFileIntoGroupsTests
    {
        [Fact]
        public async Task AFileOfAGroupTheProjectLacksFailsAndAMissingFileIsReported()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IRecipeService>(DomainServicesTests.OpenProject(provider));
            var group = new RecipeGroup { UniqueId = Guid.NewGuid(), Name = "Mixes" };
            var ingredient = new Ingredient { UniqueId = Guid.NewGuid(), Name = "Flour", GroupId = group.UniqueId, VariableType = "INT" };
            await service.AddRangeAsync(new List<RecipeGroup> { group }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Ingredient> { ingredient }, new AddOperationOptions());
            // GetTempFileName creates an empty file, which the export then writes into.
            var file = Path.GetTempFileName();
            await service.ExportGroupAsync(new ExportGroupInfo(file, group.UniqueId, ",", null));
            // The group is renamed after the export, so the file still names Mixes while the
            // project holds no group of that name. This relies on the service keeping this same
            // group instance.
            group.Name = "Other";

            var result = await service.ImportFileIntoGroupsAsync(file, new ImportOptions { Delimiter = "," });
            // Deleting the file here also sets up the last check, which imports the same path once
            // nothing is there.
            File.Delete(file);

            Assert.True(result.HasError);
            Assert.Equal((int)RecipeImportResultStatus.Failed, result.Status);
            Assert.Equal("ERROR_MESSAGE_RECIPE_GROUP_NOT_FOUND", result.InformationKey);
            // A missing file is reported by throwing, while the unknown group came back as a
            // Failed result with an information key.
            await Assert.ThrowsAsync<CouldNotFindFileException>(() => service.ImportFileIntoGroupsAsync(file, new ImportOptions()));
        }
    }
}
