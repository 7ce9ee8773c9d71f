namespace Bellero.Tests.Converters
{
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.Converters.UndoRedoCommands;
    using Bellero.Modules.Converters.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ConverterManagement;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// A converter of the kind picked in the editor's add menu is created by the object factory and added as one
    /// undoable step; the undo deletes it and the redo brings it back from its backup with its id and kind.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ConverterAddTests
    {
        [Fact]
        public async Task AnAddedLinearConverterIsDeletedByTheUndoAndComesBackWithTheRedo()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IConverterService>(project);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var converter = (Converter)provider.Resolve<IDomainServiceProvider>().GetService<IPropertyObjectFactory>().CreatePropertyObject(ObjectType.Converter, "Linear");
            converter.Name = "Scale1";

            await context.AddToUndoStack(new AddConverterWithBackupCommand(service, new[] { converter }, new ConverterBackupData(service), UndoableAction.Add));
            Assert.Equal(converter.UniqueId, Assert.Single(await service.GetByFilterAsync<Converter>().ToListAsync()).UniqueId);

            await context.Undo();
            Assert.Empty(await service.GetByFilterAsync<Converter>().ToListAsync());
            await context.Redo();

            var restored = Assert.Single(await service.GetByFilterAsync<Converter>().ToListAsync());
            Assert.Equal(new object[] { converter.UniqueId, "Linear" }, new object[] { restored.UniqueId, restored.ConverterType });
        }
    }
}
