/*
 * Checks the per-store undo history of ApplicationContext and its static command lock. Step is an
 * UndoCommand that writes "do" on redo and "undo" on undo to a shared list, so the list shows the
 * order in which the context ran them. The two editors come from CurrentEditorTests and differ
 * only in their store.
 */
namespace Bellero.Tests.Start
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using Xunit;

    /// <summary>
    /// The shell's undo and redo work on the history of the store the current editor edits; toolbar commands run one at a
    /// time under the command lock.
    /// </summary>
    public class UndoRedoTests
    {
        [Fact]
        public async Task UndoAndRedoFollowTheHistoryOfTheCurrentStore()
        {
            var context = new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var log = new List<string>();
            var project = new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project });
            var screen = new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Document });

            context.SetCurrentEditor(project);
            // Adding a command runs its redo once, which logs "do a" and then "do b".
            await context.AddToUndoStack(new Step("a", log));
            await context.AddToUndoStack(new Step("b", log));
            // The screen editor edits another store whose history is empty, so nothing can be
            // undone there.
            context.SetCurrentEditor(screen);
            Assert.False(context.CanUndo());

            context.SetCurrentEditor(project);
            // Back on the project store, Undo reverses the latest step, b. Adding c afterwards
            // must empty the redo side and leave c above a.
            await context.Undo();
            Assert.True(context.CanRedo());
            await context.AddToUndoStack(new Step("c", log));

            Assert.Equal(new[] { "do a", "do b", "undo b", "do c" }, log);
            Assert.False(context.CanRedo());
            // UndoStackItems lists the newest entry first.
            Assert.Equal(new[] { "c", "a" }, context.UndoStackItems.Cast<Step>().Select(s => s.Name));

            // Clearing the project store's history leaves nothing to undo.
            context.ClearUndoRedoStack(project.StoreInfo);
            Assert.False(context.CanUndo());
        }

        [Fact]
        public async Task TheCommandLockRejectsARecursiveCommandAndMakesOthersWait()
        {
            // While the lock is held, asking again with recursion prevention on must throw at
            // once. Asking without it returns a task that waits.
            using (await ApplicationContext.GetCommandLock())
            {
                Assert.True(ApplicationContext.IsExecutingCommand);
                await Assert.ThrowsAsync<InvalidOperationException>(() => ApplicationContext.GetCommandLock());
                Task<IDisposable> waiting = ApplicationContext.GetCommandLock(preventRecursion: false);
                Assert.False(waiting.IsCompleted);
                // The waiter releases the lock as soon as it gets it, so the lock ends up free.
                _ = waiting.ContinueWith(t => t.Result.Dispose(), TaskScheduler.Default);
            }

            // The short delay gives the continuation time to run on the thread pool before
            // IsExecutingCommand is read.
            await Task.Delay(50);
            Assert.False(ApplicationContext.IsExecutingCommand);
        }

        private sealed class Step : UndoCommand
        {
            private readonly List<string> _log;

            public Step(string name, List<string> log)
            {
                Name = name;
                _log = log;
            }

            public string Name { get; }

            protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
            {
                _log.Add("undo " + Name);
                return Task.FromResult(true);
            }

            protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
            {
                _log.Add("do " + Name);
                return Task.FromResult(true);
            }
        }
    }
}
