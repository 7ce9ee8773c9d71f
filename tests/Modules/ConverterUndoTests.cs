/*
 * Stores a Linear converter and pushes an update-by-backup command that replaces its kind with
 * Range. It then reads the kind back from the service after the step, its undo and its redo. The
 * backup is built over the converter's id before the command runs. TypeOf queries by id each time,
 * so every check reads the store and not the local converter object.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.Converters.UndoRedoCommands;
    using Bellero.Modules.Converters.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ConverterManagement;
    using Xunit;

    /// <summary>
    /// A change of a converter's kind is undone from a backup of the converter taken before the change:
    /// the undo gives the converter its old kind back, the redo the new one.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ConverterUndoTests
    {
        [Fact]
        public async Task UndoOfAConverterTypeChangeRestoresTheConverterFromItsBackup()
        {
            var converter = new Converter { UniqueId = Guid.NewGuid(), Name = "Scale1", ConverterType = "Linear" };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IConverterService>(project);
            await service.AddRangeAsync(new List<Converter> { converter }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            // The patch names only the converter id and one replaced property; it is applied when
            // the command is pushed.
            var patch = new PatchFactory().CreatePatch<Converter>(converter.UniqueId).Replace(nameof(Converter.ConverterType), "Range");

            // The command info records the converter's name, the changed property and the
            // converter's id.
            await context.AddToUndoStack(new UpdateConverterByBackupCommand(service, new ConverterBackupData(service, new[] { converter.UniqueId }), patch, null,
                new ConverterBackupCommandInfo { ConverterName = converter.Name, ConverterPropertyName = nameof(Converter.ConverterType), ConverterGuid = converter.UniqueId }));
            Assert.Equal("Range", await TypeOf(service, converter.UniqueId));

            await context.Undo();
            Assert.Equal("Linear", await TypeOf(service, converter.UniqueId));

            await context.Redo();
            Assert.Equal("Range", await TypeOf(service, converter.UniqueId));
        }

        /// <summary>
        /// Single throws if the id matches no converter or more than one.
        /// </summary>
        private static async Task<string> TypeOf(IConverterService service, Guid id) =>
            (await service.GetByIdsAsync<Converter>(new[] { id }).ToListAsync()).Single().ConverterType;
    }
}
