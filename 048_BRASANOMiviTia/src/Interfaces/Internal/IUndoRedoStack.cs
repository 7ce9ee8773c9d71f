/*
 * Contract for paired undo and redo observable stacks. Push can merge, and can skip redoing the
 * command as it is pushed. Undo and Redo can reselect.
 */
namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IUndoRedoStack
    {
        bool CanRedo { get; }
        bool CanUndo { get; }
        IObservableStack RedoStack { get; }
        IObservableStack UndoStack { get; }

        void Clear();
        void Push(UndoableCommand cmd, bool merge = false, bool redoOnPushed = true);
        void Redo(bool reselect = false);
        void Undo(bool reselect = false);
    }
}
