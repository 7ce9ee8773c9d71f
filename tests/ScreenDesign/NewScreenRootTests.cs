namespace Bellero.Tests.ScreenDesign
{
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.Catalogue;
    using Bellero.Tests.DomainLayer;
    using global::Domain.Core.Common;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// The tool chest's place step puts objects into the root container of the screen open in the editor (ScreenViewModel.RootContainer,
    /// the screen's first child, whose visual ScreenView puts on the canvas); a new screen brings its root of its layout's kind.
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
    }
}
