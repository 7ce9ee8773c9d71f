/*
 * Forwards undo, redo and push calls to the stack last set active, doing nothing while none is
 * set. SetActive raises ActiveUndoStack and ActiveRedoStack changes and subscribes to both
 * collections of the new stack, so each later add or removal on them raises those two changes
 * again.
 */
using System.Collections.Specialized;

using Microsoft.Practices.Prism.Mvvm;

using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Helpers
{
    public class UndoRedoGroup : BindableBase, IUndoRedoGroup
    {
        private IUndoRedoStack undoredoStack;

        public IObservableStack ActiveRedoStack => undoredoStack?.RedoStack;

        public IUndoRedoStack ActiveUndoRedoStack => undoredoStack;

        public IObservableStack ActiveUndoStack => undoredoStack?.UndoStack;

        /// <summary>
        /// False with no active stack; no change is raised under this name or CanUndo here.
        /// </summary>
        public bool CanRedo => undoredoStack != null && undoredoStack.CanRedo;

        public bool CanUndo => undoredoStack != null && undoredoStack.CanUndo;

        private void OnActiveStackPropertyChanged()
        {
            OnPropertyChanged(nameof(ActiveUndoStack));
            OnPropertyChanged(nameof(ActiveRedoStack));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnActiveStackPropertyChanged();
        }

        /// <summary>
        /// merge and redoOnPushed go unchanged to the active stack's Push.
        /// </summary>
        public void Push(UndoableCommand cmd, bool merge = false, bool redoOnPushed = true)
        {
            if (undoredoStack != null)
                undoredoStack.Push(cmd, merge, redoOnPushed);
        }

        public void Redo(bool reselect = false)
        {
            if (undoredoStack != null)
                undoredoStack.Redo(reselect);
        }

        public void SetActive(IUndoRedoStack stack)
        {
            // Null is allowed; it empties both exposed stacks and skips subscription.
            undoredoStack = stack;
            OnActiveStackPropertyChanged();
            RegisterCollectionChangedEvents();
        }

        public void Undo(bool reselect = false)
        {
            if (undoredoStack != null)
                undoredoStack.Undo(reselect);
        }

        private void RegisterCollectionChangedEvents()
        {
            if (undoredoStack != null)
            {
                // first unsubscribe then subscribe to avoid subscribing multiple times
                undoredoStack.UndoStack.CollectionChanged -= OnCollectionChanged;
                undoredoStack.RedoStack.CollectionChanged -= OnCollectionChanged;
                // The handler is shared by both collections, so a change in either raises both
                // stack properties.
                undoredoStack.UndoStack.CollectionChanged += OnCollectionChanged;
                undoredoStack.RedoStack.CollectionChanged += OnCollectionChanged;
            }
        }
    }
}
