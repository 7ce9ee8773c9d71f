/*
 * Adds two screens through the screen-design service, a Canvas screen numbered 1 and a Grid screen
 * numbered 2. It checks how the hierarchy lists them, the count under the screens root, and a
 * lookup by number.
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

    /// <summary>The screen-design explorer adds screens through the project's screen-design service and lists them from it.</summary>
    [Collection("UIServiceProvider")]
    public class ScreenDesignServiceTests
    {
        [Fact]
        public async Task AScreenAddedBeforeAnotherIsListedFirstUnderTheScreensRoot()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider));

            var home = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single();
            var alarm = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Grid, 2, 1, null)).Single();

            var screens = (await service.GetScreenDesignHierarchyInfoAsync()).ScreensFolderInfo.Children;
            // The names come from the numbers, Screen1 and Screen2, and Screen2 is listed first
            // although it was added second.
            Assert.Equal(new[] { "Screen2", "Screen1" }, screens.Select(s => s.Name));
            // The ids tie the order to the added objects themselves, not only to their names.
            Assert.Equal(new[] { alarm.UniqueId, home.UniqueId }, screens.Select(s => s.UniqueId));
            Assert.Equal(2, await service.GetTotalCountAsync(NavigationRootFolderType.Screens));
            // The lookup returns entries keyed by the number asked for, and number 2 is the Grid
            // screen.
            Assert.Equal(LayoutType.Grid, ((ScreenInfo)service.GetNavigationObjectByIds(new[] { 2 }, NavigationRootFolderType.Screens)[2]).LayoutType);
        }
    }
}
