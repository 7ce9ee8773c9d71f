namespace Bellero.Tests.ToolChest
{
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.ScreenDesign;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>
    /// The graphic-object tool chest of the screen editor lists the definition files that ship in the designer's data
    /// folder, by category, in the order their prefixes give (GraphicObjectToolChestViewModel; its items hold WPF types,
    /// so the listing is read here through the chest's own path helper).
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ToolChestTests
    {
        [Fact]
        public async Task TheChestListsTheShippedObjectTypesByCategory()
        {
            var provider = await OpenProjectWithScreen();
            var root = Path.Combine(provider.Resolve<IAppEnvService>().PropertyDefinitionPath, "ScreenDesign", "GraphicObjects");

            var listed = PathHelper.EnumerateFilesOrdered(root, "*.*", SearchOption.AllDirectories)
                .Select(f => PathHelper.RemoveOrderFromFile(f, root).Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/'));

            Assert.Equal(
                new[]
                {
                    "SHAPES/Pipe.propdef", "DISPLAYS/AddressDisplay.propdef", "DISPLAYS/ContentDisplay.propdef", "DISPLAYS/SlideContentDisplay.propdef",
                    "CONTROLS/AlarmSummary.propdef", "CONTROLS/FileManager.propdef", "LAYOUTS/Canvas.propdef", "LAYOUTS/ViewBox.propdef",
                    "LAYOUTS/ScrollCanvas.propdef", "LAYOUTS/ZoomCanvas.propdef", "LAYOUTS/Grid.propdef", "LAYOUTS/ScrollGrid.propdef",
                    "LAYOUTS/DockPanel.propdef", "LAYOUTS/StackPanel.propdef", "LAYOUTS/UniformGrid.propdef", "CLIPARTS/Blank.png",
                },
                listed);
        }

        /// <summary>The designer's start, a project from the shipped template (as the start page makes it) and a screen added to it.</summary>
        private static async Task<IUIServiceProvider> OpenProjectWithScreen()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var projects = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            await projects.CreateProjectAsync(Assert.Single(projects.GetProjectTemplates("en-US")));
            await provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider))
                .AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null);
            return provider;
        }
    }
}
