namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
    /// <summary>
    /// Which way a panel-tree undoable command runs its step: as the undo of the recorded action
    /// or as its redo.
    /// </summary>
    public enum UndoRedoAction
    {
        Undo,
        Redo
    }
}
