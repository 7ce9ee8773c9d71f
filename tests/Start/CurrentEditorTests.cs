namespace Bellero.Tests.Start
{
    using System;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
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
            int editorChanges = 0, storeChanges = 0;
            events.Subscribe<CurrentEditorChangedEventArgs>(_ => editorChanges++);
            events.Subscribe<ActiveStoreChangedEventArgs>(_ => storeChanges++);
            var project = new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project };
            var context = new ApplicationContext(events);

            context.SetCurrentEditor(new Editor(project));
            var second = new Editor(new StoreInfo { StoreId = project.StoreId, StoreType = StoreType.Project });
            context.SetCurrentEditor(second);
            context.SetCurrentEditor(second);

            Assert.Equal(2, editorChanges);
            Assert.Equal(1, storeChanges);
            Assert.Same(second, AppContextProvider.CurrentEditor);
        }

        private sealed class Editor : IEditable
        {
            public Editor(StoreInfo storeInfo) => StoreInfo = storeInfo;

            public StoreInfo StoreInfo { get; }

            public void OnUserActivatedNotification()
            {
            }
        }
    }
}
