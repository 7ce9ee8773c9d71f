using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    /// <summary>
    /// An editor a recipe container shows (the recipes, the ingredients, a family's groups): the container hands it the
    /// changes of the project and the copy, paste, delete and property edits of its selection, and sets itself as its
    /// parent.
    /// </summary>
    internal interface IEditorContext
    {
        ContainerViewModelBase ParentContainerViewModel { get; set; }

        void OnObjectModifiedEvent(ObjectModifiedEventArgs args);

        bool CanCopy();

        bool CanDelete();

        bool CanPaste(ClipboardInfo clipboardInfo);

        Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default);

        Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        Task<UndoCommand> CreatePatchCommandAsync(ApplyPatchParamsBase patchParams);
    }
}
