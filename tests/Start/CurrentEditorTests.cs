/*
 * Checks when ApplicationContext publishes its two events: CurrentEditorChangedEventArgs when a
 * different editor is set, and ActiveStoreChangedEventArgs only when the new editor's store
 * differs. Editor is a do-nothing IEditable that only carries a StoreInfo. It is internal rather
 * than private because UndoRedoTests builds its editors from it too.
 */
using Bellero.Core.TabManagement;

namespace Bellero.Tests.Start
{
    using System;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using Xunit;

    /// <summary>
    /// The shell's dock makes the view the user activates the current editor; the shell re-evaluates its commands on
    /// each change of editor, and undo/redo follow a change of the store being edited.
    /// </summary>
    public class CurrentEditorTests
    {
        [Fact]
        public void EditorChangeIsPublishedAndStoreChangeOnlyWhenTheStoreDiffers()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            // The handlers only count, so the assertions below see how often each event was
            // published.
            int editorChanges = 0, storeChanges = 0;
            events.Subscribe<CurrentEditorChangedEventArgs>(_ => editorChanges++);
            events.Subscribe<ActiveStoreChangedEventArgs>(_ => storeChanges++);
            var project = new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project };
            var context = new ApplicationContext(events);

            // Trace: the first editor changes both editor and store (1, 1). The second is a new
            // editor with a new StoreInfo but the same StoreId (2, 1). Setting the same editor
            // again must publish nothing (still 2, 1).
            context.SetCurrentEditor(new Editor(project));
            var second = new Editor(new StoreInfo { StoreId = project.StoreId, StoreType = StoreType.Project });
            context.SetCurrentEditor(second);
            context.SetCurrentEditor(second);

            Assert.Equal(2, editorChanges);
            Assert.Equal(1, storeChanges);
            // The context also makes the editor visible through the static AppContextProvider.
            Assert.Same(second, AppContextProvider.CurrentEditor);
        }

        /// <summary>
        /// Every IEditable member answers "no" or completes at once with null or an empty list, so
        /// only StoreInfo has any effect on the context.
        /// </summary>
        internal sealed class Editor : IEditable
        {
            public Editor(StoreInfo storeInfo) => StoreInfo = storeInfo;

            public StoreInfo StoreInfo { get; }

            public void OnUserActivatedNotification()
            {
            }

            public bool IsSelectionInProgress => false;

            public bool CanCopy() => false;

            public bool CanCut() => false;

            public bool CanDelete() => false;

            public bool CanPaste(ClipboardInfo clipboardInfo) => false;

            public Task<BackupData> Copy(UndoableAction undoableAction) => Task.FromResult<BackupData>(null);

            public Task Delete(UndoableAction undoableAction) => Task.CompletedTask;

            public bool BeforePaste(ClipboardInfo clipboardInfo) => false;

            public Task Paste(ClipboardInfo clipboardInfo) => Task.CompletedTask;

            public Task<Bellero.Core.UndoRedo.UndoCommand> CreatePatchCommandAsync(Bellero.Core.UndoRedo.ApplyPatchParamsBase patchParams) => Task.FromResult<Bellero.Core.UndoRedo.UndoCommand>(null);

            public Bellero.Core.PropertyInspector.IPropertyEditorProvider GetPropertyEditorProvider() => null;

            public Task<System.Collections.Generic.IList<Domain.Core.PropertySystem.PropertyObject>> GetPropertyObjectsAsync(System.Collections.Generic.IList<ObjectInfo> objectInfo, System.Threading.CancellationToken cancellationToken = default) =>
                Task.FromResult<System.Collections.Generic.IList<Domain.Core.PropertySystem.PropertyObject>>(new System.Collections.Generic.List<Domain.Core.PropertySystem.PropertyObject>());

            public Task<bool> DoesObjectsExistAsync(ObjectType objectType, System.Collections.Generic.IList<Guid> ids) => Task.FromResult(false);
        }
    }
}
