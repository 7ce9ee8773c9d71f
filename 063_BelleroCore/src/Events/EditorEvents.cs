using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.Events
{
    /// <summary>Published when another view became the application's current editor.</summary>
    public class CurrentEditorChangedEventArgs
    {
        public CurrentEditorChangedEventArgs(IEditable currentEditor)
        {
            CurrentEditor = currentEditor;
        }

        public IEditable CurrentEditor { get; }
    }

    /// <summary>Published when the current editor edits another store than the one before (undo/redo follow the store).</summary>
    public class ActiveStoreChangedEventArgs
    {
        public ActiveStoreChangedEventArgs(StoreInfo storeInfo)
        {
            StoreInfo = storeInfo;
        }

        public StoreInfo StoreInfo { get; }
    }

    /// <summary>Published when a view asks the application to read again whether its global commands (cut, copy, paste, delete, undo, redo) can run.</summary>
    public class GlobalCommandsReevaluationRequestedEventArgs
    {
    }
}
