/*
 * Follows a project from the single shipped template through its target, a save and reopen, a
 * refused archive and a duplicate limit. Each test starts a fresh designer through
 * CreateFromTemplate. CurrentTarget reads the open project's target through ITargetService. The
 * expected values (HMIST6500, 1024 x 600, one Ethernet port) are checked against what the
 * ITargetProvider catalogue reports for that series and model.
 */
namespace Bellero.Tests.Catalogue
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Duplicate;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core;
    using global::Domain.Core.Common;
    using global::Domain.Core.PackageManagement;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.ScreenDesign;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.TargetManagement;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// A new project from the template the designer ships, through the calls 051's ProjectViewModel makes (the view model
    /// itself needs WPF): the start page lists the template, the project made from it has the catalogue's panel, which
    /// 031's screen-design context and 030's driver steps read; it is saved, closed and opened again; its limits are the
    /// catalogue model's.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class NewProjectTests
    {
        [Fact]
        public async Task TheShippedTemplateMakesAProjectOnTheCataloguesPanel()
        {
            var (provider, _) = await CreateFromTemplate();
            var catalogue = provider.GetDomainService<ITargetProvider>();

            var target = await CurrentTarget(provider);

            Assert.Equal(new[] { "HMIST6", "HMIST6500" }, new[] { target.Series, target.Model });
            // The catalogue lists exactly one resolution for this model, and the project's
            // resolution string equals its DisplayValue.
            Assert.Equal(catalogue.GetTargetDeviceInfo(target.Series, target.Model).Resolutions.Single().DisplayValue, target.Resolution);
            // What ScreenDesignContext.UpdateCurrentResolutionAsync and AddDriverDialogViewModel read of the target.
            Assert.Equal((1024, 600), (target.TargetDeviceInfo.Resolution.ResolutionX, target.TargetDeviceInfo.Resolution.ResolutionY));
            // GetPorts returns port names by type, and this model has a single Ethernet port.
            Assert.Equal(new[] { "Ethernet1" }, target.TargetDeviceInfo.GetPorts(PortType.Ethernet));
            Assert.Equal(new[] { "Aurora", "Linux" }, new[] { target.TargetDeviceInfo.TargetType, target.TargetDeviceInfo.TargetOS });
        }

        [Fact]
        public async Task AScreenAndTheTargetAreThereWhenTheSavedProjectIsOpenedAgain()
        {
            var (provider, projectService) = await CreateFromTemplate();
            // A fresh GUID name with the environment's project extension, placed in the temp
            // folder.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + provider.Resolve<IAppEnvService>().ProjectFileExtension);
            var screens = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider));
            // One canvas screen is added before saving, so the reopened project can be checked for
            // it by id.
            var screen = (await screens.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single();
            await projectService.SaveProjectAsync(path, false);
            await projectService.CloseProjectAsync();

            // The project is reopened from the same path right after it was closed.
            var result = await projectService.OpenProjectAsync(path, null, null, null, false);

            Assert.Equal(ProjectOpenState.Completed, result.Status);
            var target = await CurrentTarget(provider);
            // After the reload, the target's resolution string and the device info's DisplayValue
            // are both "1024 x 600".
            Assert.Equal(new[] { "HMIST6", "HMIST6500", "1024 x 600", "1024 x 600" }, new[] { target.Series, target.Model, target.Resolution, target.TargetDeviceInfo.Resolution.DisplayValue });
            var opened = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider));
            // The screens folder holds exactly this one screen, with the same UniqueId it had
            // before saving.
            Assert.Equal(screen.UniqueId, Assert.Single((await opened.GetScreenDesignHierarchyInfoAsync()).ScreensFolderInfo.Children).UniqueId);
            var reopened = await provider.Resolve<IServiceClientFactory>().GetInstance<IScreenService>(DomainServicesTests.OpenProject(provider), screen.UniqueId).GetScreenAsync(new ScreenOpenOptions { ForEdit = true });
            // The screen, opened for edit, has one child whose Parent is this very instance, so
            // parent links hold after the reload.
            Assert.Same(reopened, Assert.Single(reopened.Children).Parent);
            // Called before File.Delete, while the reopened project is still current.
            projectService.UnlockFile();
            File.Delete(path);
        }

        [Fact]
        public async Task AnArchiveWithoutProjectMetadataIsRefusedAndTheNewProjectStays()
        {
            var (provider, projectService) = await CreateFromTemplate();
            var path = Path.GetTempFileName();
            using (var archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                // The archive holds only this empty entry, so any project metadata entry is
                // absent.
                archive.CreateEntry("Project");
            }

            // The open fails with InvalidDataException rather than returning a failed
            // ProjectOpenState.
            var error = await Assert.ThrowsAsync<InvalidDataException>(() => projectService.OpenProjectAsync(path, null, null, null, false));

            Assert.Equal(PackageErrors.MetadataFileMissing, error.Message);
            // After the refused open, the template project is still current, on model HMIST6500.
            Assert.Equal("HMIST6500", (await CurrentTarget(provider)).Model);
            File.Delete(path);
        }

        [Fact]
        public async Task AVariableDuplicatePastTheModelsVariableLimitIsRefused()
        {
            var (provider, _) = await CreateFromTemplate();
            var project = DomainServicesTests.OpenProject(provider);
            var factory = provider.Resolve<IServiceClientFactory>();
            var service = factory.GetInstance<IVariableService>(project);
            // One stored variable gives row 0 something to duplicate.
            await service.AddRangeAsync(new List<Variable> { new Variable { UniqueId = Guid.NewGuid(), Name = "Speed", DataType = "INT" } }, new AddOperationOptions());
            var target = await CurrentTarget(provider);
            // The limit comes from the catalogue's "NoOfVariables" entry for the current series
            // and model.
            var variableLimit = provider.GetDomainService<ITargetProvider>().GetTargetDeviceInfo(target.Series, target.Model).Limits["NoOfVariables"];
            // Builds a new context on each call, duplicating row 0 count times, and reports
            // whether the start step accepts it.
            async Task<bool> Duplicate(int count)
            {
                var context = new VariableDuplicateContext(service, project)
                {
                    Limits = await DuplicateBaseHelper.GetDuplicateLimits(factory, project, Guid.NewGuid()),
                    NumberOfDuplicates = count,
                    PageRequest = new PageRequest(0, 100, null, null),
                    Range = new RangeCollection { new Range(0, 0) },
                };
                // The context is initialized before the start step reads it.
                await context.InitializeAsync(factory);
                return await new VariableDuplicateStartViewModel { DuplicateContext = context }.MoveNextAsync();
            }

            // Counting the one stored variable, limit − 1 copies bring the total to exactly the
            // limit and are accepted.
            Assert.True(await Duplicate(variableLimit - 1));
            // Limit copies would exceed the limit by one and are refused.
            Assert.False(await Duplicate(variableLimit));
        }

        /// <summary>The designer's start, then the start page's template list and its create, as ProjectViewModel calls them.</summary>
        internal static async Task<(IUIServiceProvider, IProjectService)> CreateFromTemplate()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var projectService = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            // The "en-US" template list must hold exactly one template.
            var template = Assert.Single(projectService.GetProjectTemplates("en-US"));
            await projectService.CreateProjectAsync(template);
            return (provider, projectService);
        }

        /// <summary>
        /// Resolves the target service for whatever project is open at the time of the call, so
        /// after a reopen it reads the reloaded target.
        /// </summary>
        private static Task<Target> CurrentTarget(IUIServiceProvider provider) =>
            provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(DomainServicesTests.OpenProject(provider)).GetCurrentTargetAsync();
    }
}
