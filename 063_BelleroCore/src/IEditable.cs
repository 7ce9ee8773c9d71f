using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core
{
    /// <summary>The application's state that views share: which editor is current.</summary>
    public interface IApplicationContext
    {
        IEditable CurrentEditor { get; }

        /// <summary>The store of the current editor; null while no editor is current.</summary>
        StoreInfo CurrentStoreInfo { get; }

        void SetCurrentEditor(IEditable editor);

        /// <summary>The undo history of the current editor's store, the latest step first.</summary>
        IEnumerable<UndoCommand> UndoStackItems { get; }

        IEnumerable<UndoCommand> RedoStackItems { get; }

        /// <summary>Runs <paramref name="command"/> and, when it succeeded, makes it the latest step of the current store's history.</summary>
        Task<bool> AddToUndoStack(UndoCommand command);

        /// <summary>Does <paramref name="command"/> and keeps it, with the progress window open meanwhile when <paramref name="showProgress"/>.</summary>
        Task<bool> AddToUndoStack(UndoCommand command, bool showProgress, string progressMessage);

        bool CanUndo();

        bool CanRedo();

        Task Undo();

        Task Redo();

        void ClearUndoRedoStack(StoreInfo storeInfo);

        /// <summary>Gives the property of a row of the current editor the value, as an undoable step; false when the editor refuses it.</summary>
        Task<bool> SetValueAsync(object item, string propertyFullName, object value);

        /// <summary>The objects the user selected in the current editor.</summary>
        SelectionContext SelectionContext { get; }

        /// <summary>The screen of the current editor; <see cref="Guid.Empty"/> when it shows none.</summary>
        Guid CurrentScreenId { get; }

        /// <summary>Applies an edit of the property inspector through the current editor as one undoable step; false when nothing was applied.</summary>
        Task<bool> ApplyPatchAsync(ApplyPatchParamsBase patchParams);

        /// <summary>The view told before and after <see cref="ApplyPatchAsync"/> changes objects; null for none.</summary>
        void SetCurrentPropertyChangeListener(IPropertyChangeListener listener);

        /// <summary>Has the global commands read again whether they can run.</summary>
        void ReevaluateGlobalCommands();

        /// <summary>Puts <paramref name="command"/>, whose change is already made, on the current editor's undo stack without running it.</summary>
        void PushToUndoStack(UndoCommand command);
    }
}

namespace Bellero.Core.TabManagement
{
    /// <summary>A view model that edits the objects of a store; the one the user last activated is the application's current editor.</summary>
    public interface IEditable
    {
        StoreInfo StoreInfo { get; }

        /// <summary>Told when the user has made this view the current editor.</summary>
        void OnUserActivatedNotification();

        /// <summary>True while the user is still dragging a selection.</summary>
        bool IsSelectionInProgress { get; }

        bool CanCopy();

        bool CanCut();

        bool CanDelete();

        bool CanPaste(ClipboardInfo clipboardInfo);

        /// <summary>Copies the selection; null when nothing was copied.</summary>
        Task<BackupData> Copy(UndoableAction undoableAction);

        Task Delete(UndoableAction undoableAction);

        /// <summary>False when the editor refuses the paste before it starts.</summary>
        bool BeforePaste(ClipboardInfo clipboardInfo);

        Task Paste(ClipboardInfo clipboardInfo);

        /// <summary>The undoable step that applies an edit of the property inspector; null when there is none.</summary>
        Task<UndoCommand> CreatePatchCommandAsync(ApplyPatchParamsBase patchParams);

        /// <summary>The editors of the selection's own properties; null for the default editors.</summary>
        IPropertyEditorProvider GetPropertyEditorProvider();

        /// <summary>The current objects that the infos name.</summary>
        Task<IList<PropertyObject>> GetPropertyObjectsAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default);

        /// <summary>Whether every object of <paramref name="ids"/> of the kind <paramref name="objectType"/> is still in the editor's store.</summary>
        Task<bool> DoesObjectsExistAsync(ObjectType objectType, IList<Guid> ids);
    }

    /// <summary>A view that shows localized texts and must refresh them when the application language changes.</summary>
    public interface IApplicationLanguageChangeImpacted
    {
        void OnApplicationLanguageChanged();
    }

    /// <summary>A view that refreshes itself when objects of the project change.</summary>
    public interface IRequiresObjectModifiedNotification
    {
        System.Threading.Tasks.Task OnObjectModifiedAsync(Domain.Core.Common.ObjectModifiedEventArgs objectModifiedEventArgs);
    }
}
