using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// One step of the undo history: it undoes and redoes its own change and shows its description in the current language.
    /// </summary>
    public abstract class UndoCommand : IApplicationLanguageChangeImpacted
    {
        /// <summary>Refreshes the texts the command shows, after the application language changed.</summary>
        public virtual void OnApplicationLanguageChanged()
        {
        }

        internal Task<bool> UndoAsync() => UndoOverrideAsync();

        internal Task<bool> RedoAsync() => RedoOverrideAsync();

        protected abstract Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default);

        protected abstract Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>Why an editor copies or deletes: the user's own delete, a copy, or a cut (a copy and then a delete).</summary>
    public enum UndoableAction
    {
        UserAction,
        Copy,
        Cut
    }

    /// <summary>Published when the undo or redo history changed; <see cref="Reset"/> when whole stack contents were replaced.</summary>
    public class UndoRedoStackChangedEventArgs
    {
        public UndoRedoStackChangedEventArgs(bool reset)
        {
            Reset = reset;
        }

        public bool Reset { get; }
    }
}
