/*
 * Lists two editor scopes for undo/redo: all data logging, or the group logging editor.
 */
namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    public enum UndoRedoEditorType
    {
        AllDataLogging,
        GroupLoggingEditor
    }
}
