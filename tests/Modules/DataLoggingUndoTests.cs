/*
 * Runs a logging record's Comments edit through the application context's undo stack, against a
 * designer and project started by the shared domain-layer helpers. The record is stored first, and
 * an editor double points the context at the project. The local record object is then checked
 * after the command, after Undo and after Redo, so the asserts pass only if the command, its undo
 * and its redo write to that same instance.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.DataLogging.UndoCommands;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.DataLoggingManagement;
    using Xunit;

    /// <summary>
    /// A property edit of a logging record is undoable: the patch built from the record before the edit gives the old value
    /// back on undo and the new one on redo.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DataLoggingUndoTests
    {
        [Fact]
        public async Task UndoAndRedoOfARecordEditSetTheOldAndTheNewValue()
        {
            // "old" is the value the undo has to bring back, and it is set before the record is
            // stored or patched.
            var record = new LoggingRecord { UniqueId = Guid.NewGuid(), Comments = "old" };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var store = provider.Resolve<IServiceClientFactory>().GetInstance<ILoggingService>(project);
            await store.AddRangeAsync(new List<LoggingRecord> { record }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var patches = new List<PatchInfo> { PatchInfo.Create(record, nameof(LoggingRecord.Comments), "new") };

            // AddToUndoStack applies the command as well as recording it, because the next assert
            // expects the new value without a separate execute. The first argument is a fresh
            // Guid, not the record's UniqueId.
            await context.AddToUndoStack(new LoggingRecordUpdateByPatchCommand(Guid.NewGuid(), store, nameof(LoggingRecord.Comments), patches, new PatchFactory()));
            Assert.Equal("new", record.Comments);

            await context.Undo();
            Assert.Equal("old", record.Comments);

            await context.Redo();
            Assert.Equal("new", record.Comments);
        }
    }
}
