using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Core
{
    /// <summary>
    /// The undo history, kept per store: the current editor's store decides which history undo and redo work on.
    /// Commands run one at a time under the command lock.
    /// </summary>
    public partial class ApplicationContext
    {
        private sealed class History
        {
            public readonly Stack<UndoCommand> Undo = new Stack<UndoCommand>();
            public readonly Stack<UndoCommand> Redo = new Stack<UndoCommand>();
        }

        private sealed class CommandLock : IDisposable
        {
            private int _released;

            public void Dispose()
            {
                if (Interlocked.Exchange(ref _released, 1) == 0)
                {
                    CommandSemaphore.Release();
                }
            }
        }

        private static readonly SemaphoreSlim CommandSemaphore = new SemaphoreSlim(1, 1);
        private readonly Dictionary<StoreInfo, History> _histories = new Dictionary<StoreInfo, History>();

        /// <summary>True while a command holds the command lock.</summary>
        public static bool IsExecutingCommand => CommandSemaphore.CurrentCount == 0;

        /// <summary>
        /// Takes the command lock; disposing the result releases it. With <paramref name="preventRecursion"/> a command
        /// started while another holds the lock is rejected, otherwise it waits for the lock.
        /// </summary>
        public static async Task<IDisposable> GetCommandLock(bool preventRecursion = true)
        {
            if (preventRecursion)
            {
                if (!CommandSemaphore.Wait(0))
                {
                    throw new InvalidOperationException("Another command is being executed.");
                }
            }
            else
            {
                await CommandSemaphore.WaitAsync().ConfigureAwait(false);
            }

            return new CommandLock();
        }

        public IEnumerable<UndoCommand> UndoStackItems => CurrentHistory()?.Undo.ToArray() ?? Enumerable.Empty<UndoCommand>();

        public IEnumerable<UndoCommand> RedoStackItems => CurrentHistory()?.Redo.ToArray() ?? Enumerable.Empty<UndoCommand>();

        public async Task<bool> AddToUndoStack(UndoCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var history = CurrentHistory() ?? throw new InvalidOperationException("No editor is active.");
            if (!await command.RedoAsync().ConfigureAwait(true))
            {
                return false;
            }

            history.Undo.Push(command);
            // A new step ends the redo history: what was undone before can no longer be redone.
            CleanUp(history.Redo);
            _eventManager.Publish(new UndoRedoStackChangedEventArgs(false));
            return true;
        }

        public async Task<bool> AddToUndoStack(UndoCommand command, bool showProgress, string progressMessage)
        {
            var progressService = showProgress ? UIServiceProvider.Instance?.Resolve<IProgressService>() : null;
            using (progressService?.StartProgress(progressMessage, true))
            {
                return await AddToUndoStack(command).ConfigureAwait(true);
            }
        }

        /// <summary>The current editor makes the step of the cell edit; it is done and kept like any other step.</summary>
        public async Task<bool> SetValueAsync(object item, string propertyFullName, object value)
        {
            if (!(CurrentEditor is IObjectEditable editor))
            {
                return false;
            }

            var command = await editor.SetValue(item, propertyFullName, value).ConfigureAwait(true);
            if (command == null)
            {
                return false;
            }

            await AddToUndoStack(command).ConfigureAwait(true);
            return true;
        }

        public bool CanUndo() => CurrentHistory()?.Undo.Count > 0;

        public bool CanRedo() => CurrentHistory()?.Redo.Count > 0;

        public async Task Undo()
        {
            var history = CurrentHistory();
            if (history == null || history.Undo.Count == 0)
            {
                return;
            }

            var command = history.Undo.Pop();
            // A step that could not be undone stays where it was.
            if (await command.UndoAsync().ConfigureAwait(true))
            {
                history.Redo.Push(command);
                NavigateToChangedObjects(command);
            }
            else
            {
                history.Undo.Push(command);
            }

            _eventManager.Publish(new UndoRedoStackChangedEventArgs(false));
        }

        public async Task Redo()
        {
            var history = CurrentHistory();
            if (history == null || history.Redo.Count == 0)
            {
                return;
            }

            var command = history.Redo.Pop();
            if (await command.RedoAsync().ConfigureAwait(true))
            {
                history.Undo.Push(command);
                NavigateToChangedObjects(command);
            }
            else
            {
                history.Redo.Push(command);
            }

            _eventManager.Publish(new UndoRedoStackChangedEventArgs(false));
        }

        public void ClearUndoRedoStack(StoreInfo storeInfo)
        {
            if (storeInfo == null || !_histories.TryGetValue(storeInfo, out var history))
            {
                return;
            }

            _histories.Remove(storeInfo);
            CleanUp(history.Undo);
            CleanUp(history.Redo);

            _eventManager.Publish(new UndoRedoStackChangedEventArgs(true));
        }

        /// <summary>Frees what the steps that leave the history keep (their backups).</summary>
        private static void CleanUp(Stack<UndoCommand> steps)
        {
            while (steps.Count > 0)
            {
                steps.Pop().CleanUp();
            }
        }

        /// <summary>After an undo or a redo, opens the view that shows what the step changed (the screen controllers navigate).</summary>
        private void NavigateToChangedObjects(UndoCommand command)
        {
            var navigation = command.GetViewToNavigate();
            if (navigation != null)
            {
                navigation.IsFromUndoCommand = true;
                _eventManager.Publish(navigation);
            }
        }

        private History CurrentHistory()
        {
            var storeInfo = CurrentEditor?.StoreInfo;
            if (storeInfo == null)
            {
                return null;
            }

            if (!_histories.TryGetValue(storeInfo, out var history))
            {
                history = new History();
                _histories[storeInfo] = history;
            }

            return history;
        }

        public void PushToUndoStack(UndoCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var history = CurrentHistory() ?? throw new InvalidOperationException("No editor is active.");
            history.Undo.Push(command);
            CleanUp(history.Redo);
            _eventManager.Publish(new UndoRedoStackChangedEventArgs(false));
        }
    }
}
