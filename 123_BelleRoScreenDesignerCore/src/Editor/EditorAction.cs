namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// An editing action in progress on a screen canvas (see <see cref="ScreenCanvas.BeginAction"/>).
    /// </summary>
    public enum EditorAction
    {
        None,
        ApplyingUndoRedo,
        BringToFront,
        BringForward,
        SendToBack,
        SendBackward,
        GroupObjects,
        UnGroupObjects
    }
}
