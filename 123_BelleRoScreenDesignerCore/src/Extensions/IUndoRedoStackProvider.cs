using System.Collections.Generic;
using System.Threading.Tasks;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// The host's undo history as the editor sees it: the editor hands it the steps it made
    /// (records of element values, or the host's own commands) and asks it to undo and redo.
    /// </summary>
    public interface IUndoRedoStackProvider : IEditorExtension
    {
        bool CanUndo(EditorContext editorContext);

        bool CanRedo(EditorContext editorContext);

        Task UndoAsync(EditorContext editorContext);

        Task RedoAsync(EditorContext editorContext);

        /// <summary>Keeps a step the editor has already made.</summary>
        Task PushDataToStackAsync(UndoRedoDataSet undoRedoDataSet);

        /// <summary>Keeps a step and makes it (its redo).</summary>
        Task AddToStackAndExecuteAsync(UndoRedoDataSet undoRedoDataSet);

        /// <summary>Keeps and makes a command of the host.</summary>
        Task PushUndoableCommandToStack(object command);

        /// <summary>Keeps the adding (or pasting) of <paramref name="elements"/> into <paramref name="container"/>.</summary>
        Task AddElementsWithCommand(EditorContext editorContext, IContainerElement container, IList<IElement> elements, bool isPaste);

        /// <summary>Keeps and makes the deleting (or cutting) of <paramref name="elements"/>.</summary>
        Task DeleteElementsWithCommand(EditorContext editorContext, IList<IElement> elements, bool isCut);
    }
}
