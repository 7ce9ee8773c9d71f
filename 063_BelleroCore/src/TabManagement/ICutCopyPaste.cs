using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.UndoRedo;

namespace Bellero.Core.TabManagement
{
    /// <summary>A view that copies and pastes its own selection; the edits can be cancelled.</summary>
    public interface ICutCopyPaste
    {
        bool CanCopy();

        Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        bool CanPaste(ClipboardInfo clipboardInfo);

        Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default);
    }

    /// <summary>A view that deletes its own selection; the delete can be cancelled.</summary>
    public interface IDelete
    {
        bool CanDelete();

        Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default);
    }
}
