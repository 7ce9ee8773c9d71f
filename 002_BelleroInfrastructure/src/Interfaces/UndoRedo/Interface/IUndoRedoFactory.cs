/*
 * Hands out and clears undo/redo stacks chosen by UndoableModule and UndoRedoStackType, while
 * Clear takes no key at all.
 */
using Bellero.Infrastructure.Defines;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Interfaces.UndoRedo.Interface
{
    public interface IUndoRedoFactory
    {
        #region Methods

        void Clear();

        /// <summary>
        /// When stackType is omitted, it defaults to UndoRedoStackType.None.
        /// </summary>
        void ClearUndoRedoStack(UndoableModule module, UndoRedoStackType stackType = UndoRedoStackType.None);

        IUndoRedoStack GetUndoRedoStack(UndoableModule module, UndoRedoStackType stackType);

        #endregion Methods
    }
}
