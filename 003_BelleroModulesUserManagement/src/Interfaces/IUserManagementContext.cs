namespace Bellero.Modules.UserManagement.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.UndoRedo;

    /// <summary>
    /// A user editor as its container sees it: its title and the cut, copy, paste and delete of its rows.
    /// </summary>
    public interface IUserManagementContext
    {
        string DisplayName { get; }

        bool CanDelete();

        Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        bool CanCopy();

        Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        bool CanPaste(ClipboardInfo clipboardInfo);

        bool BeforePaste(ClipboardInfo clipboardInfo);

        Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default);
    }
}
