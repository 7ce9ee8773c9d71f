/*
 * Builds two root screens and a folder with one screen inside, then drops a root screen after the
 * folder's screen and moves it back. The first move checks the screen's new parent and place, and
 * that the root renumbers the items left behind. The second move, with no target, returns the
 * screen to the root.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core;
    using global::Domain.Core.Common;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>The screen-design explorer adds a folder and drags a screen into it through the project's screen-design service.</summary>
    [Collection("UIServiceProvider")]
    public class ScreenExplorerMoveTests
    {
        [Fact]
        public async Task AScreenDroppedAfterAScreenOfAFolderGoesIntoTheFolderAndItsUndoPutsItBack()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider));

            var home = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single();
            var alarm = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 2, 2, null)).Single();
            var folder = (ScreenFolderInfo)(await service.AddNavigationFolderAsync(NavigationType.Full, 3, null)).Single();
            var inFolder = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 3, 1, folder.UniqueId)).Single();
            // Adding a folder also creates its master screen, which can be opened by its id.
            Assert.NotNull(await service.GetScreenAsync(folder.MasterScreenId));

            // inFolder is the drop target, so home lands in inFolder's folder.
            await service.MoveScreenNavigationItemAsync(home.UniqueId, inFolder.UniqueId, -1);

            var moved = (ScreenInfo)service.GetNavigationObject(home.UniqueId);
            Assert.Equal(folder.UniqueId, moved.Parent.UniqueId);
            // home is at index 1, after inFolder, which stays at 0.
            Assert.Equal(1, service.GetNavigationObjectIndexByUniqueId(home.UniqueId));
            Assert.Equal(new[] { alarm.UniqueId, folder.UniqueId }, (await service.GetScreensFolderAsync()).Children.Select(c => c.UniqueId));
            // The remaining root items have orders 1 and 2, because the root closes the gap that
            // home left.
            Assert.Equal(new[] { 1, 2 }, (await service.GetScreensFolderAsync()).Children.Select(c => c.Order));

            // No target puts home back at the root. home.Order, read from the object returned by
            // the add, places it before alarm again.
            await service.MoveScreenNavigationItemAsync(home.UniqueId, null, home.Order);

            Assert.Null(((ScreenInfo)service.GetNavigationObject(home.UniqueId)).Parent);
            Assert.Equal(new[] { home.UniqueId, alarm.UniqueId, folder.UniqueId }, (await service.GetScreensFolderAsync()).Children.Select(c => c.UniqueId));
        }
    }
}
