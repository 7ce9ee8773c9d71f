using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// The step of an edit that was applied at once and cannot be undone: it tells the caller the edit is done, and
    /// its undo and redo change nothing (they report that nothing was undone or redone).
    /// </summary>
    public class NonUndoCommand : UndoCommand
    {
        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => Task.FromResult(false);

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default) => Task.FromResult(false);
    }
}
