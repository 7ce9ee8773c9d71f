/*
 * Checks that a screen rename made through a ScreenExplorerPropertyChangeCommand takes effect as
 * soon as the command is pushed onto the application context's undo stack, and that Undo and Redo
 * switch the name back and forth. The test starts a designer domain on its own event manager,
 * opens a project, adds one screen, and gives the context an editor for that project before
 * pushing the command.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.ViewModels.Commands;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>A property of a screen changed from the screen-design explorer is one undoable step on the project's screens.</summary>
    [Collection("UIServiceProvider")]
    public class ScreenExplorerPropertyChangeTests
    {
        [Fact]
        public async Task AScreenRenamedFromTheExplorerIsUndoneAndRedone()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(project);
            // The screen is created with number 1 at the top level, with no parent folder; the
            // undo assertion below expects its name to read "Screen1".
            var screen = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single();
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            // The name is read again from the service on each call, so each assertion sees the
            // stored value rather than the screen object captured at creation.
            string Name() => service.GetNavigationObject(screen.UniqueId).Name;

            // No separate execute call follows: the assertion right after shows that
            // AddToUndoStack applies the change as well as recording it.
            await context.AddToUndoStack(new ScreenExplorerPropertyChangeCommand(new ScreenExplorerUpdateCommandArgs
            {
                Service = service, ObjectId = screen.UniqueId, ObjectName = screen.Name, ObjectType = ObjectType.Screen,
                PropertyFullName = "Name", OldValue = screen.Name, NewValue = "Home", PatchFactory = new PatchFactory(), StoreInfo = project
            }));
            Assert.Equal("Home", Name());

            // Undo writes OldValue back, and Redo then writes NewValue again.
            await context.Undo();
            Assert.Equal("Screen1", Name());

            await context.Redo();
            Assert.Equal("Home", Name());
        }
    }
}
