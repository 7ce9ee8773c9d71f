namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// Marks a service that a host plugs into the screen editor (commands, undo stack, factories).
    /// </summary>
    public interface IEditorExtension
    {
    }
}
