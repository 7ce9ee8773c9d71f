namespace Bellero.PropertyInspector.UndoRedo
{
    /// <summary>
    /// The column selection action that a <see cref="ColumnSelectionUndoableCommand"/> undoes and redoes.
    /// </summary>
    public enum UndoableActionColumnSelection
    {
        SelectAll,
        UnSelectAll
    }
}
