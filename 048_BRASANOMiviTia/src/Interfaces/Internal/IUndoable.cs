/*
 * Marks an object that exposes an undo/redo stack.
 */
namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IUndoable
    {
        IUndoRedoStack UndoRedoStack { get; }
    }
}
