/*
 * Contract for switching between undo/redo stacks through SetActive. It exposes the active stack
 * and its undo and redo halves, along with Push, Undo, Redo and observable CanUndo and CanRedo.
 */
using System.ComponentModel;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IUndoRedoGroup : INotifyPropertyChanged
    {
        IObservableStack ActiveRedoStack { get; }
        IUndoRedoStack ActiveUndoRedoStack { get; }
        IObservableStack ActiveUndoStack { get; }
        bool CanRedo { get; }
        bool CanUndo { get; }

        void Push(UndoableCommand cmd, bool merge = false, bool redoOnPushed = true);
        void Redo(bool reselect = false);
        void SetActive(IUndoRedoStack stack);
        void Undo(bool reselect = false);
    }
}
