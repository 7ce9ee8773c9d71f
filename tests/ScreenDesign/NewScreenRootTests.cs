namespace Bellero.Tests.ScreenDesign
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.Catalogue;
    using Bellero.Tests.DomainLayer;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// The tool chest's place step puts objects into the root container of the screen open in the editor (ScreenViewModel.RootContainer,
    /// the screen's first child, whose visual ScreenView puts on the canvas); a new screen brings its root of its layout's kind, a new
    /// folder's master screen its root of the master screens' layout.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class NewScreenRootTests
    {
        [Fact]
        public async Task ANewScreenHoldsTheRootContainerOfItsLayout()
        {
            var (provider, _) = await NewProjectTests.CreateFromTemplate();
            var store = DomainServicesTests.OpenProject(provider);
            var factory = provider.Resolve<IServiceClientFactory>();
            var info = (await factory.GetInstance<IScreenDesignService>(store).AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Grid, 1, 1, null)).Single();

            // The screen as the editor opens it.
            var screen = await factory.GetInstance<IScreenService>(store, info.UniqueId).GetScreenAsync(new ScreenOpenOptions { ForEdit = true });

            var root = Assert.IsType<GraphicObject>(Assert.Single(screen.Children));
            Assert.Equal(new[] { "Grid", "Grid" }, new[] { root.SubType, root.Name });
            Assert.Same(screen, root.Parent);
        }

        [Fact]
        public async Task ANewFoldersMasterScreenHoldsItsRootAndAnObjectPlacedInItIsThereAfterReopening()
        {
            var (provider, projectService) = await NewProjectTests.CreateFromTemplate();
            var factory = provider.Resolve<IServiceClientFactory>();
            var folder = (ScreenFolderInfo)(await factory.GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider)).AddNavigationFolderAsync(NavigationType.Full, 1, null)).Single();
            var screenService = factory.GetInstance<IScreenService>(DomainServicesTests.OpenProject(provider), folder.MasterScreenId);
            var root = Assert.IsType<GraphicObject>(Assert.Single((await screenService.GetScreenAsync(new ScreenOpenOptions { ForEdit = true })).Children));
            Assert.Equal("MasterGrid", root.SubType);

            // The place step: the canvas puts the object into the root, the add step tells the screen's service.
            var lamp = new GraphicObject { UniqueId = Guid.NewGuid(), SubType = "Lamp", Name = "Lamp1" };
            root.Children.Add(lamp);
            await screenService.NotifyAddRangeAsync(new PropertyObject[] { lamp }, null);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + provider.Resolve<IAppEnvService>().ProjectFileExtension);
            await projectService.SaveProjectAsync(path, false);
            await projectService.CloseProjectAsync();
            await projectService.OpenProjectAsync(path, null, null, null, false);

            var reopened = await factory.GetInstance<IScreenService>(DomainServicesTests.OpenProject(provider), folder.MasterScreenId).GetScreenAsync(new ScreenOpenOptions { ForEdit = true });
            Assert.Equal(lamp.UniqueId, Assert.Single(Assert.Single(reopened.Children).Children).UniqueId);
            projectService.UnlockFile();
            File.Delete(path);
        }
    }
}
