using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The command groups (delete, copy and paste, z-order, grouping, undo and redo) that follow the active editor.
    /// </summary>
    public interface ICommandGroupAggregator
    {
        ICopyPasteGroup CopyPasteGroup { get; }

        IDeleteGroup DeleteGroup { get; }

        IFrontBackGroup FrontBackGroup { get; }

        IGroupingGroup GroupingGroup { get; }

        IUndoRedoGroup UndoGroup { get; }
    }
}
