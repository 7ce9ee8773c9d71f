using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.UndoRedo;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    /// <summary>
    /// A view of the system architecture container that copies and pastes its own selection; the container hands
    /// these edits to the view it shows.
    /// </summary>
    public interface IEditorContext
    {
        bool CanCopy();

        Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        bool CanPaste(ClipboardInfo clipboardInfo);

        Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default);
    }
}
