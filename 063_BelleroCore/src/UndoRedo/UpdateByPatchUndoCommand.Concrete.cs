using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Core.UndoRedo
{
    public abstract partial class UpdateByPatchUndoCommand<T>
    {
        /// <summary>The undo: applies the old values through the service; a command whose service applies patches otherwise overrides it.</summary>
        protected virtual Task<bool> ConcreteUndoAsync(CancellationToken cancellationToken) =>
            ApplyAsync(GetPatchesToApplyForUndo(PatchesInfo), cancellationToken);

        /// <summary>The redo: applies the new values through the service.</summary>
        protected virtual Task<bool> ConcreteRedoAsync(CancellationToken cancellationToken) =>
            ApplyAsync(GetPatchesToApplyForRedo(PatchesInfo), cancellationToken);
    }
}
