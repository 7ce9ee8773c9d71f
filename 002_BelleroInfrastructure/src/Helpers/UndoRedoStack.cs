/*
 * Keeps two observable stacks of UndoableCommand: Push records a new command and clears redo
 * history, Undo moves the top command from undo to redo, and Redo moves it back, each running the
 * command on the way.
 */
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Helpers
{
    public class UndoRedoStack : IUndoRedoStack
    {
        private IObservableStack redoStack = new ObservableStack();

        private IObservableStack undoStack = new ObservableStack();

        public bool CanRedo => redoStack.Count > 0;

        public bool CanUndo => undoStack.Count > 0;

        public IObservableStack RedoStack => redoStack;

        public IObservableStack UndoStack => undoStack;

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }

        public void Push(UndoableCommand cmd, bool merge = false, bool redoOnPushed = true)
        {
            // A command without a description is dropped before it runs, leaving both stacks
            // unchanged.
            if (string.IsNullOrEmpty(cmd.Description))
                return;

            if (redoOnPushed)
                cmd.Redo(false);

            if (merge && undoStack.Count > 0)
            {
                var last = (UndoableCommand)undoStack.Peek();
                // If the last command absorbs cmd, cmd is not stored; otherwise cmd replaces the
                // last when it merges backward with it, or else it goes on top.
                if (!last.MergeWith(cmd))
                {
                    if (cmd.BackwardMergeWith(last))
                    {
                        undoStack.Pop();
                    }

                    undoStack.Push(cmd);
                }
            }
            else
            {
                undoStack.Push(cmd);
            }

            redoStack.Clear();
        }

        public void Redo(bool reselect = false)
        {
            if (redoStack.Count > 0)
            {
                var cmd = (UndoableCommand)redoStack.Pop();
                cmd.Redo(reselect);
                // A command with CanAddToRedoStack false leaves the history after this redo.
                if (cmd.CanAddToRedoStack)
                    undoStack.Push(cmd);
            }
        }

        public void Undo(bool reselect = false)
        {
            if (undoStack.Count > 0)
            {
                var cmd = (UndoableCommand)undoStack.Pop();
                cmd.Undo(reselect);
                if (cmd.CanAddToRedoStack)
                    redoStack.Push(cmd);
            }
        }
    }
}
