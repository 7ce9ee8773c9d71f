using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// Forwards Delete to the IDelete passed to SetActive. With none set, CanDelete is false and
    /// Delete does nothing.
    /// </summary>
    public class DeleteGroup : BindableBase, IDeleteGroup
    {
        private IDelete deleteStack;

        public bool CanDelete => deleteStack != null && deleteStack.CanDelete;

        /// <summary>
        /// Notifies the system that the command state has changed.
        /// </summary>
        public void CanExecuteChanged()
        {
            // Raised under the name "Delete", not "CanDelete". Listeners must watch that name.
            OnPropertyChanged(nameof(Delete));
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        public void Delete()
        {
            if (deleteStack != null)
                deleteStack.Delete();
        }

        /// <summary>
        /// Set appropriate object whose CanDelete properties are to be updated.
        /// </summary>
        public void SetActive(IDelete stack)
        {
            deleteStack = stack;
            OnPropertyChanged(nameof(Delete));
        }
    }
}
